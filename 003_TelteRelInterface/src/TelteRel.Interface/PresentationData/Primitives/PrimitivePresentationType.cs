using System;

namespace TelteRel.Interface.PresentationData.Primitives
{
	/// <summary>
	/// There is no zero member, so the default value 0 has no name; Solid | Wireframe is 3.
	/// </summary>
	[Flags]
	public enum PrimitivePresentationType
	{
		/// <summary>
		/// <see cref="TelteRel.Interface.Data.Mesh"/> with <see cref="Data.VertexPositionColor"/> vertex type.
		/// </summary>
		Solid = 1 << 0,
		/// <summary>
		/// <see cref="TelteRel.Interface.PresentationData.PointsData{T}"/> with <see cref="System.Numerics.Vector3"/> type.
		/// </summary>
		Wireframe = 1 << 1
	}
}

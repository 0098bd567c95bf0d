/*
 * Linearly blends and compares Vector3F vertices through one shared stateless instance. Blending
 * defers to Vector3F.Lerp, and equality uses a per-axis tolerance rather than a distance.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Traits
{
	/// <summary>
	/// Default implementation of a Vector3F vertex linear interpolator.
	/// </summary>
	public class Vector3FVertexLinearInterpolator : IVertexLinearInterpolator<Vector3F>
	{
		/// <summary>
		/// Default instance of this class.
		/// </summary>
		public static readonly Vector3FVertexLinearInterpolator Instance = new Vector3FVertexLinearInterpolator();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Vector3F InterpolateVertex(in Vector3F vertex0, in Vector3F vertex1, float factor)
		{
			return Vector3F.Lerp(vertex0, vertex1, factor);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsEqual(in Vector3F vertex0, in Vector3F vertex1, float epsilon)
		{
			// Each axis may differ by at most epsilon, so (0,0,0) and (0.1,0.1,0.1) with epsilon
			// 0.1 count as equal, though they are about 0.17 apart.
			return DoParamsAreEqual(vertex0.X, vertex1.X) && DoParamsAreEqual(vertex0.Y, vertex1.Y) && DoParamsAreEqual(vertex0.Z, vertex1.Z);

			bool DoParamsAreEqual(float a, float b)
			{
				return Math.Abs(a - b) <= epsilon;
			}
		}
	}
}

/*
 * Vertices are passed by readonly reference to avoid struct copies; IsEqual compares within the
 * given epsilon.
 */
namespace TelteRel.Interface.Processing.Traits
{
	/// <summary>
	/// Interpolate vertices linearly
	/// </summary>
	public interface IVertexLinearInterpolator<TVertex> where TVertex : struct
	{
		TVertex InterpolateVertex(in TVertex vertex0, in TVertex vertex1, float factor);
		bool IsEqual(in TVertex vertex0, in TVertex vertex1, float epsilon);
	}
}

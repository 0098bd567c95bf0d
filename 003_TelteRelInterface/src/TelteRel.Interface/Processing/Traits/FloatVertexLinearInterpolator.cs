using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Processing.Traits
{
	/// <summary>
	/// Default implementation of a float vertex linear interpolator.
	/// </summary>
	public class FloatVertexLinearInterpolator : IVertexLinearInterpolator<float>
	{
		/// <summary>
		/// Default instance of this class.
		/// </summary>
		public static readonly FloatVertexLinearInterpolator Instance = new FloatVertexLinearInterpolator();

		/// <summary>
		/// Factor 0 yields vertex0 and 1 yields vertex1; other values extrapolate. Example: 2, 6
		/// and 0.25 give 3.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public float InterpolateVertex(in float vertex0, in float vertex1, float factor) { return vertex0 + (vertex1 - vertex0) * factor; }

		/// <summary>
		/// Inclusive bound. NaN never compares equal.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsEqual(in float vertex0, in float vertex1, float epsilon) { return Math.Abs(vertex1 - vertex0) <= epsilon; }
	}
}

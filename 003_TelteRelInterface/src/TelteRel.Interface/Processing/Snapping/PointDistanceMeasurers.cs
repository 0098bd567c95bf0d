/*
 * Stateless, interchangeable distance measures for comparing two points. The default is full 3D
 * Euclidean length. The single-axis measures take the absolute difference on one coordinate. The
 * two-letter measures take the Euclidean length in one coordinate plane and drop the third axis.
 * For (0,0,0) and (3,4,12): default gives 13, X gives 3, Xy gives 5, Xz gives about 12.37, Yz
 * gives about 12.65.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Snapping
{
	public class DefaultPointDistanceMeasurer : IPointDistanceMeasurer
	{
	    [MethodImpl(MethodImplOptions.NoInlining)]
		public float GetDistance(Vector3F point1, Vector3F point2)
		{
			// Example: (3,4,12) minus the origin has length sqrt(9+16+144) = 13.
			return (point1 - point2).GetLength();
		}
	}
	
	public class XPointDistanceMeasurer : IPointDistanceMeasurer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetDistance(Vector3F point1, Vector3F point2)
		{
			// Only X counts, so points that differ only in Y or Z are at distance 0.
			return Math.Abs(point1.X - point2.X);
		}
	}
	
	public class YPointDistanceMeasurer : IPointDistanceMeasurer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetDistance(Vector3F point1, Vector3F point2)
		{
			return Math.Abs(point1.Y - point2.Y);
		}
	}
	
	public class ZPointDistanceMeasurer : IPointDistanceMeasurer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetDistance(Vector3F point1, Vector3F point2)
		{
			return Math.Abs(point1.Z - point2.Z);
		}
	}
	
	public class XyPointDistanceMeasurer : IPointDistanceMeasurer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetDistance(Vector3F point1, Vector3F point2)
		{
			// Z is ignored; (3,4,12) and (3,4,-7) are at distance 0.
			return (new Vector2F(point1.X, point1.Y) - new Vector2F(point2.X, point2.Y)).GetLength();
		}
	}
	
	public class XzPointDistanceMeasurer : IPointDistanceMeasurer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetDistance(Vector3F point1, Vector3F point2)
		{
			// Y is ignored, so only the X and Z offsets add to the length.
			return (new Vector2F(point1.X, point1.Z) - new Vector2F(point2.X, point2.Z)).GetLength();
		}
	}
	
	public class YzPointDistanceMeasurer : IPointDistanceMeasurer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetDistance(Vector3F point1, Vector3F point2)
		{
			// X is ignored, so only the Y and Z offsets add to the length.
			return (new Vector2F(point1.Y, point1.Z) - new Vector2F(point2.Y, point2.Z)).GetLength();
		}
	}
}

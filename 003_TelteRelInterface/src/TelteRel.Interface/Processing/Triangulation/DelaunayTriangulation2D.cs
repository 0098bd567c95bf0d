using System;
using System.Linq;
using System.Runtime.CompilerServices;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;
using TelteRel.Interface.Utilities;

namespace TelteRel.Interface.Processing.Triangulation
{
	/// <summary>
	/// Processor to perform a triangulation on a set of 3D points - it uses a Delaugnay algorithm to triangulate the points in two of three dimensions, thus it's restricted to the case of points near a plane which must be specified by specifying its normal vector to be one of the axes.
	/// </summary>
	public class DelaunayTriangulation2D
	{
		/// <summary>
		/// Triangulates the given vertices to produce an array of indices mapping the elements of the source vertices to triangle indices in a straightforward fashion - i.e. 3 indices per triangle in series. For use in graphics APIs.
		/// </summary>
		/// <param name="points"> Vertices to extract the two dimensional components from for the algorithm.</param>
		/// <param name="orthogonalAxisIndex"> Which axis of the vector is orthogonal to the plane the points are in, so this is the dimension that gets omitted when triangulating. 0 for x, 1 for y, 2 for z.</param>
		/// <returns> Array mapping vertices to triangles.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int[] Triangulate(Vector3F[] points, int orthogonalAxisIndex)
		{
			if (points == null) { throw new ArgumentNullException(nameof(points)); }
			// Rejecting other indices here ensures the switch always assigns convertedArray.
			if (orthogonalAxisIndex < 0 || orthogonalAxisIndex > 2) { throw new Exception("The axis index must be 0 for x, 1 for y or 2 for z."); }

			Vector2D[] convertedArray = null;

			// Drops the orthogonal component and keeps the other two in axis order: 0 keeps (Y,
			// Z), 1 keeps (X, Z), 2 keeps (X, Y). The projected array keeps the input order, so
			// result indices refer to positions in points.
			switch (orthogonalAxisIndex)
			{
				case 0:
					convertedArray = points.SelectFast(a => new Vector2D(a.Y, a.Z)).ToArray(); break;

				case 1:
					convertedArray = points.SelectFast(a => new Vector2D(a.X, a.Z)).ToArray(); break;

				case 2:
					convertedArray = points.SelectFast(a => new Vector2D(a.X, a.Y)).ToArray(); break;
			}

			var triangulator = new IndicesTriangulatorDelaunay();
			triangulator.Triangulate(new ArrayVertexReader<Vector2D>(convertedArray));
			return triangulator.ToArray();
		}
	}
}

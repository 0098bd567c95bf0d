/*
 * Builds a closed cylinder of radius 0.5 along Z, from z = -0.5 to z = +0.5, out of four rings: a
 * bottom cap ring with -Z normals, two side rings with radial normals and a top cap ring with +Z
 * normals. Cap and side rings share positions but keep separate normals, so the rims stay sharp.
 * Triangles and lines are packed as bottom, side, top, and each offset below depends on the size
 * of the block before it.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.Internal;

namespace TelteRel.Interface.GeometryFactory
{
	public class CylinderMeshFactory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh CreateCylinder(int resolution)
		{
			Vector3F mainAxis = Vector3F.UnitZ;
			Vector3F baseAxis = Vector3F.UnitX;
			Vector3F[] vertices = new Vector3F[4 * resolution];
			Vector3F[] normals = new Vector3F[vertices.Length];

			int height0Triangles = MeshHelper.ComputeMarchingTriangleCounter(resolution);
			int height0Lines = MeshHelper.GetMarchingLineCounter(resolution);

			// Both caps use the fill counts; for resolution 8 that is 48 + 2 * 18 = 84 triangle
			// indices and 48 + 2 * 6 = 60 line indices.
			int[] meshTriangles = new int[resolution * 6 + height0Triangles * 2];
			int[] meshLines = new int[resolution * 6 + height0Lines * 2];
			MeshHelper.GenerateCircleVertices(vertices, 0, resolution, mainAxis, 0.5f * baseAxis, -0.5f * mainAxis);
			MeshHelper.SetupMarchingNormalsForCircle(normals, 0, resolution, -mainAxis);
			MeshHelper.GenerateCircleVertices(vertices, normals, resolution, resolution, mainAxis, 0.5f * baseAxis, -0.5f * mainAxis, baseAxis);

			MeshHelper.GenerateCircleVertices(vertices, normals, resolution * 2, resolution, mainAxis, 0.5f * baseAxis, 0.5f * mainAxis, baseAxis);
			MeshHelper.GenerateCircleVertices(vertices, resolution * 3, resolution, mainAxis, 0.5f * baseAxis, 0.5f * mainAxis);
			MeshHelper.SetupMarchingNormalsForCircle(normals, resolution * 3, resolution, mainAxis);

			MeshHelper.GenerateMarchingTriangles(meshTriangles, 0, 0, resolution);
			MeshHelper.SetUpIndex2TrianglesWithCCWOrder(meshTriangles, height0Triangles, resolution, resolution);
			MeshHelper.GenerateMarchingTriangles(meshTriangles, height0Triangles + resolution * 6, resolution * 3, resolution);

			MeshHelper.GenerateMarchingLines(meshLines, 0, 0, resolution);
			MeshHelper.GenerateSequenceIndex2LinesInvert(meshLines, height0Lines, 0, resolution);
			// Vertical side lines join ring 1 to ring 2, while the rim loops are drawn on the cap
			// rings 0 and 3.
			MeshHelper.GenerateSequenceIndex2Lines(meshLines, height0Lines + resolution * 2, resolution, resolution);
			MeshHelper.GenerateSequenceIndex2LinesInvert(meshLines, height0Lines + resolution * 4, resolution * 3, resolution);
			MeshHelper.GenerateMarchingLines(meshLines, height0Lines + resolution * 6, resolution * 3, resolution);

			return new Mesh(vertices, normals, meshTriangles, meshLines);
		}
	}
}

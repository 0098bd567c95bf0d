/*
 * Builds a cone mesh with its base circle of radius 0.5 centred at the origin in the XY plane and
 * its apex at (0, 0, 1), by filling three vertex rings through MeshHelper. The side is a strip
 * between a rim ring and an apex ring whose points all sit at the apex, so each side column keeps
 * its own slanted normal. The base repeats the rim with -Z normals, which keeps the base edge
 * sharp.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.Internal;

namespace TelteRel.Interface.GeometryFactory
{
	public class ConeMeshFactory
	{
		/// <summary>
		/// Generates a cone main mesh (+Z direction) and whose height and radius of base equals 1
		/// </summary>
		/// <param name="resolution"> Number of vertices per circle </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh GetCone(int resolution)
		{
			Vector3F mainAxis = Vector3F.UnitZ;
			Vector3F baseAxis = Vector3F.UnitX;

			Vector3F[] vertices = new Vector3F[3 * resolution];
			Vector3F[] normals = new Vector3F[vertices.Length];

			int height0Triangles = MeshHelper.ComputeMarchingTriangleCounter(resolution);
			int height0Lines = MeshHelper.GetMarchingLineCounter(resolution);

			// Six indices per side segment, then the base fill; for resolution 8 that is 48 + 18 =
			// 66 triangle indices.
			int[] meshTriangles = new int[resolution * 6 + height0Triangles];
			int[] meshLines = new int[resolution * 4 + height0Lines];

			// Crossing the slant line from rim point (0.5, 0, 0) to the apex with Cross(mainAxis,
			// baseAxis) gives a unit vector perpendicular to that slant, used as the first side
			// normal.
			Vector3F counterVector = Vector3F.Cross(1f * mainAxis - 0.5f * baseAxis, Vector3F.Cross(mainAxis, baseAxis)).GetNormalized();
			MeshHelper.GenerateCircleVertices(vertices, normals, 0, resolution,
			                                  mainAxis, 0.5f * baseAxis, Vector3F.Zero, counterVector);
			MeshHelper.GenerateCircleVertices(vertices, normals, resolution, resolution,
			                                  mainAxis, 0f * baseAxis, 1f * mainAxis, counterVector);

			MeshHelper.GenerateCircleVertices(vertices, resolution * 2, resolution, mainAxis, 0.5f * baseAxis, Vector3F.Zero);
			MeshHelper.SetupMarchingNormalsForCircle(normals, resolution * 2, resolution, -mainAxis);
			MeshHelper.SetUpIndex2TrianglesWithCCWOrder(meshTriangles, 0, 0, resolution); // side
			MeshHelper.GenerateMarchingTriangles(meshTriangles, resolution * 6, resolution * 2, resolution); // bottom
			MeshHelper.GenerateSequenceIndex2Lines(meshLines, 0, 0, resolution);
			MeshHelper.GenerateSequenceIndex2LinesInvert(meshLines, resolution * 2, 0, resolution);
			MeshHelper.GenerateMarchingLines(meshLines, resolution * 4, resolution * 2, resolution);
			return new Mesh(vertices, normals, meshTriangles, meshLines);
		}
	}
}

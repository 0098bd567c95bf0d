/*
 * Builds two cones joined at a shared rim: a circle of radius 0.5 in the XY plane, with apexes at
 * z = +0.5 and z = -0.5. The rim appears twice, once for each half with that half's slanted
 * normals, which leaves a crease at z = 0.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.Internal;

namespace TelteRel.Interface.GeometryFactory
{
	public class DiskMeshFactory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh CreateDisk(int resolution)
		{
			Vector3F mainAxis = Vector3F.UnitZ;
			Vector3F baseAxis = Vector3F.UnitX;
			Vector3F[] vertices = new Vector3F[4 * resolution];
			Vector3F[] normals = new Vector3F[vertices.Length];

			int[] meshTriangles = new int[resolution * 6 * 2];
			int[] meshLines = new int[resolution * 6];

			Vector3F counterVector = Vector3F.Cross(+0.5f * mainAxis - 0.5f * baseAxis, Vector3F.Cross(mainAxis, baseAxis)).GetNormalized();
			MeshHelper.GenerateCircleVertices(vertices, normals, 0, resolution, mainAxis, 0.5f * baseAxis, Vector3F.Zero, counterVector);
			MeshHelper.GenerateCircleVertices(vertices, normals, resolution, resolution, mainAxis, 0f * baseAxis, 0.5f * mainAxis, counterVector);

			// Same construction as the upper normal, but the slant runs down to the lower apex.
			counterVector = Vector3F.Cross(-0.5f * mainAxis - 0.5f * baseAxis, Vector3F.Cross(mainAxis, baseAxis)).GetNormalized();
			MeshHelper.GenerateCircleVertices(vertices, normals, resolution * 2, resolution, mainAxis, 0f * baseAxis, -0.5f * mainAxis, counterVector);
			MeshHelper.GenerateCircleVertices(vertices, normals, resolution * 3, resolution, mainAxis, 0.5f * baseAxis, Vector3F.Zero, counterVector);

			MeshHelper.SetUpIndex2TrianglesWithCCWOrder(meshTriangles, 0, 0, resolution);
			// The lower strip lists its apex ring before its rim ring, which reverses the index
			// order relative to the upper half to match the mirrored slope.
			MeshHelper.SetUpIndex2TrianglesWithCCWOrder(meshTriangles, resolution * 6, resolution * 2, resolution);

			MeshHelper.GenerateSequenceIndex2Lines(meshLines, 0, 0, resolution);
			MeshHelper.GenerateSequenceIndex2LinesInvert(meshLines, resolution * 2, 0, resolution);
			MeshHelper.GenerateSequenceIndex2Lines(meshLines, resolution * 4, resolution * 2, resolution);
			return new Mesh(vertices, normals, meshTriangles, meshLines);
		}
	}
}

using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Interface.GeometryFactory
{
	public class PyramidMeshFactory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh CreateFourSidePyramid()
		{
			Vector3F apex = Vector3F.UnitZ;
			Vector3F[] corners =
			{
				new Vector3F(+0.5f, -0.5f, 0f),
				new Vector3F(+0.5f, +0.5f, 0f),
				new Vector3F(-0.5f, +0.5f, 0f),
				new Vector3F(-0.5f, -0.5f, 0f)
			};

			Vector3F[] vertices = new Vector3F[4 * 3 + 4];
			Vector3F[] normals = new Vector3F[vertices.Length];
			int[] meshTriangles = new int[4 * 3 + 6];
			int[] meshLines = new int[8 * 2];

			// Sides, counterclockwise seen from outside
			for (int i = 0; i < 4; i++)
			{
				int offset = i * 3;
				vertices[offset] = corners[i];
				vertices[offset + 1] = corners[(i + 1) % 4];
				vertices[offset + 2] = apex;
				Vector3F normal = Vector3F.Cross(vertices[offset + 1] - vertices[offset], apex - vertices[offset]).GetNormalized();
				normals[offset] = normals[offset + 1] = normals[offset + 2] = normal;
				meshTriangles[offset] = offset;
				meshTriangles[offset + 1] = offset + 1;
				meshTriangles[offset + 2] = offset + 2;

				meshLines[i * 4] = offset;
				meshLines[i * 4 + 1] = offset + 1;
				meshLines[i * 4 + 2] = offset;
				meshLines[i * 4 + 3] = offset + 2;
			}

			// Base, facing -Z
			for (int i = 0; i < 4; i++)
			{
				vertices[12 + i] = corners[i];
				normals[12 + i] = -Vector3F.UnitZ;
			}
			meshTriangles[12] = 12;
			meshTriangles[13] = 14;
			meshTriangles[14] = 13;
			meshTriangles[15] = 12;
			meshTriangles[16] = 15;
			meshTriangles[17] = 14;
			return new Mesh(vertices, normals, meshTriangles, meshLines);
		}
	}
}

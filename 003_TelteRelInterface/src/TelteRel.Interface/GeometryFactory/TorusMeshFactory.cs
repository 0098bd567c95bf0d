using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Interface.GeometryFactory
{
	public class TorusMeshFactory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh GenerateTorus(int resolution, int resolutionSmall, float radius, float radiusSmall)
		{
			Vector3F[] vertices = new Vector3F[resolution * resolutionSmall];
			Vector3F[] normals = new Vector3F[vertices.Length];
			int[] meshTriangles = new int[vertices.Length * 6];
			int[] meshLines = new int[vertices.Length * 4];

			for (int i = 0; i < resolution; i++)
			{
				double angle = 2.0 * Math.PI * i / resolution;
				Vector3F radial = new Vector3F((float)Math.Cos(angle), (float)Math.Sin(angle), 0f);
				for (int j = 0; j < resolutionSmall; j++)
				{
					double angleSmall = 2.0 * Math.PI * j / resolutionSmall;
					Vector3F normal = (float)Math.Cos(angleSmall) * radial + (float)Math.Sin(angleSmall) * Vector3F.UnitZ;
					vertices[i * resolutionSmall + j] = radius * radial + radiusSmall * normal;
					normals[i * resolutionSmall + j] = normal;
				}
			}

			int triangleOffset = 0;
			int lineOffset = 0;
			for (int i = 0; i < resolution; i++)
			{
				int row = i * resolutionSmall;
				int nextRow = (i + 1) % resolution * resolutionSmall;
				for (int j = 0; j < resolutionSmall; j++)
				{
					int nextJ = (j + 1) % resolutionSmall;
					meshTriangles[triangleOffset++] = row + j;
					meshTriangles[triangleOffset++] = nextRow + j;
					meshTriangles[triangleOffset++] = nextRow + nextJ;

					meshTriangles[triangleOffset++] = row + j;
					meshTriangles[triangleOffset++] = nextRow + nextJ;
					meshTriangles[triangleOffset++] = row + nextJ;

					meshLines[lineOffset++] = row + j;
					meshLines[lineOffset++] = nextRow + j;
					meshLines[lineOffset++] = row + j;
					meshLines[lineOffset++] = row + nextJ;
				}
			}
			return new Mesh(vertices, normals, meshTriangles, meshLines);
		}
	}
}

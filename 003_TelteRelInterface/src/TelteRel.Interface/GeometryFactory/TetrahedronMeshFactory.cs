using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Interface.GeometryFactory
{
	public class TetrahedronMeshFactory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh CreateTetrahedron()
		{
			float baseRadius = (float)(0.5 * Math.Sqrt(8.0) / 3.0);
			float baseZ = -0.5f / 3f;
			Vector3F apex = new Vector3F(0f, 0f, 0.5f);
			Vector3F corner0 = new Vector3F(baseRadius, 0f, baseZ);
			Vector3F corner1 = new Vector3F((float)(baseRadius * Math.Cos(2.0 * Math.PI / 3.0)), (float)(baseRadius * Math.Sin(2.0 * Math.PI / 3.0)), baseZ);
			Vector3F corner2 = new Vector3F(corner1.X, -corner1.Y, baseZ);

			// Counterclockwise seen from outside
			Vector3F[] vertices =
			{
				corner0, corner1, apex,
				corner1, corner2, apex,
				corner2, corner0, apex,
				corner0, corner2, corner1
			};
			Vector3F[] normals = new Vector3F[vertices.Length];
			int[] meshTriangles = new int[vertices.Length];
			for (int i = 0; i < vertices.Length; i += 3)
			{
				Vector3F normal = Vector3F.Cross(vertices[i + 1] - vertices[i], vertices[i + 2] - vertices[i]).GetNormalized();
				normals[i] = normals[i + 1] = normals[i + 2] = normal;
				meshTriangles[i] = i;
				meshTriangles[i + 1] = i + 1;
				meshTriangles[i + 2] = i + 2;
			}
			int[] meshLines = { 0, 1, 3, 4, 6, 7, 0, 2, 3, 5, 6, 8 };
			return new Mesh(vertices, normals, meshTriangles, meshLines);
		}
	}
}

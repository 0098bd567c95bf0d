using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.Internal;

namespace TelteRel.Interface.GeometryFactory
{
	public class SemisphereMeshFactory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh GetSemisphere(int iterations, bool drawBottomBase)
		{
			List<Vector3F> directions = new List<Vector3F>
			{
				Vector3F.UnitX, Vector3F.UnitY, -Vector3F.UnitX, -Vector3F.UnitY, Vector3F.UnitZ
			};
			List<int> triangles = new List<int> { 0, 1, 4, 1, 2, 4, 2, 3, 4, 3, 0, 4 };
			SphereMeshFactory.Subdivide(directions, triangles, iterations);
			int[] lines = SphereMeshFactory.GetEdgeLines(triangles);

			int domeCount = directions.Count;
			int resolution = 4 << iterations;
			int baseCount = drawBottomBase ? resolution : 0;
			Vector3F[] vertices = new Vector3F[domeCount + baseCount];
			Vector3F[] normals = new Vector3F[vertices.Length];
			for (int i = 0; i < domeCount; i++)
			{
				vertices[i] = 0.5f * directions[i];
				normals[i] = directions[i];
			}

			int[] meshTriangles = new int[triangles.Count + (drawBottomBase ? MeshHelper.ComputeMarchingTriangleCounter(resolution) : 0)];
			triangles.CopyTo(meshTriangles);
			if (drawBottomBase)
			{
				// Clockwise seen from +Z, so the base faces -Z
				for (int i = 0; i < resolution; i++)
				{
					double angle = -2.0 * Math.PI * i / resolution;
					vertices[domeCount + i] = new Vector3F((float)(0.5 * Math.Cos(angle)), (float)(0.5 * Math.Sin(angle)), 0f);
				}
				MeshHelper.SetupMarchingNormalsForCircle(normals, domeCount, resolution, -Vector3F.UnitZ);
				MeshHelper.GenerateMarchingTriangles(meshTriangles, triangles.Count, domeCount, resolution);
			}
			return new Mesh(vertices, normals, meshTriangles, lines);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ResolutionToIterations(int resolution)
		{
			return SphereMeshFactory.ResolutionToIterations(resolution);
		}
	}
}

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Interface.GeometryFactory
{
	public class SphereMeshFactory
	{
		private const int MaxIterations = 6;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh GetSphere(int iterations)
		{
			List<Vector3F> directions = new List<Vector3F>
			{
				Vector3F.UnitX, Vector3F.UnitY, -Vector3F.UnitX, -Vector3F.UnitY, Vector3F.UnitZ, -Vector3F.UnitZ
			};
			List<int> triangles = new List<int>
			{
				0, 1, 4, 1, 2, 4, 2, 3, 4, 3, 0, 4,
				1, 0, 5, 2, 1, 5, 3, 2, 5, 0, 3, 5
			};
			Subdivide(directions, triangles, iterations);

			Vector3F[] vertices = new Vector3F[directions.Count];
			for (int i = 0; i < vertices.Length; i++)
			{
				vertices[i] = 0.5f * directions[i];
			}
			return new Mesh(vertices, directions.ToArray(), triangles.ToArray(), GetEdgeLines(triangles));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ResolutionToIterations(int resolution)
		{
			int iterations = 0;
			while (iterations < MaxIterations && (4 << iterations) < resolution)
			{
				iterations++;
			}
			return iterations;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Subdivide(List<Vector3F> directions, List<int> triangles, int iterations)
		{
			for (int iteration = 0; iteration < iterations; iteration++)
			{
				Dictionary<long, int> middles = new Dictionary<long, int>();
				List<int> refined = new List<int>(triangles.Count * 4);
				for (int i = 0; i < triangles.Count; i += 3)
				{
					int a = triangles[i];
					int b = triangles[i + 1];
					int c = triangles[i + 2];
					int ab = GetMiddle(directions, middles, a, b);
					int bc = GetMiddle(directions, middles, b, c);
					int ca = GetMiddle(directions, middles, c, a);
					refined.AddRange(new[] { a, ab, ca, ab, b, bc, ca, bc, c, ab, bc, ca });
				}
				triangles.Clear();
				triangles.AddRange(refined);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int[] GetEdgeLines(List<int> triangles)
		{
			HashSet<long> edges = new HashSet<long>();
			List<int> lines = new List<int>();
			for (int i = 0; i < triangles.Count; i += 3)
			{
				for (int j = 0; j < 3; j++)
				{
					int a = triangles[i + j];
					int b = triangles[i + (j + 1) % 3];
					if (edges.Add(GetEdgeKey(a, b)))
					{
						lines.Add(a);
						lines.Add(b);
					}
				}
			}
			return lines.ToArray();
		}

		private static int GetMiddle(List<Vector3F> directions, Dictionary<long, int> middles, int a, int b)
		{
			long key = GetEdgeKey(a, b);
			if (!middles.TryGetValue(key, out int index))
			{
				index = directions.Count;
				directions.Add((directions[a] + directions[b]).GetNormalized());
				middles.Add(key, index);
			}
			return index;
		}

		private static long GetEdgeKey(int a, int b)
		{
			return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
		}
	}
}

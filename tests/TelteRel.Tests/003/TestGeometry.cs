using System;
using System.Collections.Generic;
using TelteRel.Interface.Data;
using Xunit;

namespace TelteRel.Tests
{
	internal static class TestGeometry
	{
		// Unit square in the XY plane: two counterclockwise triangles (0, 1, 2) and (0, 2, 3)
		public static readonly Vector3F[] Square = { new Vector3F(0f, 0f, 0f), new Vector3F(1f, 0f, 0f), new Vector3F(1f, 1f, 0f), new Vector3F(0f, 1f, 0f) };
		public static readonly int[] SquareIndices = { 0, 1, 2, 0, 2, 3 };

		public static Vector3F TriangleNormal(IList<Vector3F> v, IList<int> indices, int t)
		{
			Vector3F a = v[indices[t]], b = v[indices[t + 1]], c = v[indices[t + 2]];
			return Vector3F.Cross(b - a, c - a);
		}

		public static float Area(IList<Vector3F> v, IList<int> indices)
		{
			float area = 0f;
			for (int t = 0; t < indices.Count; t += 3)
			{
				area += TriangleNormal(v, indices, t).GetLength() / 2f;
			}
			return area;
		}

		public static void Near(Vector3F expected, Vector3F actual, float tolerance = 1e-5f)
		{
			Assert.True((expected - actual).GetLength() <= tolerance, "expected " + expected + ", got " + actual);
		}
	}
}

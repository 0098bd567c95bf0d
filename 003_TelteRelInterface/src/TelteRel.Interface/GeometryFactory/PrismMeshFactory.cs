using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Interface.GeometryFactory
{
	public class PrismMeshFactory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh GetPrismGeometry(Vector2F[] side, Vector3F bottomToTopVector)
		{
			int count = side.Length;
			Vector3F[] bottom = new Vector3F[count];
			float doubleArea = 0f;
			for (int i = 0; i < count; i++)
			{
				Vector2F point = side[i];
				Vector2F next = side[(i + 1) % count];
				doubleArea += point.X * next.Y - next.X * point.Y;
			}

			// Order the polygon so that the side faces, built counterclockwise, look outside
			bool reverse = doubleArea * bottomToTopVector.Z < 0f;
			for (int i = 0; i < count; i++)
			{
				Vector2F point = side[reverse ? count - 1 - i : i];
				bottom[i] = new Vector3F(point.X, point.Y, 0f);
			}
			int[] cap = TriangulatePolygon(bottom);

			Vector3F[] vertices = new Vector3F[count * 6];
			Vector3F[] normals = new Vector3F[vertices.Length];
			int[] meshTriangles = new int[count * 6 + cap.Length * 2];
			int[] meshLines = new int[count * 6];
			int triangleOffset = 0;
			int lineOffset = 0;

			// Sides
			for (int i = 0; i < count; i++)
			{
				int offset = i * 4;
				Vector3F point = bottom[i];
				Vector3F next = bottom[(i + 1) % count];
				vertices[offset] = point;
				vertices[offset + 1] = next;
				vertices[offset + 2] = next + bottomToTopVector;
				vertices[offset + 3] = point + bottomToTopVector;
				Vector3F normal = Vector3F.Cross(next - point, bottomToTopVector).GetNormalized();
				normals[offset] = normals[offset + 1] = normals[offset + 2] = normals[offset + 3] = normal;

				meshTriangles[triangleOffset++] = offset;
				meshTriangles[triangleOffset++] = offset + 1;
				meshTriangles[triangleOffset++] = offset + 2;
				meshTriangles[triangleOffset++] = offset;
				meshTriangles[triangleOffset++] = offset + 2;
				meshTriangles[triangleOffset++] = offset + 3;

				meshLines[lineOffset++] = offset;
				meshLines[lineOffset++] = offset + 1;
				meshLines[lineOffset++] = offset + 3;
				meshLines[lineOffset++] = offset + 2;
				meshLines[lineOffset++] = offset;
				meshLines[lineOffset++] = offset + 3;
			}

			// Bottom cap takes the reversed polygon order, top cap the polygon order
			int bottomOffset = count * 4;
			int topOffset = count * 5;
			Vector3F topNormal = bottomToTopVector.Z < 0f ? -Vector3F.UnitZ : Vector3F.UnitZ;
			for (int i = 0; i < count; i++)
			{
				vertices[bottomOffset + i] = bottom[i];
				normals[bottomOffset + i] = -topNormal;
				vertices[topOffset + i] = bottom[i] + bottomToTopVector;
				normals[topOffset + i] = topNormal;
			}
			for (int i = 0; i < cap.Length; i += 3)
			{
				meshTriangles[triangleOffset++] = bottomOffset + cap[i];
				meshTriangles[triangleOffset++] = bottomOffset + cap[i + 2];
				meshTriangles[triangleOffset++] = bottomOffset + cap[i + 1];
			}
			for (int i = 0; i < cap.Length; i++)
			{
				meshTriangles[triangleOffset++] = topOffset + cap[i];
			}
			return new Mesh(vertices, normals, meshTriangles, meshLines);
		}

		private static int[] TriangulatePolygon(Vector3F[] polygon)
		{
			List<int> remaining = new List<int>();
			float doubleArea = 0f;
			for (int i = 0; i < polygon.Length; i++)
			{
				remaining.Add(i);
				Vector3F next = polygon[(i + 1) % polygon.Length];
				doubleArea += polygon[i].X * next.Y - next.X * polygon[i].Y;
			}
			float orientation = doubleArea < 0f ? -1f : 1f;

			List<int> triangles = new List<int>();
			int guard = 0;
			int current = 0;
			while (remaining.Count > 3 && guard < remaining.Count)
			{
				int previous = remaining[(current + remaining.Count - 1) % remaining.Count];
				int ear = remaining[current];
				int next = remaining[(current + 1) % remaining.Count];
				if (IsEar(polygon, remaining, previous, ear, next, orientation))
				{
					triangles.Add(previous);
					triangles.Add(ear);
					triangles.Add(next);
					remaining.RemoveAt(current);
					current %= remaining.Count;
					guard = 0;
				}
				else
				{
					current = (current + 1) % remaining.Count;
					guard++;
				}
			}
			if (remaining.Count == 3)
			{
				triangles.AddRange(remaining);
			}
			return triangles.ToArray();
		}

		private static bool IsEar(Vector3F[] polygon, List<int> remaining, int previous, int ear, int next, float orientation)
		{
			Vector3F a = polygon[previous];
			Vector3F b = polygon[ear];
			Vector3F c = polygon[next];
			if (orientation * Cross2D(a, b, c) <= 0f)
			{
				return false;
			}
			foreach (int index in remaining)
			{
				if (index == previous || index == ear || index == next)
				{
					continue;
				}
				Vector3F p = polygon[index];
				if (orientation * Cross2D(a, b, p) >= 0f && orientation * Cross2D(b, c, p) >= 0f && orientation * Cross2D(c, a, p) >= 0f)
				{
					return false;
				}
			}
			return true;
		}

		private static float Cross2D(Vector3F a, Vector3F b, Vector3F c)
		{
			return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
		}
	}
}

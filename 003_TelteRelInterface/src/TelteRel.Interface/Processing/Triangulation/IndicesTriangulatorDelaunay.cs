using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;

namespace TelteRel.Interface.Processing.Triangulation
{
	public class IndicesTriangulatorDelaunay
	{
		private readonly List<int> _indices = new List<int>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Triangulate(IVertexReader<Vector2D> vertices)
		{
			_indices.Clear();
			int count = vertices.Count;
			if (count < 3)
			{
				return;
			}

			Vector2D[] points = new Vector2D[count + 3];
			vertices.GetVertices(0, count, points, 0);
			double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
			int[] order = new int[count];
			for (int i = 0; i < count; i++)
			{
				order[i] = i;
				minX = Math.Min(minX, points[i].X);
				minY = Math.Min(minY, points[i].Y);
				maxX = Math.Max(maxX, points[i].X);
				maxY = Math.Max(maxY, points[i].Y);
			}
			double size = Math.Max(maxX - minX, maxY - minY);
			if (!(size > 0.0))
			{
				return;
			}
			Array.Sort(order, (a, b) =>
			{
				int byX = points[a].X.CompareTo(points[b].X);
				return byX != 0 ? byX : points[a].Y.CompareTo(points[b].Y);
			});

			// Super triangle, counterclockwise, far around all the points
			double centerX = (minX + maxX) / 2.0;
			double centerY = (minY + maxY) / 2.0;
			points[count] = new Vector2D(centerX - 100.0 * size, centerY - 100.0 * size);
			points[count + 1] = new Vector2D(centerX + 100.0 * size, centerY - 100.0 * size);
			points[count + 2] = new Vector2D(centerX, centerY + 100.0 * size);

			List<Triangle> open = new List<Triangle> { new Triangle(points, count, count + 1, count + 2) };
			List<Triangle> closed = new List<Triangle>();
			List<int> edges = new List<int>();
			int previous = -1;
			foreach (int index in order)
			{
				Vector2D p = points[index];
				if (previous >= 0 && points[previous].X == p.X && points[previous].Y == p.Y)
				{
					continue;
				}
				previous = index;

				edges.Clear();
				for (int t = open.Count - 1; t >= 0; t--)
				{
					Triangle triangle = open[t];
					double dx = p.X - triangle.CenterX;
					if (dx > 0.0 && dx * dx > triangle.RadiusSquared)
					{
						// No later point (sorted by X) can fall into its circumcircle
						closed.Add(triangle);
						RemoveAt(open, t);
					}
					else if (IsInCircumcircle(points, triangle, p))
					{
						edges.Add(triangle.A);
						edges.Add(triangle.B);
						edges.Add(triangle.B);
						edges.Add(triangle.C);
						edges.Add(triangle.C);
						edges.Add(triangle.A);
						RemoveAt(open, t);
					}
				}

				// Edges shared by two removed triangles appear once in each direction: they are inside the hole
				for (int i = 0; i < edges.Count; i += 2)
				{
					for (int j = i + 2; j < edges.Count; j += 2)
					{
						if (edges[i] == edges[j + 1] && edges[i + 1] == edges[j])
						{
							edges[i] = edges[i + 1] = edges[j] = edges[j + 1] = -1;
						}
					}
				}
				for (int i = 0; i < edges.Count; i += 2)
				{
					if (edges[i] >= 0)
					{
						open.Add(new Triangle(points, edges[i], edges[i + 1], index));
					}
				}
			}

			closed.AddRange(open);
			foreach (Triangle triangle in closed)
			{
				if (triangle.A < count && triangle.B < count && triangle.C < count)
				{
					_indices.Add(triangle.A);
					_indices.Add(triangle.B);
					_indices.Add(triangle.C);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int[] ToArray()
		{
			return _indices.ToArray();
		}

		private static void RemoveAt(List<Triangle> triangles, int index)
		{
			int last = triangles.Count - 1;
			triangles[index] = triangles[last];
			triangles.RemoveAt(last);
		}

		private static bool IsInCircumcircle(Vector2D[] points, Triangle triangle, Vector2D p)
		{
			double ax = points[triangle.A].X - p.X, ay = points[triangle.A].Y - p.Y;
			double bx = points[triangle.B].X - p.X, by = points[triangle.B].Y - p.Y;
			double cx = points[triangle.C].X - p.X, cy = points[triangle.C].Y - p.Y;
			return (ax * ax + ay * ay) * (bx * cy - cx * by) +
			       (bx * bx + by * by) * (cx * ay - ax * cy) +
			       (cx * cx + cy * cy) * (ax * by - bx * ay) > 0.0;
		}

		private struct Triangle
		{
			public readonly int A;
			public readonly int B;
			public readonly int C;
			public readonly double CenterX;
			public readonly double RadiusSquared;

			public Triangle(Vector2D[] points, int a, int b, int c)
			{
				A = a;
				B = b;
				C = c;
				// Relative to the first vertex, for precision far from the origin
				double bx = points[b].X - points[a].X, by = points[b].Y - points[a].Y;
				double cx = points[c].X - points[a].X, cy = points[c].Y - points[a].Y;
				double d = 2.0 * (bx * cy - by * cx);
				double lb = bx * bx + by * by;
				double lc = cx * cx + cy * cy;
				double ux = (cy * lb - by * lc) / d;
				double uy = (bx * lc - cx * lb) / d;
				CenterX = points[a].X + ux;
				RadiusSquared = ux * ux + uy * uy;
			}
		}
	}
}

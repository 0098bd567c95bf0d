/*
 * Orders points lying near a plane by their angle around the centroid, and builds fan triangles
 * from that order. A Triangulate call, made directly or through a constructor, stores the reader,
 * the centroid and an index list sorted by angle. Every Extract method reads that state and throws
 * if Triangulate has not run. Angles are measured from vertex 0's direction, and the normal
 * decides whether an angle stays as it is or becomes its complement to a full turn. ExtractIndices
 * fans from vertex 0, while ExtractSurfaceIndices and ExtractSurfaceVertices fan from the centroid
 * stored at index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;

namespace TelteRel.Interface.Processing.Triangulation
{
	/// <summary>
	/// Triangulator which uses an ordering and partitioning of points, in a plane with a given normal, around their center of gravity, to produce a triangle fan - without needing the Delaunay algorithm.
	/// </summary>
	public class InPlaneOrderedTriangulator
	{
		private Vector3F m_GeometryCenter;
		/// <summary>
		/// Null until Triangulate runs, and EnsureTriangulationWasComputed uses that as its
		/// "computed" flag.
		/// </summary>
		private List<IndexWithAngle> m_SortedIndexSortList;
		/// <summary>
		/// The reader itself is stored, so the Extract methods read vertices from it when they are
		/// called.
		/// </summary>
		private IVertexReader<Vector3F> m_Vertices;

		public InPlaneOrderedTriangulator() { }

		public InPlaneOrderedTriangulator(IVertexReader<Vector3F> vertices, Vector3F normal)
		{
			Triangulate(vertices, normal);
		}

		public InPlaneOrderedTriangulator(IEnumerable<Vector3F> vertices, Vector3F normal)
		{
			Triangulate(vertices, normal);
		}

		/// <summary>
		/// Compares by angle only, so List.Sort may order entries with equal angles either way.
		/// </summary>
		private struct IndexWithAngle : IComparable<IndexWithAngle>
		{
			public int Index;
			public float Angle;

			public override String ToString()
			{
				return String.Format("{0}: {1}", Angle, Index);
			}

			int IComparable<IndexWithAngle>.CompareTo(IndexWithAngle other)
			{
				return Angle.CompareTo(other.Angle);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Triangulate(IVertexReader<Vector3F> vertices, Vector3F normal)
		{
			if (vertices == null) { throw new ArgumentNullException(nameof(vertices)); }
			if (normal.IsZero) { throw new Exception("The normal vector can't be Vector3F.Zero!"); }
			if (vertices.Count < 3)
			{
				throw new Exception("The vertex count to construct a triangulation must be at least 3!");
			}

			DoTriangulate(vertices, normal);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Triangulate(IEnumerable<Vector3F> vertices, Vector3F normal)
		{
			if (vertices == null) { throw new ArgumentNullException(nameof(vertices)); }
			if (normal.IsZero) { throw new Exception("The normal vector can't be Vector3F.Zero!"); }

			// An array is used as it is; any other sequence is copied into one before the count
			// check.
			var array = vertices as Vector3F[] ?? vertices.ToArray();

			if (array.Length < 3)
			{
				throw new Exception("The vertex count to construct a triangulation must be at least 3!");
			}

			DoTriangulate(new ArrayVertexReader<Vector3F>(array), normal);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int[] ExtractSurfaceIndices()
		{
			EnsureTriangulationWasComputed();

			if (m_SortedIndexSortList.Count < 3) { return new int[] { }; }

			// There is one triangle per point, because the centroid hub lets the ring close. With
			// 4 points this gives 4 triangles and 12 indices.
			int numNaturalTrisToProduce = m_SortedIndexSortList.Count;
			int[] tris = new int[numNaturalTrisToProduce * 3];

			for (int i = 0; i < numNaturalTrisToProduce - 1; i++)
			{
				tris[i * 3] = 0;
				// The +1 shifts past the centroid, matching ExtractSurfaceVertices, where original
				// vertex k sits at k+1.
				tris[i * 3 + 1] = m_SortedIndexSortList[i].Index + 1;
				tris[i * 3 + 2] = m_SortedIndexSortList[i + 1].Index + 1;
			}

			// The last triangle just links two num - choose 1
			tris[(numNaturalTrisToProduce - 1) * 3] = 0;
			tris[(numNaturalTrisToProduce - 1) * 3 + 1] = m_SortedIndexSortList[numNaturalTrisToProduce - 1].Index + 1;
			// Index 1 is original vertex 0, the angle-zero reference, so this triangle closes the
			// ring.
			tris[(numNaturalTrisToProduce - 1) * 3 + 2] = 1;

			return tris;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int[] ExtractIndices()
		{
			EnsureTriangulationWasComputed();

			if (m_SortedIndexSortList.Count < 3) { return new int[] { }; }

			// The fan is hubbed on vertex 0, giving n-2 triangles. With 5 points the result is
			// (0,s1,s2), (0,s2,s3), (0,s3,s4), where s is the sorted order.
			int numNaturalTrisToProduce = m_SortedIndexSortList.Count - 2;
			int[] tris = new int[numNaturalTrisToProduce * 3];

			for (int i = 0; i < numNaturalTrisToProduce; i++)
			{
				tris[i * 3] = 0;
				tris[i * 3 + 1] = m_SortedIndexSortList[i + 1].Index;
				tris[i * 3 + 2] = m_SortedIndexSortList[i + 2].Index;
			}

			return tris;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Vector3F[] ExtractEdgeVertices()
		{
			EnsureTriangulationWasComputed();

			if (m_SortedIndexSortList.Count < 3) { return new Vector3F[] { }; }

			int numVertices = m_Vertices.Count;

			// The extra slot repeats the first sorted vertex, so the outline returns to where it
			// started.
			Vector3F[] verts = new Vector3F[numVertices + 1];

			for (int i = 0; i < numVertices; ++i)
			{
				m_Vertices.GetVertex(out verts[i], m_SortedIndexSortList[i].Index);
			}

			verts[numVertices] = verts[0];

			return verts;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Vector3F[] ExtractSurfaceVertices()
		{
			EnsureTriangulationWasComputed();

			if (m_SortedIndexSortList.Count < 3) { return new Vector3F[] { }; }

			int numVertices = m_Vertices.Count;

			Vector3F[] verts = new Vector3F[numVertices + 1];

			// The centroid goes first and the original vertices follow in input order, not in
			// sorted order.
			verts[0] = m_GeometryCenter;

			m_Vertices.GetVertices(0, numVertices, verts, 1);

			return verts;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vector3F GetGeometryCenter(IVertexReader<Vector3F> vertexReader)
		{
			Vector3F center = new Vector3F();
			int count = vertexReader.Count;
			for (int i = 0; i < count; ++i)
			{
				vertexReader.GetVertex(out Vector3F vertex, i);
				center += vertex;
			}

			// Sums every vertex and divides by the count; the Triangulate paths guarantee at least
			// 3 vertices.
			return center / (float)count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Vector3F GetGeometryCenter(Vector3F[] vertices)
		{
			Vector3F center = new Vector3F();
			for (int i = 0; i < vertices.Length; ++i)
			{
				center += vertices[i];
			}

			return center / (float)vertices.Length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int[] GetOrderedGridIndices(int pointCount)
		{
			// Assumes the points are already in order around vertex 0. With 4 points this gives
			// (0,1,2), (0,2,3).
			if (pointCount < 3) { return new int[] { }; }

			int numNaturalTrisToProduce = pointCount - 2;
			int[] tris = new int[numNaturalTrisToProduce * 3];

			for (int i = 0; i < numNaturalTrisToProduce; i++)
			{
				tris[i * 3] = 0;
				tris[i * 3 + 1] = i + 1;
				tris[i * 3 + 2] = i + 2;
			}

			return tris;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DoTriangulate(IVertexReader<Vector3F> vertexReader, Vector3F normal)
		{
			Vector3F geometryCenter = GetGeometryCenter(vertexReader);

			m_Vertices = vertexReader;

			// This must be set before ComputeAngles, which measures every direction from
			// m_GeometryCenter.
			m_GeometryCenter = geometryCenter;

			m_SortedIndexSortList = ComputeAngles(vertexReader, normal);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EnsureTriangulationWasComputed()
		{
			if (m_SortedIndexSortList == null) { throw new Exception("There was no triangulation computed yet - please call one of the two 'Triangulate' methods first!"); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool CanSignsBeEqual(float a, float b)
		{
			// A zero component matches either sign, so (0,2,-1) agrees with (5,3,-2).
			return Math.Sign(a) == Math.Sign(b) || a == 0 || b == 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool CanSignsBeEqual(in Vector3F a, in Vector3F b)
		{
			// The cross product must agree in sign with the normal on all three axes. Otherwise
			// the turn counts as going the other way.
			return CanSignsBeEqual(a.X, b.X) && CanSignsBeEqual(a.Y, b.Y) && CanSignsBeEqual(a.Z, b.Z);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<IndexWithAngle> ComputeAngles(IVertexReader<Vector3F> vertexReader, Vector3F normal)
		{
			int numPoints = vertexReader.Count;

			// Vertex 0's direction from the centroid is the reference, so vertex 0 gets angle 0.
			vertexReader.GetVertex(out Vector3F nirvana, 0);

			Vector3F zeroVector = nirvana - m_GeometryCenter;

			List<IndexWithAngle> indexSortList = new List<IndexWithAngle>(numPoints)
				{
					new IndexWithAngle { Index = 0, Angle = 0 }
				};

			for (int i = 1; i < numPoints; ++i)
			{
				vertexReader.GetVertex(out Vector3F vector, i);

				Vector3F difference = vector - m_GeometryCenter;

				Vector3F cross = difference.Cross(zeroVector);

				float relativeAngle = GetAngleBetweenVectors(difference, zeroVector);

				// NaN arises when a vector has zero length or when rounding pushes the cosine past
				// ±1. The dot product then chooses between 0 and π, and a point at the centroid
				// gets 0.
				if (float.IsNaN(relativeAngle))
				{
					float dot = difference.Dot(zeroVector);

					indexSortList.Add(
						new IndexWithAngle { Index = i, Angle = dot < 0 ? (float)Math.PI : 0 });
				}
				else
				{
					bool isSameDirection = CanSignsBeEqual(cross, normal);

					// This maps the result into [0, 2π], so 90° on the side opposite the normal
					// becomes 270°.
					indexSortList.Add(
						new IndexWithAngle { Index = i, Angle = isSameDirection ? relativeAngle : (float)(Math.PI * 2) - relativeAngle });
				}
			}

			indexSortList.Sort();

			return indexSortList;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static float GetAngleBetweenVectors(Vector3F a, Vector3F b)
		{
			// Acos of the normalized dot product gives an angle in [0, π], with no sense of
			// direction.
			return (float)Math.Acos((a.X * b.X + a.Y * b.Y + a.Z * b.Z) / (a.GetLength() * b.GetLength()));
		}
	}
}

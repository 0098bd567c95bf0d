/*
 * Shared builders for the mesh factories: rings of points come from repeatedly rotating a start
 * vector, and triangles and lines then refer to those rings by index. Each method writes a fixed
 * count of entries at an offset the caller chooses in a preallocated array and returns the offset
 * after its last write. The counter methods give the sizes callers must reserve for the cap fills
 * and chords. The pointer argument is the index of the first vertex of the referenced ring.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Internal
{
	internal class MeshHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GenerateCircleVertices(Vector3F[] vertices, int offset, int resolution,
		                                         Vector3F direction, Vector3F start, Vector3F origin)
		{
			// Each step turns by 2π/resolution and is applied after every write, giving resolution
			// evenly spaced points around direction, shifted by origin; a zero start puts every
			// point at origin.
			Matrix4F rotation = Matrix4F.RotationAxis(direction, Math.PI * 2.0 / resolution);
			for (int i = 0; i < resolution; ++i)
			{
				vertices[i + offset] = start + origin;
				start *= rotation;
			}
			return offset + resolution;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GenerateCircleVertices(Vector3F[] vertices, Vector3F[] normals, int offset, int resolution,
		                                         Vector3F direction, Vector3F start, Vector3F origin, Vector3F normal)
		{
			Matrix4F rotation = Matrix4F.RotationAxis(direction, Math.PI * 2.0 / resolution);
			for (int i = 0; i < resolution; ++i)
			{
				vertices[i + offset] = start + origin;
				normals[i + offset] = normal;
				start *= rotation;
				normal *= rotation;
			}
			return offset + resolution;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int SetupMarchingNormalsForCircle(Vector3F[] normals, int offset, int resolution, Vector3F normal)
		{
			for (int i = 0; i < resolution; ++i)
			{
				normals[i + offset] = normal;
			}
			return offset + resolution;
		}

		/// <summary>
		/// Stitches ring pointer to the ring at pointer + resolution with two triangles per
		/// segment, 6 * resolution indices in all, and closes the loop from the last vertex back to
		/// the first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int SetUpIndex2TrianglesWithCCWOrder(int[] triangles, int offset, int pointer, int resolution)
		{
			for (int i = 0; i < resolution - 1; i++)
			{
				triangles[offset++] = pointer + i;
				triangles[offset++] = pointer + i + 1;
				triangles[offset++] = pointer + i + resolution;

				triangles[offset++] = pointer + i + resolution;
				triangles[offset++] = pointer + i + 1;
				triangles[offset++] = pointer + i + resolution + 1;
			}
			triangles[offset++] = pointer + resolution - 1;
			triangles[offset++] = pointer;
			triangles[offset++] = pointer + resolution - 1 + resolution;

			triangles[offset++] = pointer + resolution - 1 + resolution;
			triangles[offset++] = pointer;
			triangles[offset++] = pointer + resolution;
			return offset;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ComputeMarchingTriangleCounter(int resolution)
		{
			// Matches the count GenerateMarchingTriangles writes; for resolution 7 it is (3 - 1) *
			// 6 + 3 = 15 indices, five triangles.
			return (resolution / 2 - 1) * 6 + (resolution % 2 == 0 ? 0 : 3);
		}

		/// <summary>
		/// Fills one ring as a flat polygon with resolution - 2 triangles, zigzagging inward from
		/// both ends. For resolution 8 it writes (0,1,7), (1,2,7), (7,2,6), (2,3,6), (6,3,5) and
		/// (3,4,5), each offset by pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GenerateMarchingTriangles(int[] triangles, int offset, int pointer, int resolution)
		{
			triangles[offset++] = pointer;
			triangles[offset++] = pointer + 1;
			triangles[offset++] = pointer + resolution - 1;
			bool isEven = resolution % 2 == 0;
			for (int i = 1; i < resolution / 2 - (isEven ? 1 : 0); i++)
			{
				triangles[offset++] = pointer + i;
				triangles[offset++] = pointer + i + 1;
				triangles[offset++] = pointer + resolution - i;

				triangles[offset++] = pointer + resolution - i;
				triangles[offset++] = pointer + i + 1;
				triangles[offset++] = pointer + resolution - (i + 1);
			}
			if (isEven)
			{
				triangles[offset++] = pointer + resolution / 2 - 1;
				triangles[offset++] = pointer + resolution / 2;
				triangles[offset++] = pointer + resolution / 2 + 1;
			}
			return offset;
		}

		/// <summary>
		/// Joins each vertex of one ring to the matching vertex of the next ring, giving resolution
		/// segments.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GenerateSequenceIndex2Lines(int[] lines, int offset, int pointer, int resolution)
		{
			for (int i = 0; i < resolution; i++)
			{
				lines[offset++] = pointer + i;
				lines[offset++] = pointer + i + resolution;
			}
			return offset;
		}

		/// <summary>
		/// Outlines a single ring as a closed loop of resolution segments, the last one joining
		/// vertex resolution - 1 back to vertex 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GenerateSequenceIndex2LinesInvert(int[] lines, int offset, int pointer, int resolution)
		{
			for (int i = 0; i < resolution - 1; i++)
			{
				lines[offset++] = pointer + i;
				lines[offset++] = pointer + i + 1;
			}
			lines[offset++] = pointer + resolution - 1;
			lines[offset++] = pointer;
			return offset;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetMarchingLineCounter(int resolution)
		{
			return resolution / 2 * 2 - 2;
		}

		/// <summary>
		/// Writes the inner chords (i, resolution - i) of the polygon for i from 1 up to resolution
		/// / 2, sized by GetMarchingLineCounter; resolution 8 gives (1,7), (2,6) and (3,5).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GenerateMarchingLines(int[] lines, int offset, int pointer, int resolution)
		{
			for (int i = 1; i < resolution / 2; i++)
			{
				lines[offset++] = pointer + i;
				lines[offset++] = pointer + resolution - i;
			}
			return offset;
		}
	}
}

using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.Internal;

namespace TelteRel.Interface.GeometryFactory
{
	public class TubeMeshFactory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh GetTube(int resolution)
		{
			float[] levels = { 0f, 1f };
			Vector3F[] vertices = new Vector3F[GetVertexCount(resolution, levels)];
			Vector3F[] normals = new Vector3F[vertices.Length];
			int[] meshTriangles = new int[GetTriangleIndexCount(resolution, levels)];
			int[] meshLines = new int[GetLineIndexCount(resolution, levels)];
			FillTube(resolution, levels, vertices, normals, meshTriangles, meshLines);
			return new Mesh(vertices, normals, meshTriangles, meshLines);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ColoredMesh GetTube(int resolution, float ratio, Color4 color1, Color4 color2)
		{
			float[] levels = { 0f, ratio, ratio, 1f };
			Vector3F[] vertices = new Vector3F[GetVertexCount(resolution, levels)];
			Vector3F[] normals = new Vector3F[vertices.Length];
			int[] meshTriangles = new int[GetTriangleIndexCount(resolution, levels)];
			int[] meshLines = new int[GetLineIndexCount(resolution, levels)];
			FillTube(resolution, levels, vertices, normals, meshTriangles, meshLines);

			Vector3F rgb1 = new Vector3F(color1.Red / 255f, color1.Green / 255f, color1.Blue / 255f);
			Vector3F rgb2 = new Vector3F(color2.Red / 255f, color2.Green / 255f, color2.Blue / 255f);
			Vector3F[] colors = new Vector3F[vertices.Length];
			for (int i = 0; i < colors.Length; i++)
			{
				// The two rings up to ratio and the bottom cap take color1
				colors[i] = i < 2 * resolution || i >= 4 * resolution && i < 5 * resolution ? rgb1 : rgb2;
			}
			return new ColoredMesh(vertices, colors, normals, meshTriangles, meshLines);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Matrix4F GetTubeTransform(Vector3F point1, Vector3F point2, float radius)
		{
			Vector3F direction = point2 - point1;
			return Matrix4F.Scaling(radius / 0.5f, radius / 0.5f, direction.GetLength()) *
			       VectorHelpers.GetRotationTo(direction) *
			       Matrix4F.Translation(point1);
		}

		private static int GetVertexCount(int resolution, float[] levels)
		{
			return resolution * (levels.Length + 2);
		}

		private static int GetTriangleIndexCount(int resolution, float[] levels)
		{
			return resolution * 6 * (levels.Length / 2) + MeshHelper.ComputeMarchingTriangleCounter(resolution) * 2;
		}

		private static int GetLineIndexCount(int resolution, float[] levels)
		{
			return resolution * 6 * (levels.Length / 2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void FillTube(int resolution, float[] levels, Vector3F[] vertices, Vector3F[] normals, int[] meshTriangles, int[] meshLines)
		{
			int triangleOffset = 0;
			int lineOffset = 0;
			for (int level = 0; level < levels.Length; level += 2)
			{
				int pointer = level * resolution;
				FillRing(vertices, normals, pointer, resolution, levels[level], 1.0, true);
				FillRing(vertices, normals, pointer + resolution, resolution, levels[level + 1], 1.0, true);
				triangleOffset = MeshHelper.SetUpIndex2TrianglesWithCCWOrder(meshTriangles, triangleOffset, pointer, resolution);
				lineOffset = MeshHelper.GenerateSequenceIndex2Lines(meshLines, lineOffset, pointer, resolution);
				lineOffset = MeshHelper.GenerateSequenceIndex2LinesInvert(meshLines, lineOffset, pointer, resolution);
				lineOffset = MeshHelper.GenerateSequenceIndex2LinesInvert(meshLines, lineOffset, pointer + resolution, resolution);
			}

			// Bottom cap turns clockwise seen from +Z so that it faces -Z
			int bottom = levels.Length * resolution;
			FillRing(vertices, normals, bottom, resolution, 0f, -1.0, false);
			MeshHelper.SetupMarchingNormalsForCircle(normals, bottom, resolution, -Vector3F.UnitZ);
			triangleOffset = MeshHelper.GenerateMarchingTriangles(meshTriangles, triangleOffset, bottom, resolution);

			int top = bottom + resolution;
			FillRing(vertices, normals, top, resolution, 1f, 1.0, false);
			MeshHelper.SetupMarchingNormalsForCircle(normals, top, resolution, Vector3F.UnitZ);
			MeshHelper.GenerateMarchingTriangles(meshTriangles, triangleOffset, top, resolution);
		}

		private static void FillRing(Vector3F[] vertices, Vector3F[] normals, int offset, int resolution, float z, double turn, bool radialNormals)
		{
			for (int i = 0; i < resolution; i++)
			{
				double angle = turn * 2.0 * Math.PI * i / resolution;
				Vector3F radial = new Vector3F((float)Math.Cos(angle), (float)Math.Sin(angle), 0f);
				vertices[offset + i] = new Vector3F(0.5f * radial.X, 0.5f * radial.Y, z);
				if (radialNormals)
				{
					normals[offset + i] = radial;
				}
			}
		}
	}
}

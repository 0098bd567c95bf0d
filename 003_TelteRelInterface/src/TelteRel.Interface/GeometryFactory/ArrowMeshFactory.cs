using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.Internal;

namespace TelteRel.Interface.GeometryFactory
{
	/// <summary>
	/// Both public builders reduce their ratios to a body length, a cone length and two radii, with
	/// the larger radius held at 0.5. The ring layout is left to GenerateArrowFromRatio.
	/// </summary>
	public class ArrowMeshFactory
	{
		/// <summary>
		/// Generates an arrow mesh (+Z direction), whose height equals 1, radius of base equals 0.5 and height of cone portion equals 1 * TipToFullLengthRatio
		/// </summary>
		/// <param name="resolution"> Number of vertices per circle </param>
		/// <param name="radiusRatio"> Ratio of the radius of the body to the radius of base of the cone </param>
		/// <param name="TipToFullLengthRatio"> Ratio of the length of the cone to the length of the full arrow </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh GenerateArrow(int resolution, float radiusRatio, float TipToFullLengthRatio)
		{
			Vector3F mainAxis = Vector3F.UnitZ;
			Vector3F baseAxis = Vector3F.UnitX;

			float heightBaseRatio = TipToFullLengthRatio;
			float heightConeRatio = 1f - TipToFullLengthRatio;

			// r is the cone base radius and r0 the body radius, so r0 / r equals radiusRatio in
			// both branches. A ratio of 2 gives r0 0.5 and r 0.25; a ratio of 0.5 gives r 0.5 and
			// r0 0.25.
			float r, r0;
			if (radiusRatio > 1f)
			{
				r0 = 0.5f;
				r = 0.5f / radiusRatio;
			}
			else
			{
				r = 0.5f;
				r0 = 0.5f * radiusRatio;
			}
			// The two lengths are passed in crossed order against the parameter names. The body
			// therefore gets 1 - TipToFullLengthRatio and the cone gets TipToFullLengthRatio, so
			// 0.25 gives a body of 0.75 and a cone of 0.25.
			return GenerateArrowFromRatio(resolution, heightConeRatio, mainAxis, heightBaseRatio, r, baseAxis, r0);
		}

		/// <summary>
		/// Generates an arrow mesh (+X direction), whose height equals 1 and radius of base equals 0.5
		/// </summary>
		/// <param name="resolution"> Number of vertices per circle </param>
		/// <param name="radiusBaseToConeRatio"> Ratio of the radius of the body to the radius of base of the cone </param>
		/// <param name="heightBaseToConeRatio"> Ratio of the length of the body to the length of the cone </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh GenerateArrowX(int resolution, float radiusBaseToConeRatio, float heightBaseToConeRatio)
		{
			Vector3F mainAxis = Vector3F.UnitX;
			Vector3F baseAxis = Vector3F.UnitZ;

			// Splits the unit length in the ratio body:cone. A ratio of 3 gives 3 / 4 = 0.75 for
			// the body and 0.25 for the cone.
			float heightBaseRatio = 1f / (1f + heightBaseToConeRatio) * heightBaseToConeRatio;
			float heightConeRatio = 1f - heightBaseRatio;

			float r, r0;
			if (radiusBaseToConeRatio > 1f)
			{
				r0 = 0.5f;
				r = 0.5f / radiusBaseToConeRatio;
			}
			else
			{
				r = 0.5f;
				r0 = 0.5f * radiusBaseToConeRatio;
			}
			return GenerateArrowFromRatio(resolution, heightBaseRatio, mainAxis, heightConeRatio, r, baseAxis, r0);
		}

		/// <summary>
		/// Builds seven rings of resolution vertices each: cone side base, cone tip, cone base
		/// inner, cone base outer, body bottom, body top and bottom cap. Each of the three side
		/// bands takes 6 * resolution triangle indices and 4 * resolution line indices, and the cap
		/// follows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Mesh GenerateArrowFromRatio(int resolution, float heightBaseRatio, Vector3F mainAxis, float heightConeRatio,
		                                           float radiusRatio, Vector3F baseAxis, float radiusRatio0)
		{
			Vector3F vh = heightBaseRatio * mainAxis;
			Vector3F[] vertices = new Vector3F[7 * resolution];
			Vector3F[] normals = new Vector3F[vertices.Length];

			int height0Triangles = MeshHelper.ComputeMarchingTriangleCounter(resolution);
			int height0Lines = MeshHelper.GetMarchingLineCounter(resolution);

			int[] meshTriangles = new int[resolution * 6 * 3 + height0Triangles];
			int[] meshLines = new int[resolution * 2 * 6 + height0Lines];

			int vertexOffset = 0;
			// This normal lies perpendicular to the cone slant, within the plane of the two axes.
			// The base ring and the tip ring both start from it and rotate it per column, so the
			// cone side is shaded smooth. Only its direction matters, because it is normalized.
			Vector3F counterVector = Vector3F.Cross(heightConeRatio * mainAxis - radiusRatio * baseAxis, Vector3F.Cross(mainAxis, baseAxis)).GetNormalized();
			MeshHelper.GenerateCircleVertices(vertices, normals, vertexOffset, resolution,
			                                  mainAxis, radiusRatio * baseAxis, vh, counterVector);
			vertexOffset += resolution;
			// The tip is a ring of radius zero rather than one point, so every column of the cone
			// side keeps its own apex normal.
			MeshHelper.GenerateCircleVertices(vertices, normals, vertexOffset, resolution,
			                                  mainAxis, 0f * baseAxis, vh + heightConeRatio * mainAxis, counterVector);
			vertexOffset += resolution;

			MeshHelper.SetUpIndex2TrianglesWithCCWOrder(meshTriangles, 0, 0, resolution); // cone side
			MeshHelper.GenerateSequenceIndex2Lines(meshLines, 0, 0, resolution);
			MeshHelper.GenerateSequenceIndex2LinesInvert(meshLines, resolution * 2, 0, resolution);

			// Cone base
			MeshHelper.GenerateCircleVertices(vertices, vertexOffset, resolution,
			                                  mainAxis, radiusRatio0 * baseAxis, vh);
			MeshHelper.SetupMarchingNormalsForCircle(normals, vertexOffset, resolution, -mainAxis);
			vertexOffset += resolution;
			MeshHelper.GenerateCircleVertices(vertices, vertexOffset, resolution,
			                                  mainAxis, radiusRatio * baseAxis, vh);
			MeshHelper.SetupMarchingNormalsForCircle(normals, vertexOffset, resolution, -mainAxis);
			vertexOffset += resolution;
			// The annulus lies between the body radius and the cone base radius at the body top,
			// facing -mainAxis. Its offsets of 2 * resolution vertices and 6 * resolution triangle
			// indices follow the two cone side rings.
			MeshHelper.SetUpIndex2TrianglesWithCCWOrder(meshTriangles, resolution * 6, resolution * 2, resolution);
			MeshHelper.GenerateSequenceIndex2Lines(meshLines, resolution * 4, resolution * 2, resolution);
			MeshHelper.GenerateSequenceIndex2LinesInvert(meshLines, resolution * 6, resolution * 2, resolution);

			// Body
			MeshHelper.GenerateCircleVertices(vertices, normals, vertexOffset, resolution,
			                                  mainAxis, radiusRatio0 * baseAxis, Vector3F.Zero, baseAxis);
			vertexOffset += resolution;
			// Body rings carry radial normals starting from baseAxis. The bottom cap ring at the
			// same positions gets -mainAxis, which makes a hard edge there.
			MeshHelper.GenerateCircleVertices(vertices, normals, vertexOffset, resolution,
			                                  mainAxis, radiusRatio0 * baseAxis, vh, baseAxis);
			vertexOffset += resolution;
			MeshHelper.SetUpIndex2TrianglesWithCCWOrder(meshTriangles, resolution * 12, resolution * 4, resolution);
			MeshHelper.GenerateSequenceIndex2Lines(meshLines, resolution * 8, resolution * 4, resolution);
			MeshHelper.GenerateSequenceIndex2LinesInvert(meshLines, resolution * 10, resolution * 4, resolution);

			// Bottom face
			MeshHelper.GenerateCircleVertices(vertices, vertexOffset, resolution,
			                                  mainAxis, radiusRatio0 * baseAxis, default(Vector3F));
			MeshHelper.SetupMarchingNormalsForCircle(normals, vertexOffset, resolution, -mainAxis);
			// Cap indices start after the three side bands, at 18 * resolution for triangles and
			// 12 * resolution for lines. This is where the array sizes leave room for
			// height0Triangles and height0Lines.
			MeshHelper.GenerateMarchingTriangles(meshTriangles, resolution * 18, resolution * 6, resolution);
			MeshHelper.GenerateMarchingLines(meshLines, resolution * 12, resolution * 6, resolution);
			return new Mesh(vertices, normals, meshTriangles, meshLines);
		}
	}
}

/*
 * Returns a cube centred on the origin with corners at ±0.5, built from fixed tables: 24 vertices
 * so each face owns four corners with their own normals, 12 triangles and 12 edges. Every call
 * hands the same four static arrays to the Mesh constructor.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Interface.GeometryFactory
{
	/// <summary>
	/// Provides methods to create a cube mesh
	/// </summary>
	public static class CubeMeshFactory
	{
		/// <summary>
		/// Entries 0 to 7 cover all eight corners and serve the back, right and forward faces and
		/// the edge list. Entries 8 to 23 repeat corners for the remaining faces so that their
		/// normals can differ.
		/// </summary>
		private static readonly Vector3F[] MeshVertices =
		{
			new Vector3F(-1f, +1f, -1f) * 0.5f, // 0
			new Vector3F(-1f, -1f, -1f) * 0.5f, // 1
			new Vector3F(+1f, +1f, -1f) * 0.5f, // 2
			new Vector3F(+1f, -1f, -1f) * 0.5f, // 3
			new Vector3F(+1f, +1f, +1f) * 0.5f, // 4
			new Vector3F(+1f, -1f, +1f) * 0.5f, // 5
			new Vector3F(-1f, +1f, +1f) * 0.5f, // 6
			new Vector3F(-1f, -1f, +1f) * 0.5f, // 7
			// Right Face

			new Vector3F(+1f, -1f, -1f) * 0.5f, // 8
			new Vector3F(+1f, +1f, -1f) * 0.5f, // 9
			new Vector3F(+1f, -1f, +1f) * 0.5f, // 10
			new Vector3F(+1f, +1f, +1f) * 0.5f, // 11

			// Upper Face
			new Vector3F(-1f, +1f, -1f) * 0.5f, // 12
			new Vector3F(-1f, +1f, +1f) * 0.5f, // 13

			new Vector3F(+1f, +1f, +1f) * 0.5f, // 14
			new Vector3F(+1f, +1f, -1f) * 0.5f, // 15

			// Left Face
			new Vector3F(-1f, +1f, +1f) * 0.5f, // 16
			new Vector3F(-1f, +1f, -1f) * 0.5f, // 17

			new Vector3F(-1f, -1f, -1f) * 0.5f, // 18
			new Vector3F(-1f, -1f, +1f) * 0.5f, // 19

			// Lower Face
			new Vector3F(-1f, -1f, -1f) * 0.5f, // 20
			new Vector3F(+1f, -1f, -1f) * 0.5f, // 21

			new Vector3F(+1f, -1f, +1f) * 0.5f, // 22
			new Vector3F(-1f, -1f, +1f) * 0.5f // 23
		};

		// CCW: (0, 1, 2), (1, 3, 2)
		private static readonly int[] FaceIndices =
		{
			// Back
			1, 2, 0,
			1, 3, 2,

			// Right
			8, 4, 9,
			8, 5, 4,

			// Forward
			10, 6, 11,
			10, 7, 6,

			// Up
			12, 14, 13,
			12, 15, 14,

			// Left
			16, 18, 17,
			16, 19, 18,

			// Down
			20, 22, 21,
			20, 23, 22
		};

		/// <summary>
		/// Twelve corner pairs, one per cube edge, all drawn from vertices 0 to 7: the z = -0.5
		/// square, then the z = +0.5 square, then the four edges joining them.
		/// </summary>
		private static readonly int[] LinesIndices =
		{
			// Back
			1, 0, 0, 2, 2, 3, 3, 1,

			// Forward
			6, 7, 4, 6, 5, 4, 7, 5,

			// Sides
			1, 7, 0, 6, 2, 4, 3, 5
		};

		/// <summary>
		/// One normal per vertex in the same order as MeshVertices, so both arrays hold 24 entries
		/// and must be edited together.
		/// </summary>
		private static readonly Vector3F[] MeshNormals =
		{
			Vector3F.UnitZ, Vector3F.UnitZ, Vector3F.UnitZ, Vector3F.UnitZ,
			-Vector3F.UnitX, -Vector3F.UnitX, -Vector3F.UnitZ, -Vector3F.UnitZ,
			-Vector3F.UnitX, -Vector3F.UnitX, -Vector3F.UnitZ, -Vector3F.UnitZ,
			Vector3F.UnitY, Vector3F.UnitY, Vector3F.UnitY, Vector3F.UnitY,
			Vector3F.UnitX, Vector3F.UnitX, Vector3F.UnitX, Vector3F.UnitX,
			-Vector3F.UnitY, -Vector3F.UnitY, -Vector3F.UnitY, -Vector3F.UnitY
		};

		/// <summary>
		/// Generates a cube. 
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Mesh GenerateCube()
		{
			return new Mesh(MeshVertices, MeshNormals, FaceIndices, LinesIndices);
		}
	}
}

using System;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing;
using TelteRel.Interface.Processing.Interpolation;
using Xunit;

namespace TelteRel.Tests
{
	public class ProcessingHelpersTests
	{
		[Fact]
		public void NormalProcessor_SumsTheUnitFaceNormalsAtEachVertex()
		{
			Vector3F[] normals = NormalProcessor.GetSmoothNormals(TestGeometry.Square, TestGeometry.SquareIndices);

			// Corners 0 and 2 are shared by both triangles
			Assert.Equal(new[] { 2f * Vector3F.UnitZ, Vector3F.UnitZ, 2f * Vector3F.UnitZ, Vector3F.UnitZ }, normals);
			Assert.Equal(Vector3F.UnitZ, NormalProcessor.GetNormal(Vector3F.UnitX, Vector3F.Zero, Vector3F.UnitY));
		}

		[Fact]
		public void NormalProcessor_ManyVerticesAreProcessedInParallelWithTheSameResult()
		{
			// 150 x 150 grid (22500 vertices, over the single-threaded limit) on the surface z = u * v
			var mesh = GridHelper.GetStructuredParametricGridMesh((u, v) => new Vector3F(u, v, u * v), new Vector2F(-1f, -1f), new Vector2F(1f, 1f), 150, 150);
			Vector3F[] positions = mesh.GetClonedPositions();
			var parallel = new Vector3F[positions.Length];

			NormalProcessor.GetSmoothNormals(positions, mesh.GetClonedIndices(), parallel);

			Vector3F[] single = mesh.GetClonedNormals();
			for (int i = 0; i < positions.Length; i++)
			{
				TestGeometry.Near(single[i], parallel[i], 1e-4f);
			}
			// Grid winding is clockwise seen from +Z: at the saddle point the normal points down
			TestGeometry.Near(-Vector3F.UnitZ, single[75 * 150 + 75].GetNormalized(), 1e-3f);
		}

		[Fact]
		public void GridHelper_BuildsStructuredIndices()
		{
			Assert.Equal(new[] { 0, 3, 1, 1, 3, 4, 1, 4, 2, 2, 4, 5 }, GridHelper.GetStructuredTriangleListIndices(0, 3, 2, 1));
			// Step 2 over 4 columns leaves one column, closed by edge triangles
			Assert.Equal(new[] { 0, 8, 2, 2, 8, 10, 2, 10, 3, 3, 10, 11 }, GridHelper.GetStructuredTriangleListIndices(0, 4, 3, 2));
			Assert.Equal(new[] { 10, 11, 11, 12, 13, 14, 14, 15, 10, 13, 11, 14, 12, 15 }, GridHelper.GetStructuredWireframeQuadIndices(10, 3, 2, 1));
			Assert.Equal(new[] { 4, 5, 5, 6, 4, 6 }, GridHelper.GetWireframeIndices(new[] { 4, 5, 6 }));
		}

		[Fact]
		public void InfinityProcessor_ReplacesInfinitiesInTheRangeOnly()
		{
			float[] values = { 1f, float.PositiveInfinity, float.NegativeInfinity, float.NaN, float.PositiveInfinity };
			InfinityProcessor.ReplaceInfinity(values, 1, 3, -10f, 10f);
			Assert.Equal(new[] { 1f, 10f, -10f, float.NaN, float.PositiveInfinity }, values);

			Vector3F[] vectors = { new Vector3F(float.PositiveInfinity, float.NegativeInfinity, 3f) };
			InfinityProcessor.ReplaceInfinity(vectors, 0, 1, new Vector3F(-1f, -2f, -3f), new Vector3F(1f, 2f, 3f));
			Assert.Equal(new Vector3F(1f, -2f, 3f), vectors[0]);

			vectors[0] = new Vector3F(float.PositiveInfinity, float.NegativeInfinity, float.PositiveInfinity);
			InfinityProcessor.ReplaceInfinity(vectors, 0, 1, -5f, 5f, 2);
			Assert.Equal(new Vector3F(float.PositiveInfinity, float.NegativeInfinity, 5f), vectors[0]);

			// Large ranges are processed in parallel blocks, still offset by the start index
			float[] many = new float[40000];
			for (int i = 0; i < many.Length; i++) many[i] = float.NegativeInfinity;
			InfinityProcessor.ReplaceInfinity(many, 7, many.Length - 14, 0f, 0f);
			Assert.Equal(14, Array.FindAll(many, float.IsNegativeInfinity).Length);
			Assert.True(float.IsNegativeInfinity(many[6]) && many[7] == 0f && many[many.Length - 8] == 0f && float.IsNegativeInfinity(many[many.Length - 7]));
		}

		[Fact]
		public void IntersectionHelper_IntersectsEdgesAndProjectsPoints()
		{
			Vector3F a = Vector3F.Zero, b = new Vector3F(2f, 2f, 0f);
			TestGeometry.Near(new Vector3F(0.5f, 0.5f, 0f), IntersectionHelper.IntersectPlaneAndEdge(a, b, new Vector3F(0.5f, 0f, 0f), Vector3F.UnitX).Value);
			// Plane past the edge's end, and plane parallel to the edge
			Assert.Null(IntersectionHelper.IntersectPlaneAndEdge(a, b, new Vector3F(3f, 0f, 0f), Vector3F.UnitX));
			TestGeometry.Near(new Vector3F(3f, 3f, 0f), IntersectionHelper.IntersectPlaneAndLine(a, b, new Vector3F(3f, 0f, 0f), Vector3F.UnitX).Value);
			Assert.Null(IntersectionHelper.IntersectPlaneAndEdge(a, b, Vector3F.Zero, Vector3F.UnitZ));
			Assert.Equal(new Vector3F(1f, 1f, 0f), IntersectionHelper.ProjectPointOnLine(new Vector3F(0f, 2f, 5f), a, b));
			Assert.True(IntersectionHelper.CheckVertexSide(new Vector3F(0.5f, 9f, 9f), new Vector3F(0.5f, 0f, 0f), Vector3F.UnitX));
			Assert.False(IntersectionHelper.CheckVertexSide(new Vector3F(0.6f, 0f, 0f), new Vector3F(0.5f, 0f, 0f), Vector3F.UnitX));
		}

		[Theory]
		[InlineData(0, 0, 5, 1f, 3f, 1f, -1f, 0f, 3f, 5f, 3f)]
		[InlineData(0, 0, 5, 1.5f, 2.5f, 1f, -1f, 0f, 3f, 5f, 3f)]  // the neighbours just outside the range are included
		[InlineData(0, 0, 5, 2f, 2f, 2f, -1f, 3f, 2f, -1f, 3f)]     // a single point
		[InlineData(0, 1, 3, 2f, 5f, 2f, -1f, 1f, 3f, 2f, 3f)]      // a sub-range of the array
		[InlineData(2, 0, 4, 1f, 1f, 1f, 0f, 1f, 1f, 0f, 1f)]       // points ordered downwards along Z
		public void BoundsComputer_BoundsThePointsBetweenTwoAxisValues(int axis, int index, int count, float from, float to, float minX, float minY, float minZ, float maxX, float maxY, float maxZ)
		{
			Vector3F[] positions = axis == 0
				? new[] { new Vector3F(0f, 0f, 0f), new Vector3F(1f, 5f, 0f), new Vector3F(2f, -1f, 3f), new Vector3F(3f, 2f, 1f), new Vector3F(4f, 0f, 0f) }
				: new[] { new Vector3F(0f, 0f, 3f), new Vector3F(0f, 5f, 2f), new Vector3F(1f, 0f, 1f), new Vector3F(0f, 0f, 0f) };

			Bounds bounds = BoundsComputer.GetBoundsOfAxisOrderedPoints(positions, index, count, axis, from, to);

			Assert.Equal(new Vector3F(minX, minY, minZ), bounds.Min);
			Assert.Equal(new Vector3F(maxX, maxY, maxZ), bounds.Max);
		}

		[Fact]
		public void BoundsComputer_TakesTheOrderFromTheRangeEnds()
		{
			Bounds single = BoundsComputer.GetBoundsOfAxisOrderedPoints(new[] { new Vector3F(2f, 1f, 0f) }, 0, 1, 0, 0f, 5f);
			Assert.Equal(new Vector3F(2f, 1f, 0f), single.Min);

			// Ascending along X, the first two points tied
			Vector3F[] tied = { new Vector3F(0f, 0f, 0f), new Vector3F(0f, 9f, 0f), new Vector3F(1f, 0f, 0f), new Vector3F(2f, 1f, 0f), new Vector3F(3f, 2f, 0f) };
			Bounds bounds = BoundsComputer.GetBoundsOfAxisOrderedPoints(tied, 0, 5, 0, 2f, 3f);
			Assert.Equal(new Vector3F(2f, 1f, 0f), bounds.Min);
			Assert.Equal(new Vector3F(3f, 2f, 0f), bounds.Max);
		}

		[Fact]
		public void Bounds_MergeTransformAndMeasure()
		{
			Bounds bounds = Bounds.GetDefault();
			Assert.True(bounds.IsFastInvalidAlongOneAxis());
			foreach (var point in new[] { new Vector3F(1f, -2f, 3f), new Vector3F(-1f, 4f, 5f) })
			{
				var pointBounds = new Bounds(point);
				bounds.Merge(ref pointBounds);
			}
			Assert.Equal(new Vector3F(0f, 1f, 4f), bounds.GetCenter());
			Assert.Equal(new Vector3F(2f, 6f, 2f), bounds.GetSize());

			// Mirroring X swaps the corners; the result is still ordered min/max
			Matrix4F transform = Matrix4F.Scaling(-1f, 1f, 1f) * Matrix4F.Translation(10f, 0f, 0f);
			Bounds.TransformBounds(ref bounds, ref transform);
			Assert.Equal(new Vector3F(9f, -2f, 3f), bounds.Min);
			Assert.Equal(new Vector3F(11f, 4f, 5f), bounds.Max);

			// Turned 45 degrees about Z, a 0..1 box reaches out with the corners other than Min and Max
			var box = new Bounds(Vector3F.Zero);
			var corner = new Bounds(new Vector3F(1f));
			box.Merge(ref corner);
			Matrix4F rotation = Matrix4F.RotationAxis(Vector3F.UnitZ, Math.PI / 4);
			Bounds.TransformBounds(ref box, ref rotation);
			TestGeometry.Near(new Vector3F(-0.70711f, 0f, 0f), box.Min);
			TestGeometry.Near(new Vector3F(0.70711f, 1.41421f, 1f), box.Max);
		}

		[Fact]
		public void BoundsSet_GivesBoundsPerAxisScale()
		{
			BoundsSet set = BoundsSet.GetInvalidBounds();
			set.MergePoint(new Vector3F(-2f, 0f, 100f));
			set.MergePoint(new Vector3F(3f, 4f, 10f));
			var other = BoundsSet.GetInvalidBounds();
			other.MergePoint(new Vector3F(-5f, 16f, 1000f));
			set.Merge(ref other);

			set.GetBounds(new Scales { X = DataScale.Linear, Y = DataScale.Sqrt, Z = DataScale.Log }, out Bounds bounds);

			Assert.Equal(new Vector3F(-5f, 0f, 1f), bounds.Min);
			Assert.Equal(new Vector3F(3f, 4f, 3f), bounds.Max);
			Assert.Equal(new Vector3F(3f, 4f, 10f), set.PositiveMin);
			Assert.Equal(new Vector3F(3f, 0f, 10f), set.NonNegativeMin);
			var oneAxis = OneAxisBounds.GetInvalidBounds();
			set.MergeTo(ref oneAxis, 0);
			Assert.Equal((-5f, 3f, 3f, 3f), (oneAxis.Min, oneAxis.Max, oneAxis.PositiveMin, oneAxis.NonNegativeMin));

			// An axis without values valid for its scale gives zero
			set = BoundsSet.GetInvalidBounds();
			set.MergePoint(new Vector3F(-2f, -3f, -4f));
			set.GetBounds(new Scales { X = DataScale.Log, Y = DataScale.Sqrt, Z = DataScale.Linear }, out bounds);

			Assert.Equal(new Vector3F(0f, 0f, -4f), bounds.Min);
			Assert.Equal(new Vector3F(0f, 0f, -4f), bounds.Max);
		}
	}
}

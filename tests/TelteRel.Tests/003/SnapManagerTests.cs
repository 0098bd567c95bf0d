using System;
using System.Collections.Generic;
using System.Linq;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.Processing.Snapping;
using TelteRel.Interface.Processing.Snapping.Contexts;
using TelteRel.Interface.Processing.Snapping.Targets;
using Xunit;

namespace TelteRel.Tests
{
	public class SnapManagerTests
	{
		[Fact]
		public void GetData_SnapsToTheNearestPointWithinTheSnapDistance()
		{
			var target = new PointCollectionSnapTarget(new[] { Vector3F.Zero, Vector3F.UnitX, new Vector3F(5f, 5f, 0f) });
			var context = new DefaultSnapContext();
			var manager = new SnapManager(target, context);

			SnapData? data = manager.GetData(new Vector3F(0.8f, 0.1f, 0f));
			Assert.Equal(Vector3F.UnitX, data.Value.Point);
			Assert.Same(target, data.Value.Owner);
			Assert.Equal(1, data.Value.Context);

			// Hybrid mode snaps only within SnapDistance
			context.SnapMode = SnapMode.Hybrid;
			context.SnapDistance = 0.1f;
			Assert.Null(manager.GetData(new Vector3F(0.8f, 0.1f, 0f)));
			context.SnapDistance = 0.5f;
			Assert.Equal(Vector3F.UnitX, manager.GetData(new Vector3F(0.8f, 0.1f, 0f)).Value.Point);

			// Of two points at the same measured distance the nearer one is kept
			var measuredOnX = new DefaultSnapContext { DistanceMeasurer = new XPointDistanceMeasurer() };
			var points = new PointCollectionSnapTarget(new[] { Vector3F.UnitX, new Vector3F(1f, 5f, 0f) });
			Assert.Equal(Vector3F.UnitX, new SnapManager(points, measuredOnX).GetData(Vector3F.Zero).Value.Point);
		}

		[Fact]
		public void UpdateSnap_WhenActive_PublishesTheCurrentSnapData()
		{
			var manager = new SnapManager(new PointCollectionSnapTarget(new[] { Vector3F.UnitX, Vector3F.UnitY }), new DefaultSnapContext());
			var changed = new List<string>();
			manager.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

			manager.Active = true;
			manager.UpdateSnap(new Vector3F(0.1f, 0.9f, 0f));

			Assert.Equal(Vector3F.UnitY, manager.CurrentSnapData.Value.Point);
			Assert.Contains(nameof(SnapManager.CurrentSnapData), changed);
		}

		[Theory]
		[InlineData(1f, 0.3f, 1f, 0f, 0, 1)]     // on the first segment
		[InlineData(1.8f, 0.2f, 2f, 0f, 1, 1)]   // near the shared vertex: snapped to it
		[InlineData(3f, -1f, 2f, 0f, 1, 1)]      // past the end of both segments: clamped to the vertex
		[InlineData(2.4f, 1.5f, 2f, 1.5f, 1, 2)] // on the second segment
		public void LineSnapTarget_SnapsToSegmentsAndVertices(float x, float y, float expectedX, float expectedY, int low, int high)
		{
			var line = new LineSnapTarget(new[] { Vector3F.Zero, new Vector3F(2f, 0f, 0f), new Vector3F(2f, 2f, 0f) }) { VertexSnapDistance = 0.3f };

			SnapData? data = new SnapManager(line, new DefaultSnapContext()).GetData(new Vector3F(x, y, 0f));

			TestGeometry.Near(new Vector3F(expectedX, expectedY, 0f), data.Value.Point);
			var segment = (LineSnapTarget.InternalSnapData)data.Value.Context;
			Assert.Equal((low, high, low == high), (segment.LowIndex, segment.HighIndex, segment.IsVertex));
		}

		[Fact]
		public void TransformSnapContext_MeasuresOnScreenAfterTheTransform()
		{
			// Depth (Z) is dropped on screen: the far point (0, 0, 5) lies under the cursor at the origin
			var target = new PointCollectionSnapTarget(new[] { new Vector3F(0f, 0f, 5f), new Vector3F(1f, 0f, 0f) });
			var context = new TransformSnapContext { Transform = Matrix4F.Scaling(2f), SnapMode = SnapMode.Hybrid, SnapRadius = 1f };
			var manager = new SnapManager(target, context);

			Assert.Equal(new Vector3F(0f, 0f, 5f), manager.GetData(Vector3F.Zero).Value.Point);
			// At x = 1.6 the screen distances are 3.2 and 1.2, both beyond the radius
			Assert.Null(manager.GetData(new Vector3F(1.6f, 0f, 0f)));
			context.SnapMode = SnapMode.SnapOnly;
			Assert.Equal(new Vector3F(1f, 0f, 0f), manager.GetData(new Vector3F(1.6f, 0f, 0f)).Value.Point);
		}

		[Fact]
		public void RenderDataAndCollectionTargets_SnapToVisibleObjectsAndAllParts()
		{
			var near = new RenderData { Transform = Matrix4F.Translation(4f, 0f, 0f) };
			var far = new RenderData { Transform = Matrix4F.Translation(1f, 2f, 3f) };
			var renderTarget = new RenderDataCollectionSnapTarget(new[] { far, near });
			var manager = new SnapManager(renderTarget, new DefaultSnapContext());

			Assert.Same(near, manager.GetData(new Vector3F(3.9f, 0f, 0f)).Value.Owner);
			near.IsVisible = false;
			Assert.Equal(new Vector3F(1f, 2f, 3f), manager.GetData(new Vector3F(3.9f, 0f, 0f)).Value.Point);

			var points = new PointCollectionSnapTarget(new[] { new Vector3F(3f, 0f, 0f) });
			manager.SnapTarget = new CollectionSnapTarget(new ISnapTarget[] { renderTarget, points });
			Assert.Same(points, manager.GetData(new Vector3F(3.9f, 0f, 0f)).Value.Owner);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ManyPoints_AreSnappedInParallelWithTheContextsMeasurer(bool transformContext)
		{
			// Enough points for the parallel path; measured along X only, (0, 50, 0) is the nearest to the origin
			var points = new List<Vector3F> { new Vector3F(0f, 50f, 0f) };
			points.AddRange(Enumerable.Range(0, 250 * Environment.ProcessorCount).Select(i => new Vector3F(0.5f + i, 0f, 0f)));
			ISnapContext context = transformContext
				? (ISnapContext)new TransformSnapContext { DistanceMeasurer = new XPointDistanceMeasurer(), SnapDefaultDistance = 100f }
				: new DefaultSnapContext { DistanceMeasurer = new XPointDistanceMeasurer(), SnapDefaultDistance = 100f };

			SnapData? data = new SnapManager(new PointCollectionSnapTarget(points.ToArray()), context).GetData(Vector3F.Zero);

			Assert.Equal(new Vector3F(0f, 50f, 0f), data.Value.Point);
		}
	}
}

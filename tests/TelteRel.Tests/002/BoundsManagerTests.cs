using System.Collections.Generic;
using BoundsManagerHost;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using Xunit;

namespace TelteRel.Tests
{
	public class BoundsManagerTests
	{
		[Fact]
		public void ChildBoundsMergeUpTheTree()
		{
			var manager = new BoundsManager(null);
			IBoundsRegistration root = manager.rootNode;
			var group = new Group { Transform = Matrix4F.Translation(10, 0, 0) };
			IBoundsRegistration groupNode = root.RegisterCollectionData(group);
			var inGroup = new BoundsOwner(new Vector3F(0, 0, 0), new Vector3F(1, 1, 1));
			var dataNode = groupNode.RegisterData(new RenderData(), inGroup);
			root.RegisterData(new RenderData(), new BoundsOwner(new Vector3F(-1, -2, -3), new Vector3F(0, 0, 0)));

			var bounds = Bounds.GetDefault();
			manager.rootNode.MergeScaledBounds(ref bounds, true);
			CameraViewTests.AssertNear(new Vector3F(-1, -2, -3), bounds.Min);
			CameraViewTests.AssertNear(new Vector3F(11, 1, 1), bounds.Max);

			inGroup.Bounds.Max = new Vector3F(5, 5, 5);
			dataNode.DataChanged();
			bounds = Bounds.GetDefault();
			manager.rootNode.MergeScaledBounds(ref bounds, false);
			CameraViewTests.AssertNear(new Vector3F(15, 5, 5), bounds.Max);

			dataNode.RemoveFromParent();
			bounds = Bounds.GetDefault();
			manager.rootNode.MergeScaledBounds(ref bounds, false);
			CameraViewTests.AssertNear(Vector3F.Zero, bounds.Max);
		}

		private class Group : BaseCompositeRenderData
		{
			protected override IEnumerable<RenderData> GetData() => new RenderData[0];
		}

		private class BoundsOwner : IScaledBoundsOwner
		{
			public Bounds Bounds;

			public BoundsOwner(Vector3F min, Vector3F max)
			{
				Bounds = new Bounds { Min = min, Max = max };
			}

			public bool TryGetTransformedBounds(in Scales scales, ref Bounds bounds)
			{
				bounds = Bounds;
				return true;
			}
		}
	}
}

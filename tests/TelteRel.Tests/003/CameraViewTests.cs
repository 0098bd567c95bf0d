using System;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using Xunit;

namespace TelteRel.Tests
{
	public class CameraViewTests
	{
		[Fact]
		public void CamerasFitTheSceneBounds()
		{
			var scene = new SceneStub(new Vector3F(0, 0, 0), new Vector3F(4, 2, 2));
			var view = new ContextView(new PresentationTracker(() => { }), scene);
			view.RequestForSetDefaultView();

			// 3D, default projection XZ: looks along +Y at the centre, Z up, X right
			var info = view.Camera3D.GetViewInfo();
			AssertNear(new Vector3F(2, 1, 1), info.LookAt);
			AssertNear(new Vector3F(0, 0, 1), info.LookUp);
			AssertNear(new Vector3F(1, 0, 0), info.GetLookRight());
			var bounds = scene.Bounds;
			var normal = Matrix4F.Identity;
			view.Camera3D.GetTransform(1f, ref bounds, out var transform, ref normal, out var near, out var far);
			Assert.True(near > 0 && far > near);
			AssertNear(new Vector3F(0, 0, 0), new Vector3F(2, 1, 1) * transform, true);
			// the front face's width fills the screen but for the default 7 % padding
			Assert.Equal(1 / 1.07f, (new Vector3F(4, 0, 1) * transform).X, 4);

			var rotated = info.RotateAroundLookAt(Vector3F.UnitZ, Math.PI / 2);
			AssertNear(info.LookAt, rotated.LookAt);
			Assert.Equal(info.LookTo.GetLength(), rotated.LookTo.GetLength(), 3);
			Assert.Equal(0f, Vector3F.Dot(info.LookTo, rotated.LookTo), 2);

			// a saved view state brings the camera back after a pan
			var state = new ViewState(view);
			view.Camera3D.Pan(new Vector3F(1, 0, 0));
			AssertNear(new Vector3F(3, 1, 1), view.Camera3D.GetViewInfo().LookAt);
			state.ApplyTo(view);
			AssertNear(new Vector3F(2, 1, 1), view.Camera3D.GetViewInfo().LookAt);

			// 2D: the viewport is the bounds, the orthographic transform maps it onto [-1, 1]
			view.Mode2D = true;
			var viewport = view.Camera2D.GetViewport();
			AssertNear(new Vector3F(0, 0, 0), viewport.LeftBottom);
			AssertNear(new Vector3F(4, 2, 2), viewport.RightTop);
			view.Camera2D.GetTransform(2f, ref bounds, out transform, ref normal, out near, out far);
			AssertNear(new Vector3F(1, 1, 0), new Vector3F(4, 1, 2) * transform, true);
			AssertNear(new Vector3F(-1, -1, 0), new Vector3F(0, 1, 0) * transform, true);
			AssertNear(new Vector3F(2, 1, 1), view.Camera2D.GetViewInfo().LookAt);
			state = new ViewState(view);
			view.Camera2D.SetViewport(viewport.Move2D(new Vector2F(1, 1)));
			state.ApplyTo(view);
			AssertNear(new Vector3F(4, 2, 2), view.Camera2D.GetViewport().RightTop);
		}

		[Fact]
		public void NewViewFitsTheSceneAndSynchronizedViewFollowsItsMaster()
		{
			var scene = new SceneStub(new Vector3F(0, 0, 0), new Vector3F(4, 2, 2));
			var master = new ContextView(new PresentationTracker(() => { }), scene);
			AssertNear(new Vector3F(2, 1, 1), master.Camera3D.GetViewInfo().LookAt);

			var view = new ContextView(new PresentationTracker(() => { }), scene);
			view.AddSynchronizationView(master);
			view.Camera3D.GetViewInfo();
			int changing = 0;
			view.Changing += v => changing++;
			master.Camera3D.Pan(new Vector3F(1, 0, 0));
			Assert.Equal(1, changing);
			AssertNear(new Vector3F(3, 1, 1), view.Camera3D.GetViewInfo().LookAt);
		}

		internal static void AssertNear(Vector3F expected, Vector3F actual, bool onlyXY = false)
		{
			Assert.Equal(expected.X, actual.X, 4);
			Assert.Equal(expected.Y, actual.Y, 4);
			if (!onlyXY)
			{
				Assert.Equal(expected.Z, actual.Z, 4);
			}
		}
	}

	internal class SceneStub : IViewMarginsInitializer, IBoundsOwner, IDataScalingOwner, IDataSourceOwner, IScreenRatioInfo
	{
		private Scales _scales;
		public Bounds Bounds;

		public SceneStub(Vector3F min, Vector3F max)
		{
			SetBounds(min, max);
		}

		public void SetBounds(Vector3F min, Vector3F max)
		{
			Bounds.GetBoundsWithoutComparison(ref min, ref max, out Bounds);
		}

		public ViewManagerCreationArgument Create(ContextView contextView) => new ViewManagerCreationArgument(this, this, this, this);

		public void GetBoundsPrecise(in Scales scales, out Bounds scaled, BoundsSelectorDelegate boundsSelector) => scaled = Bounds;

		public ref Scales DataScales3 => ref _scales;

		public object DataSource => null;

		public float GetScreenRatioWidthDevByHeight() => 1f;
	}
}

using TelteRel.Interface.CameraView;
using TelteRel.Interface.CameraView.ViewManagement;
using TelteRel.Interface.Data;
using Xunit;

namespace TelteRel.Tests
{
	public class ViewManagementTests
	{
		[Fact]
		public void ViewFollowsTheSceneZoomPanAndReset()
		{
			var scene = new SceneStub(new Vector3F(0, 0, 0), new Vector3F(4, 2, 2));
			var view = new ContextView(new PresentationTracker(() => { }), scene);
			view.Mode2D = true;
			var controller = (IDefaultInteractionController)view.ViewManager2D;
			AssertViewport(view, 0, 0, 4, 2);

			controller.ZoomByWheel(new Vector2F(0.5f), new Vector2F(0.5f));
			AssertViewport(view, 1, 0.5f, 3, 1.5f);
			controller.MoveViewport(new Vector2F(1, 0));
			AssertViewport(view, 2, 0.5f, 4, 1.5f);
			controller.ZoomByRectangle(new Vector2F(-1, -1), new Vector2F(0, 0));
			AssertViewport(view, 2, 0.5f, 3, 1);
			controller.SetDefaultView();
			AssertViewport(view, 0, 0, 4, 2);

			// 10 % paddings, then equal units on both axes widen the view vertically
			view.DefaultView2DOptions.DefaultViewPaddings = new CameraViewPaddings(0.1f, 0.1f, 0.1f, 0.1f);
			view.DefaultView2DOptions.FixedUnitRatio = new Vector3<float?>(1, 1, 1);
			controller.SetDefaultView();
			AssertViewport(view, -0.5f, -1.5f, 4.5f, 3.5f);
			view.DefaultView2DOptions.DefaultViewPaddings = new CameraViewPaddings(0, 0, 0, 0);
			view.DefaultView2DOptions.FixedUnitRatio = default;

			// the tracker resets the view only on the changes its options ask for
			controller.SetDefaultView();
			AssertViewport(view, 0, 0, 4, 2);
			scene.SetBounds(new Vector3F(0, 0, 0), new Vector3F(8, 2, 4));
			view.DefaultView2DOptions.ResetOnCollectionChanged = false;
			view.ViewManager2D.SceneChangesTracker.OnItemAdded(null);
			AssertViewport(view, 0, 0, 4, 2);
			view.ViewManager2D.SceneChangesTracker.OnDataChanged(null);
			AssertViewport(view, 0, 0, 8, 4);

			view.Mode2D = false;
			CameraViewTests.AssertNear(new Vector3F(4, 1, 2), view.Camera3D.GetViewInfo().LookAt);
			scene.SetBounds(new Vector3F(2, 2, 2), new Vector3F(6, 4, 6));
			view.ViewManager3D.SceneChangesTracker.OnItemRemoved(null);
			CameraViewTests.AssertNear(new Vector3F(4, 3, 4), view.Camera3D.GetViewInfo().LookAt);
		}

		private static void AssertViewport(ContextView view, float left, float bottom, float right, float top)
		{
			var (leftBottom, rightTop) = view.Camera2D.GetViewport().GetBounds2D();
			Assert.Equal(left, leftBottom.X, 4);
			Assert.Equal(bottom, leftBottom.Y, 4);
			Assert.Equal(right, rightTop.X, 4);
			Assert.Equal(top, rightTop.Y, 4);
		}
	}
}

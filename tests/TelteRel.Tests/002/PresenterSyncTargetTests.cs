using System.Collections.Generic;
using TelteRel.Core.DataManagement;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using Xunit;

namespace TelteRel.Tests
{
	public class PresenterSyncTargetTests
	{
		[Fact]
		public void ScaleChangeReachesTheViewManagers()
		{
			var axesSettings = new AxesSettings();
			var views = new List<ContextView>();
			new PresenterSyncTarget(views, axesSettings);
			var view = new ContextView(new PresentationTracker(() => { }), new SceneStub(new Vector3F(1, 0, 0), new Vector3F(100, 1, 1)));
			views.Add(view);
			view.Mode2D = true;
			Assert.Equal(100f, view.Camera2D.GetViewport().GetBounds2D().Item2.X, 4);

			axesSettings.Scales = new Scales { X = DataScale.Log };

			var (leftBottom, rightTop) = view.Camera2D.GetViewport().GetBounds2D();
			Assert.Equal(0f, leftBottom.X, 4);
			Assert.Equal(2f, rightTop.X, 4);
			Assert.Equal(1f, rightTop.Y, 4);
		}
	}
}

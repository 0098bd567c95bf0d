using System;
using Contexts.AxisZoom;
using Contexts.Pan2D;
using InteractionBindings;
using InteractionListeners;
using Motion3D.Rotate;
using TelteRel.Core;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Interaction;
using TelteRel.Core.Interaction.Contexts;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using Xunit;

namespace TelteRel.Tests
{
	public class InteractionContextTests
	{
		[Fact]
		public void PanMovesTheViewportAndUndoRestoresIt()
		{
			var view = Create2DView(out _);
			var tracker = new CameraTracker(view);
			var context = new PanContext2D(view);
			context.StarProcessing(Arg(0, 0));
			context.Move(new ChartEventArgStub(Arg(0.5f, 0)));
			AssertViewport(view, -1, 0, 3, 2);

			Assert.True(tracker.TryUndo());
			AssertViewport(view, 0, 0, 4, 2);
			Assert.True(tracker.TryRedo());
			AssertViewport(view, -1, 0, 3, 2);
		}

		[Fact]
		public void ZoomToRectangleShowsTheRectangleAndUndoRestoresIt()
		{
			var view = Create2DView(out var scene);
			var tracker = new CameraTracker(view);
			var context = new ZoomRect2DContext(new InteractionContextCreationArgument(view, new SelectionRectangle(() => { }), scene, scene));
			context.StarProcessing(Arg(-1, -1, 0, 100));
			context.Move(new ChartEventArgStub(Arg(0, 0, 50, 50)));
			context.StopWork(new ChartEventArgStub(Arg(0, 0, 50, 50)));
			AssertViewport(view, 0, 0, 2, 1);

			Assert.True(tracker.TryUndo());
			AssertViewport(view, 0, 0, 4, 2);
			Assert.True(tracker.TryRedo());
			AssertViewport(view, 0, 0, 2, 1);
		}

		[Fact]
		public void AxisZoomScalesOnlyThatAxisAndUndoRestoresIt()
		{
			var view = Create2DView(out _);
			var tracker = new CameraTracker(view);
			var context = new AxisZoomContext(view);
			// left of the plot area: the vertical axis
			context.StarProcessing(Arg(-1.5f, 0));
			context.Move(new ChartEventArgStub(Arg(-1.5f, 0.5f)));
			AssertViewport(view, 0, 0.5f, 4, 1.5f);

			Assert.True(tracker.TryUndo());
			AssertViewport(view, 0, 0, 4, 2);
			Assert.True(tracker.TryRedo());
			AssertViewport(view, 0, 0.5f, 4, 1.5f);
		}

		[Fact]
		public void RotationTurnsTheCameraAroundLookAtAndUndoRestoresIt()
		{
			var scene = new SceneStub(new Vector3F(0, 0, 0), new Vector3F(4, 2, 2));
			var view = new ContextView(new PresentationTracker(() => { }), scene);
			view.RequestForSetDefaultView();
			var before = view.Camera3D.GetViewInfo();
			var tracker = new CameraTracker(view);
			var motion = new Rotate3DMotion(view.Camera3D);
			motion.StarProcessing(Arg(0, 0));
			motion.Move(new ChartEventArgStub(Arg(0.5f, 0)));

			var after = view.Camera3D.GetViewInfo();
			CameraViewTests.AssertNear(before.LookAt, after.LookAt);
			Assert.Equal(before.LookTo.GetLength(), after.LookTo.GetLength(), 3);
			var cos = Vector3F.Dot(before.LookTo, after.LookTo) / (before.LookTo.GetLength() * after.LookTo.GetLength());
			Assert.Equal(30.0, Math.Acos(cos) * 180 / Math.PI, 1);

			Assert.True(tracker.TryUndo());
			CameraViewTests.AssertNear(before.Position, view.Camera3D.GetViewInfo().Position);
			Assert.True(tracker.TryRedo());
			CameraViewTests.AssertNear(after.Position, view.Camera3D.GetViewInfo().Position);
		}

		[Fact]
		public void RegisteredBindingsPanIn2DRotateIn3DAndZoomOnWheel()
		{
			var controller = CreateActionController(out var view);
			var wheel = Arg(0, 0);
			wheel.WheelDelta = 120;

			Drag(controller, 0.5f);
			AssertViewport(view, -1, 0, 3, 2);
			controller.MouseWheel(ref wheel);
			AssertViewport(view, -0.6f, 0.2f, 2.6f, 1.8f);

			view.Mode2D = false;
			var before = view.Camera3D.GetViewInfo();
			Drag(controller, 0.5f);
			var after = view.Camera3D.GetViewInfo();
			var cos = Vector3F.Dot(before.LookTo, after.LookTo) / (before.LookTo.GetLength() * after.LookTo.GetLength());
			Assert.Equal(30.0, Math.Acos(cos) * 180 / Math.PI, 1);
			controller.MouseWheel(ref wheel);
			Assert.Equal(0.8f * after.LookTo.GetLength(), view.Camera3D.GetViewInfo().LookTo.GetLength(), 3);
		}

		[Fact]
		public void ListenerThatCapturesOnMouseDownKeepsTheChartFromPanning()
		{
			var controller = CreateActionController(out var view);
			var capturingListener = new CapturingListener();
			controller.RegisterHandler(0, capturingListener);

			Drag(controller, 0.5f);
			AssertViewport(view, 0, 0, 4, 2);
			Assert.Equal(3, capturingListener.EventCount);
		}

		private static ActionController CreateActionController(out ContextView view)
		{
			view = Create2DView(out var scene);
			var resolver = new InteractionResolver();
			DrawingContextFactory.RegisterInteractions(resolver, view);
			var listener = new ChartEventListener(new InteractionContextCreationArgument(view, new SelectionRectangle(() => { }), scene, scene), resolver);
			return new ActionController(listener, null, location => location, view, null, null, resolver) { IsRenderDataInteractionEnabled = false };
		}

		private static void Drag(ActionController controller, float toX)
		{
			var down = Arg(0, 0, mouseMask: MouseMask.Left);
			var move = Arg(toX, 0, mouseMask: MouseMask.Left);
			var up = Arg(toX, 0);
			controller.MouseDown(ref down);
			controller.MouseMove(ref move);
			controller.MouseUp(ref up);
		}

		private static ContextView Create2DView(out SceneStub scene)
		{
			scene = new SceneStub(new Vector3F(0, 0, 0), new Vector3F(4, 2, 2));
			var view = new ContextView(new PresentationTracker(() => { }), scene);
			view.Mode2D = true;
			view.RequestForSetDefaultView();
			AssertViewport(view, 0, 0, 4, 2);
			return view;
		}

		private static InteractorEventArg Arg(float x, float y, int pixelX = 0, int pixelY = 0, MouseMask mouseMask = default)
		{
			return new InteractorEventArg(new Vector2F(x, y), new Vector2Int(pixelX, pixelY), mouseMask, default, true);
		}

		private static void AssertViewport(ContextView view, float left, float bottom, float right, float top)
		{
			var (leftBottom, rightTop) = view.Camera2D.GetViewport().GetBounds2D();
			Assert.Equal(left, leftBottom.X, 4);
			Assert.Equal(bottom, leftBottom.Y, 4);
			Assert.Equal(right, rightTop.X, 4);
			Assert.Equal(top, rightTop.Y, 4);
		}

		private class CapturingListener : IEventListener
		{
			public int EventCount { get; private set; }

			public void MouseDown(IChartEventArg arg)
			{
				EventCount++;
				arg.Capture();
			}

			public void MouseUp(IChartEventArg arg)
			{
				EventCount++;
				arg.Release();
			}

			public void MouseMove(IChartEventArg arg) => EventCount++;

			public void MouseEnter(IChartEventArg arg) { }

			public void MouseLeave(IChartEventArg arg) { }

			public void MouseDoubleClick(IChartEventArg arg) { }

			public void MouseWheel(IChartEventArg arg) { }

			public void KeyDown(IChartEventArg arg) { }

			public void KeyUp(IChartEventArg arg) { }
		}

		private class ChartEventArgStub : IChartEventArg
		{
			private InteractorEventArg arg;

			public ChartEventArgStub(InteractorEventArg arg)
			{
				this.arg = arg;
			}

			public ref InteractorEventArg InteractorEventArg => ref arg;

			public bool IsCaptured { get; private set; }

			public void Capture() => IsCaptured = true;

			public void Release() => IsCaptured = false;

			public ScaledViewInfo GetViewInfo() => throw new NotSupportedException();

			public Vector3F? CrossWithPlane(Vector2F onScreenLocation, (Vector3F point, Vector3F normal) customPlane, out bool isParallel) => throw new NotSupportedException();

			public Vector3F? CrossWithLookAtPlane(Vector2F onScreenLocation, Vector3F planePoint, out bool isParallel) => throw new NotSupportedException();

			public Vector3F CrossWithLookAtPlane(Vector2F onScreenLocation) => throw new NotSupportedException();

			public Vector3F CrossWithLookAtPlane() => throw new NotSupportedException();

			public Vector3F Scale(Vector3F point) => throw new NotSupportedException();

			public Vector3F Unscale(Vector3F point) => throw new NotSupportedException();
		}
	}
}

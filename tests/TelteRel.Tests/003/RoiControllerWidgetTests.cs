using System;
using System.Collections.Generic;
using System.Linq;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.PresentationData.Collections;
using TelteRel.Interface.PresentationData.Widget;
using Xunit;

namespace TelteRel.Tests
{
	public class RoiControllerWidgetTests
	{
		// orthographic camera on +Z looking at the origin: screen (x, y) is world (x, y)
		private class ChartEventArg : IChartEventArg
		{
			private InteractorEventArg interactorEventArg;

			public ref InteractorEventArg InteractorEventArg => ref interactorEventArg;

			public bool IsCaptured { get; private set; }

			public void Set(float x, float y, MouseMask mouseMask)
			{
				interactorEventArg = new InteractorEventArg(new Vector2F(x, y), new Vector2Int(0, 0), mouseMask, KeyboardMask.None, true);
			}

			public ScaledViewInfo GetViewInfo() => new ScaledViewInfo(Vector3F.Zero, new Vector3F(0, 0, 10), Vector3F.UnitY);

			public Vector3F? CrossWithPlane(Vector2F onScreenLocation, (Vector3F point, Vector3F normal) customPlane, out bool isParallel)
			{
				isParallel = customPlane.normal.Z == 0;
				if (isParallel)
				{
					return null;
				}
				var onRay = new Vector3F(onScreenLocation.X, onScreenLocation.Y, 0);
				var z = Vector3F.Dot(customPlane.point - onRay, customPlane.normal) / customPlane.normal.Z;
				return new Vector3F(onScreenLocation.X, onScreenLocation.Y, z);
			}

			public Vector3F? CrossWithLookAtPlane(Vector2F onScreenLocation, Vector3F planePoint, out bool isParallel)
			{
				isParallel = false;
				return new Vector3F(onScreenLocation.X, onScreenLocation.Y, planePoint.Z);
			}

			public Vector3F CrossWithLookAtPlane(Vector2F onScreenLocation) => new Vector3F(onScreenLocation.X, onScreenLocation.Y, 0);

			public Vector3F CrossWithLookAtPlane() => CrossWithLookAtPlane(interactorEventArg.RelativeLocation);

			public Vector3F Scale(Vector3F point) => point;

			public Vector3F Unscale(Vector3F point) => point;

			public void Capture() => IsCaptured = true;

			public void Release() => IsCaptured = false;
		}

		// walks the render data tree the way the core does
		private class Tree : CompositeRenderData
		{
			public static IEnumerable<RenderData> All(RenderData data)
			{
				yield return data;
				var children = data is BaseCompositeRenderData composite ? GetAccess()(composite)
					: data is Marker marker ? new[] { marker.RenderData } : Enumerable.Empty<RenderData>();
				foreach (var child in children.SelectMany(All))
				{
					yield return child;
				}
			}
		}

		private static void Drag(RenderData picked, int index, float x0, float y0, float x1, float y1)
		{
			var arg = new ChartEventArg();
			var pickData = new PickData(picked, index);
			arg.Set(x0, y0, MouseMask.Left);
			picked.Interactor.MouseDown(pickData, arg);
			arg.Set(x1, y1, MouseMask.Left);
			picked.Interactor.MouseMove(pickData, arg);
			Assert.True(arg.IsCaptured);
			arg.Set(x1, y1, MouseMask.None);
			picked.Interactor.MouseUp(pickData, arg);
			Assert.False(arg.IsCaptured);
		}

		[Fact]
		public void MoveArrowMovesRegionAlongItsAxis()
		{
			var widget = new RoiControllerWidget();
			var finished = 0;
			widget.ChangesFinished += w => finished++;
			var arrows = Tree.All(widget).OfType<MultiColorPrimitiveCollection>().Single(c => c.Interactor?.GetType().Name == "RoiControllerMoveArrowInteractor");

			Drag(arrows, 0, 0f, 0f, 0.5f, 0.3f);

			Assert.Equal(0.5f, widget.CenterX, 4);
			Assert.Equal(0f, widget.CenterY, 4);
			Assert.Equal(new Vector3F(0.5f, 0f, 0f), widget.Transform.GetTranslation());
			Assert.Equal(1, finished);
		}

		[Theory]
		[InlineData(RoiType.Cube, 1.1f, 1f)]
		[InlineData(RoiType.Sphere, 1.1f, 1.1f)]
		public void ScaleSphereScalesRegion(RoiType roiType, float expectedX, float expectedY)
		{
			var widget = new RoiControllerWidget { KeepXYZScalingForSphere = true, RoiType = roiType };
			var spheres = Tree.All(widget).OfType<MultiColorPrimitiveCollection>().Single(c => c.Interactor is InteractiveCompositeScaleByPanInteractor);

			Drag(spheres, 0, 1f, 0f, 1.1f, 0f);

			Assert.Equal(expectedX, widget.ScaleX, 4);
			Assert.Equal(expectedY, widget.ScaleY, 4);
			Assert.Equal(expectedY, widget.ScaleZ, 4);
			Assert.Equal(Vector3F.Zero, widget.Transform.GetTranslation());
		}

		[Fact]
		public void RotationLineRotatesRegionInItsPlane()
		{
			var widget = new RoiControllerWidget();
			var zLine = Tree.All(widget).OfType<Line>().Single(l => l.Interactor is InPlaneRotationInteractor && l.Transform == Matrix4F.RotationBetweanAxes(0, 2));

			Drag(zLine, 0, 1f, 0f, 1f, 0.1f);

			var rotated = Vector3F.UnitX * widget.Transform;
			Assert.Equal((float)Math.Cos(0.1), rotated.X, 4);
			Assert.Equal((float)Math.Sin(0.1), rotated.Y, 4);
			Assert.Equal(0f, rotated.Z, 4);
			Assert.Equal(0.1 * 180 / Math.PI, widget.ThetaZ, 3);
			Assert.Equal(0.0, widget.ThetaX, 3);
		}

		private class Section : VisualPlaneNormalSection
		{
			public int Changes;

			protected override void OnSectionChanged()
			{
				Changes++;
				var u = Vector3F.Cross(Normal, Math.Abs(Normal.X) < 0.9f ? Vector3F.UnitX : Vector3F.UnitY).GetNormalized();
				var v = Vector3F.Cross(Normal, u);
				var positions = new[] { Origin - u - v, Origin + u - v, Origin + u + v, Origin - u + v };
				UpdateSurface(positions, new[] { 0, 1, 2, 0, 2, 3 }, Normal);
				UpdateOutline(positions, false);
			}
		}

		[Fact]
		public void PlaneSectionFollowsOriginAndNormal()
		{
			var section = new Section();
			var changed = new List<string>();
			section.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

			section.Origin = new Vector3F(0, 0, 2);
			section.Normal = new Vector3F(0, 3, 0);

			Assert.Equal(Vector3F.UnitY, section.Normal);
			Assert.Equal(2, section.Changes);
			Assert.All(section.SurfacePositions, p => Assert.Equal(0f, p.Y, 5));
			Assert.All(section.SurfacePositions, p => Assert.Equal(1f, Math.Abs(p.Z - 2f), 5));
			Assert.Equal(new[] { "SurfacePositions", "Origin", "SurfacePositions", "Normal" }, changed);
		}
	}
}

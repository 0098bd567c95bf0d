/*
 * Zooms the 2D view to a rectangle dragged by the pointer, drawing it during moves and applying
 * the zoom when the gesture stops. StarProcessing records the start in pixels and in clamped
 * relative units and sets isYAxis and isXAxis through IsAbsGreaterThanOne; Move and StopWork both
 * branch on these flags. With only one flag set, the rectangle spans the start coordinate and its
 * mirror in the other direction.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.CameraView.ViewManagement;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;

namespace TelteRel.Core.Interaction.Contexts
{
	public class ZoomRect2DContext : IInteractionContext
	{
		/// <summary>
		/// When true, a drag in the main area whose end Y is larger than its start Y requests the
		/// default view instead of zooming.
		/// </summary>
		public bool UseSetDefault;

		private readonly SelectionRectangle selectionRectangle;

		private readonly ContextView contextView;

		private Vector2F firstLocation;

		private Vector2Int firstDeviceLocation;

		private bool isYAxis;

		private bool isXAxis;

		private bool isInRange;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ZoomRect2DContext(InteractionContextCreationArgument arg)
		{
			selectionRectangle = arg.SelectionRectangle;
			contextView = arg.ContextView;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StarProcessing(InteractorEventArg arg)
		{
			firstDeviceLocation = arg.PixelLocation;
			// Classifies the start before clamping, since clamping would bring every component
			// back into -1..1.
			arg.RelativeLocation.IsAbsGreaterThanOne(out isYAxis, out isXAxis);
			firstLocation = CorrectInputLocation(arg.RelativeLocation);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopWork(IChartEventArg arg)
		{
			selectionRectangle.Disable();
			Vector2F relativeLocation = arg.InteractorEventArg.RelativeLocation;
			Vector2F vector2F = CorrectInputLocation(relativeLocation);
			// isInRange holds the result of the last Move, so a drag the last Move judged too
			// small ends without zooming.
			if (isInRange)
			{
				return;
			}
			if (isYAxis)
			{
				if (isXAxis)
				{
					return;
				}
				// Mirrors the start X, so a start clamped to X 1 spans from 1 to -1.
				vector2F.X = -firstLocation.X;
			}
			else if (isXAxis)
			{
				vector2F.Y = -firstLocation.Y;
			}
			else if (UseSetDefault && firstLocation.Y < arg.InteractorEventArg.RelativeLocation.Y)
			{
				contextView.RequestForSetDefaultView();
				return;
			}
			(contextView.ViewManager2D as IDefaultInteractionController)?.ZoomByRectangle(firstLocation, in vector2F);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Move(IChartEventArg arg)
		{
			Vector2F relativeLocation = arg.InteractorEventArg.RelativeLocation;
			// Pixel offset from the start, used only for the 4-pixel minimum size.
			Vector2Int vector = firstDeviceLocation - arg.InteractorEventArg.PixelLocation;
			AreaType type = AreaType.Axis;
			if (isYAxis)
			{
				if (isXAxis)
				{
					selectionRectangle.Disable();
					return;
				}
				relativeLocation.X = -firstLocation.X;
				// X is fixed here, so only vertical pixel travel under 4 marks the drag as too
				// small.
				isInRange = Math.Abs(vector.Y) < 4;
			}
			else if (isXAxis)
			{
				relativeLocation.Y = -firstLocation.Y;
				isInRange = Math.Abs(vector.X) < 4;
			}
			else
			{
				type = AreaType.Main;
				// In the main area, either side under 4 pixels is enough to reject the drag.
				isInRange = Math.Abs(vector.X) < 4 || Math.Abs(vector.Y) < 4;
			}
			if (isInRange)
			{
				// The rectangle is still set, but with type Invalid.
				type = AreaType.Invalid;
			}
			relativeLocation = CorrectInputLocation(relativeLocation);
			selectionRectangle.SetRectangle(type, new Margins4F(firstLocation.X, firstLocation.Y, relativeLocation.X, relativeLocation.Y));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Vector2F CorrectInputLocation(Vector2F v)
		{
			return new Vector2F(ClampComponent(v.X), ClampComponent(v.Y));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static float ClampComponent(float v)
		{
			// Clamps to -1..1, so 1.3 becomes 1 and -2 becomes -1.
			return Math.Max(-1f, Math.Min(1f, v));
		}
	}
}

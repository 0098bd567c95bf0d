/*
 * Zooms the 2D view while the pointer is dragged. The press point fixes the zoom center and which
 * directions may scale. Each move turns the vertical change since the previous point into a scale
 * factor passed to ZoomByWheel. StarProcessing must run first, since Move reads both stored
 * locations.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.CameraView.ViewManagement;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;

namespace Contexts.AxisZoom
{
	internal class AxisZoomContext : IInteractionContext
	{
		private readonly ContextView contextView;

		private Vector2F previousLocation;

		private Vector2F firstLocation;

		private int? flippedOn;

		private bool wasRelease;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AxisZoomContext(ContextView contextView)
		{
			this.contextView = contextView;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StarProcessing(InteractorEventArg arg)
		{
			firstLocation = arg.RelativeLocation;
			previousLocation = arg.RelativeLocation;
			if (Math.Abs(previousLocation.Y) > 1f != Math.Abs(previousLocation.X) > 1f)
			{
				flippedOn = ((Math.Abs(previousLocation.X) > 1f) ? new int?(0) : new int?(1));
			}
			else
			{
				flippedOn = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Move(IChartEventArg arg)
		{
			// Maps the press point from -1..1 to 0..1, so (-1, 0.5) becomes (0, 0.75).
			Vector2F center = (firstLocation + new Vector2F(1f)) / 2f;
			bool flag = Math.Abs(firstLocation.X) > 1f;
			bool flag2 = Math.Abs(firstLocation.Y) > 1f;
			// A drop in Y of 0.1 since the last move gives 1.1, and a rise of 0.1 gives 0.9; both
			// components start from this value.
			float num = 1f + (previousLocation - arg.InteractorEventArg.RelativeLocation).Y;
			Vector2F scale = new Vector2F(num);
			// When the press began outside -1..1 on X only, X stays at 1 and only Y scales;
			// outside on Y only, only X scales; otherwise both scale alike.
			if (flag != flag2)
			{
				scale = (flag ? new Vector2F(1f, scale.Y) : new Vector2F(scale.X, 1f));
			}
			(contextView.ViewManager2D as IDefaultInteractionController)?.ZoomByWheel(scale, center);
			// Updated after the zoom so the next move measures only its own step.
			previousLocation = arg.InteractorEventArg.RelativeLocation;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopWork(IChartEventArg arg)
		{
			if (wasRelease)
			{
				arg.InteractorEventArg.HandleEvent();
			}
		}
	}
}

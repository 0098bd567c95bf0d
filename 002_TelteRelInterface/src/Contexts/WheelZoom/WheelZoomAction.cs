using System;
using System.Runtime.CompilerServices;
using Motion.Camera;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.CameraView.ViewManagement;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;

namespace Contexts.WheelZoom
{
	internal class WheelZoomAction : IInteractionShortActionHandler
	{
		private readonly ContextView contextView;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WheelZoomAction(ContextView contextView)
		{
			this.contextView = contextView;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandleAction(IChartEventArg arg)
		{
			int delta = arg.InteractorEventArg.WheelDelta;
			if (contextView.Mode2D)
			{
				Vector2F center = (arg.InteractorEventArg.RelativeLocation + new Vector2F(1f)) / 2f;
				(contextView.ViewManager2D as IDefaultInteractionController)?.ZoomByWheel(new Vector2F((float)Math.Pow(0.8, delta / 120.0)), center);
			}
			else
			{
				CameraMotionHelper.ZoomByWheelDelta(contextView.Camera3D, delta);
			}
		}
	}
}

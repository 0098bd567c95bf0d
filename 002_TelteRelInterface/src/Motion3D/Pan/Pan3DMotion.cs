/*
 * Pans the 3D camera during a drag, turning each step between the previous and current relative
 * locations into a camera shift scaled by the width-to-height screen ratio.
 */
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Interaction;
using Motion.Base;
using Motion.Camera;

namespace Motion3D.Pan
{
	internal class Pan3DMotion : MotionContextBase
	{
		private readonly Camera3D camera;

		private readonly IScreenRatioInfo screenRatioInfo;

		public Pan3DMotion(Camera3D camera, IScreenRatioInfo screenRatioInfo)
		{
			this.camera = camera;
			this.screenRatioInfo = screenRatioInfo;
		}

		protected override void ProcessMotion(IChartEventArg arg)
		{
			// The ratio is read on every move, so a change in screen size takes effect on the next
			// step.
			CameraMotionHelper.PanCamera(camera, lastLocation, arg.InteractorEventArg.RelativeLocation, screenRatioInfo.GetScreenRatioWidthDevByHeight());
		}
	}
}

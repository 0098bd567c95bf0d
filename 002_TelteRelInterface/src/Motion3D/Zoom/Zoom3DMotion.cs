/*
 * Zooms the 3D camera along its look direction during a drag, by the vertical change between the
 * previous and current relative locations.
 */
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Interaction;
using Motion.Base;
using Motion.Camera;

namespace Motion3D.Zoom
{
	internal class Zoom3DMotion : MotionContextBase
	{
		private readonly Camera3D camera;

		public Zoom3DMotion(Camera3D camera)
		{
			this.camera = camera;
		}

		protected override void ProcessMotion(IChartEventArg arg)
		{
			CameraMotionHelper.ZoomAlongLook(camera, lastLocation, arg.InteractorEventArg.RelativeLocation);
		}
	}
}

/*
 * Rotates the 3D camera around its look-at point during a drag, treating each step between the
 * previous and current relative locations as an arcball turn.
 */
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Interaction;
using Motion.Base;
using Motion.Camera;

namespace Motion3D.Rotate
{
	internal class Rotate3DMotion : MotionContextBase
	{
		private readonly Camera3D camera;

		public Rotate3DMotion(Camera3D camera)
		{
			this.camera = camera;
		}

		protected override void ProcessMotion(IChartEventArg arg)
		{
			CameraMotionHelper.RotateCamera(camera, lastLocation, arg.InteractorEventArg.RelativeLocation);
		}
	}
}

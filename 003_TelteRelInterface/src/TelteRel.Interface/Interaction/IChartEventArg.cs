using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Interaction
{
	public interface IChartEventArg
	{
		/// <summary>
		/// Returns a ref, so handlers read or change the event data in place.
		/// </summary>
		ref InteractorEventArg InteractorEventArg { get; }

		ScaledViewInfo GetViewInfo();

		/// <summary>
		/// The result is nullable; check isParallel together with it.
		/// </summary>
		Vector3F? CrossWithPlane( Vector2F onScreenLocation, (Vector3F point, Vector3F normal) customPlane, out bool isParallel );
		Vector3F? CrossWithLookAtPlane( Vector2F onScreenLocation, Vector3F planePoint, out bool isParallel );
		/// <summary>
		/// These overloads have a non-nullable return type, so they always give a point or throw.
		/// </summary>
		Vector3F CrossWithLookAtPlane( Vector2F onScreenLocation );
		Vector3F CrossWithLookAtPlane();

		Vector3F Scale( Vector3F point );
		Vector3F Unscale( Vector3F point );

		/// <summary>
		/// Forces mouse device events to go into one context. 
		/// Mouse device events are:
		/// MouseDown, MouseUp, MouseMove, MouseLeave and MouseWheel
		/// </summary>
		bool IsCaptured { get; }

		/// <summary>
		/// This is not protected by any exception from Release, so it ensures sequence:
		/// Capture -> Release -> Capture (tested);
		/// Capture -> Capture -> Release (tested).
		/// Calling this method on different threads is not protected.
		/// </summary>
		void Capture();

		/// <summary>
		/// Always releases capture if it was, so any pair of return statements are not constant
		/// Calling this method on different threads is not protected.
		/// </summary>
		void Release();
	}
}

/*
 * Turns the 3D camera of a ContextView by a number of degrees around its look-at point, about one
 * of three axes: the right vector for forward and backward, LookUp for left and right, and the
 * normalized look direction for clockwise and counterclockwise. Each method reads the current view
 * info, builds a rotated copy with RotateAroundLookAt and applies it through SetScaledViewInfo.
 * Within each pair the methods differ only in the sign of the angle.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.CameraView;

namespace TelteRel.Core.Interaction.Contexts
{
	public static class CameraRotationHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RotateForward(ContextView view, double rotaionAngleDegrees)
		{
			ref ScaledViewInfo viewInfo = ref ((BaseCamera)view.Camera3D).GetViewInfo();
			// Degrees become radians, so 90 turns into π/2; forward takes the positive angle and
			// backward the negative one.
			ScaledViewInfo outScaledInfo = viewInfo.RotateAroundLookAt(viewInfo.GetLookRight(), (Math.PI / 180.0) * rotaionAngleDegrees);
			view.Camera3D.SetScaledViewInfo(ref outScaledInfo);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RotateBackward(ContextView view, double rotaionAngleDegrees)
		{
			ref ScaledViewInfo viewInfo = ref ((BaseCamera)view.Camera3D).GetViewInfo();
			ScaledViewInfo outScaledInfo = viewInfo.RotateAroundLookAt(viewInfo.GetLookRight(), -((Math.PI / 180.0) * rotaionAngleDegrees));
			view.Camera3D.SetScaledViewInfo(ref outScaledInfo);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RotateRight(ContextView view, double rotaionAngleDegrees)
		{
			ref ScaledViewInfo viewInfo = ref ((BaseCamera)view.Camera3D).GetViewInfo();
			// Right takes the negative angle about LookUp and left the positive one.
			ScaledViewInfo outScaledInfo = viewInfo.RotateAroundLookAt(viewInfo.LookUp, -((Math.PI / 180.0) * rotaionAngleDegrees));
			view.Camera3D.SetScaledViewInfo(ref outScaledInfo);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RotateLeft(ContextView view, double rotaionAngleDegrees)
		{
			ref ScaledViewInfo viewInfo = ref ((BaseCamera)view.Camera3D).GetViewInfo();
			ScaledViewInfo outScaledInfo = viewInfo.RotateAroundLookAt(viewInfo.LookUp, (Math.PI / 180.0) * rotaionAngleDegrees);
			view.Camera3D.SetScaledViewInfo(ref outScaledInfo);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RotateClockwise(ContextView view, double rotaionAngleDegrees)
		{
			ref ScaledViewInfo viewInfo = ref ((BaseCamera)view.Camera3D).GetViewInfo();
			// The look direction is normalized before serving as the axis; clockwise takes the
			// negative angle and counterclockwise the positive one.
			ScaledViewInfo outScaledInfo = viewInfo.RotateAroundLookAt(viewInfo.LookTo.GetNormalized(), -((Math.PI / 180.0) * rotaionAngleDegrees));
			view.Camera3D.SetScaledViewInfo(ref outScaledInfo);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RotateCounterClockwise(ContextView view, double rotaionAngleDegrees)
		{
			ref ScaledViewInfo viewInfo = ref ((BaseCamera)view.Camera3D).GetViewInfo();
			ScaledViewInfo outScaledInfo = viewInfo.RotateAroundLookAt(viewInfo.LookTo.GetNormalized(), (Math.PI / 180.0) * rotaionAngleDegrees);
			view.Camera3D.SetScaledViewInfo(ref outScaledInfo);
		}
	}
}

/*
 * Camera operations driven by relative pointer locations and wheel deltas: panning scaled to the
 * visible height at the look-at distance, arcball rotation around the look-at point, and two zoom
 * forms handed to the camera.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;

namespace Motion.Camera
{
	internal static class CameraMotionHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void PanCamera(Camera3D camera, Vector2F from, Vector2F to, float widthByHeight)
		{
			ref ScaledViewInfo viewInfo = ref ((BaseCamera)camera).GetViewInfo();
			Vector2F delta = to - from;
			double halfFovTangent = Math.Tan(camera.FieldOfViewVertical / 2.0);
			// Half the visible height at the look-at point; with a distance of 10 and a vertical
			// field of view of π/2 radians this is 10 × tan(π/4) = 10.
			float halfHeight = (float)((viewInfo.Position - viewInfo.LookAt).GetLength() * halfFovTangent);
			Vector3F shift = halfHeight * widthByHeight * delta.X * viewInfo.GetLookRight() + halfHeight * delta.Y * viewInfo.LookUp;
			// The camera moves opposite to shift; a horizontal step of 0.1 with halfHeight 10 and
			// ratio 2 gives a shift of 2 units along the right vector.
			camera.Pan(-shift, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RotateCamera(Camera3D camera, Vector2F from, Vector2F to)
		{
			ref ScaledViewInfo viewInfo = ref ((BaseCamera)camera).GetViewInfo();
			Vector3F start = ToWorldVector(ProjectToSphere(from), in viewInfo).GetNormalized();
			Vector3F end = ToWorldVector(ProjectToSphere(to), in viewInfo).GetNormalized();
			Vector3F axis = Vector3F.Cross(start, end).GetNormalized();
			// The dot product is capped at 1 because rounding can push it slightly above, where
			// Acos returns NaN.
			double angle = -Math.Acos(Math.Min(Vector3F.Dot(start, end), 1f));
			ScaledViewInfo rotated = viewInfo.RotateAroundLookAt(axis, angle);
			camera.SetScaledViewInfo(ref rotated);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ZoomByWheelDelta(Camera3D camera, int delta)
		{
			float wheelStep = 120f;
			// A delta of 120 gives 0.8 and 240 gives 0.8 / 2^0.3 ≈ 0.65, so larger steps move the
			// factor further from 1 but less than proportionally; a negative delta inverts it,
			// e.g. 1.25 for -120.
			float factor = 0.8f / (float)Math.Pow(Math.Abs(delta) / wheelStep, 0.3);
			if (delta < 0)
			{
				factor = 1f / factor;
			}
			camera.ApplyZoomToLookAt(factor);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ZoomAlongLook(Camera3D camera, Vector2F from, Vector2F to)
		{
			// Only the vertical step is used; horizontal movement has no effect.
			float distance = to.Y - from.Y;
			camera.ApplyZoomAlongLook(distance);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Vector3F ProjectToSphere(Vector2F point)
		{
			double squaredLength = point.GetSqueredLength();
			// Points inside the unit disc are lifted onto the unit sphere, e.g. (0.6, 0) gets Z
			// 0.8; points outside it get Z 0.
			return new Vector3F(point.X, point.Y, squaredLength > 1.0 ? 0f : (float)Math.Sqrt(1.0 - squaredLength));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Vector3F ToWorldVector(Vector3F vector, in ScaledViewInfo scaledViewInfo)
		{
			Vector3F planar = vector.X * scaledViewInfo.GetLookRight() + vector.Y * scaledViewInfo.LookUp;
			Vector3F lookTo = scaledViewInfo.LookTo;
			// X runs along the camera's right vector, Y along LookUp, and Z against the normalized
			// look direction.
			return planar - vector.Z * lookTo.GetNormalized();
		}
	}
}

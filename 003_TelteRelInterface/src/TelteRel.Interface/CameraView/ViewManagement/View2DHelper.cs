using System;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView.ViewManagement
{
	internal static class View2DHelper
	{
		public static Viewport GetCorrectedByPaddings(Viewport viewport, CameraViewPaddings paddings)
		{
			var (leftBottom, rightTop) = viewport.GetBounds2D();
			var width = (rightTop.X - leftBottom.X) / (1 - paddings.Left - paddings.Right);
			var height = (rightTop.Y - leftBottom.Y) / (1 - paddings.Top - paddings.Bottom);
			leftBottom = new Vector2F(leftBottom.X - paddings.Left * width, leftBottom.Y - paddings.Bottom * height);
			rightTop = new Vector2F(rightTop.X + paddings.Right * width, rightTop.Y + paddings.Top * height);
			return viewport.GetFrom2D(leftBottom, rightTop);
		}

		public static void ZoomByCoeff(ref Viewport viewport, Vector2F zoomCoeffs, Vector2F relativeFromZero)
		{
			var (leftBottom, rightTop) = viewport.GetBounds2D();
			ZoomRange(ref leftBottom.X, ref rightTop.X, zoomCoeffs.X, relativeFromZero.X);
			ZoomRange(ref leftBottom.Y, ref rightTop.Y, zoomCoeffs.Y, relativeFromZero.Y);
			viewport = viewport.GetFrom2D(leftBottom, rightTop);
		}

		public static void MoveViewport(ref Viewport viewport, Vector2F delta)
		{
			var (leftBottom, rightTop) = viewport.GetBounds2D();
			viewport = viewport.Move2D(new Vector2F(delta.X * (rightTop.X - leftBottom.X) / 2, delta.Y * (rightTop.Y - leftBottom.Y) / 2));
		}

		public static void ZoomByRectangle(ref Viewport viewport, Vector2F leftBottom, Vector2F rightTop)
		{
			var (oldLeftBottom, oldRightTop) = viewport.GetBounds2D();
			var newLeftBottom = new Vector2F(
				ToAbsolute(oldLeftBottom.X, oldRightTop.X, Math.Min(leftBottom.X, rightTop.X)),
				ToAbsolute(oldLeftBottom.Y, oldRightTop.Y, Math.Min(leftBottom.Y, rightTop.Y)));
			var newRightTop = new Vector2F(
				ToAbsolute(oldLeftBottom.X, oldRightTop.X, Math.Max(leftBottom.X, rightTop.X)),
				ToAbsolute(oldLeftBottom.Y, oldRightTop.Y, Math.Max(leftBottom.Y, rightTop.Y)));
			viewport = viewport.GetFrom2D(newLeftBottom, newRightTop);
		}

		public static void ApplyFixedUnitRatio(ref Viewport viewport, Vector3<float?> fixedUnitRatio, IScreenRatioInfo screenRatioInfo)
		{
			if (!IsUnitRatioFixed(fixedUnitRatio, viewport))
			{
				return;
			}

			var screenRatio = screenRatioInfo.GetScreenRatioWidthDevByHeight();
			if (float.IsNaN(screenRatio) || float.IsInfinity(screenRatio) || screenRatio <= 0)
			{
				return;
			}

			var (leftBottom, rightTop) = viewport.GetBounds2D();
			var width = Math.Abs(rightTop.X - leftBottom.X);
			var height = Math.Abs(rightTop.Y - leftBottom.Y);
			var widthByHeight = screenRatio * fixedUnitRatio[viewport.VerticalIndex].Value / fixedUnitRatio[viewport.HorizontalIndex].Value;
			if (width < height * widthByHeight)
			{
				ResizeRange(ref leftBottom.X, ref rightTop.X, height * widthByHeight);
			}
			else
			{
				ResizeRange(ref leftBottom.Y, ref rightTop.Y, width / widthByHeight);
			}

			viewport = viewport.GetFrom2D(leftBottom, rightTop);
		}

		public static bool IsUnitRatioFixed(Vector3<float?> fixedUnitRatio, Viewport viewport)
		{
			return fixedUnitRatio[viewport.HorizontalIndex].HasValue && fixedUnitRatio[viewport.VerticalIndex].HasValue;
		}

		private static void ZoomRange(ref float min, ref float max, float coeff, float relativeFromZero)
		{
			var pivot = min + (max - min) * relativeFromZero;
			min = pivot - (pivot - min) * coeff;
			max = pivot + (max - pivot) * coeff;
		}

		private static void ResizeRange(ref float min, ref float max, float size)
		{
			var center = (min + max) / 2;
			var halfSize = Math.Sign(max - min) * size / 2;
			min = center - halfSize;
			max = center + halfSize;
		}

		private static float ToAbsolute(float min, float max, float relative)
		{
			return min + (max - min) * (relative + 1) / 2;
		}
	}
}

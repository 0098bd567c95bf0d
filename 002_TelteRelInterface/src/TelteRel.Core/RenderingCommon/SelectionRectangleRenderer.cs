using System;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using ChartLayout;
using Rendering;

namespace TelteRel.Core.RenderingCommon
{
	internal class SelectionRectangleRenderer
	{
		private readonly PrimitiveRenderer primitiveRenderer;

		public SelectionRectangleRenderer(PrimitiveRenderer primitiveRenderer)
		{
			this.primitiveRenderer = primitiveRenderer;
		}

		public void RenderRectangle(SelectionRectangle selectionRectangle, LayoutState layoutState)
		{
			var colors = selectionRectangle.GetColors();
			if (colors == null)
			{
				return;
			}
			var (areaColor, edgeColor, area) = colors.Value;
			var viewport = layoutState.GetViewportRect();
			float x1 = viewport.Left + (area.Left + 1f) / 2f * viewport.Width;
			float x2 = viewport.Left + (area.Right + 1f) / 2f * viewport.Width;
			float y1 = viewport.Top + (1f - area.Top) / 2f * viewport.Height;
			float y2 = viewport.Top + (1f - area.Bottom) / 2f * viewport.Height;
			var pixelArea = new Margins4F(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
			primitiveRenderer.FillMargins(pixelArea, areaColor);
			primitiveRenderer.DrawRect(new PointAndSizeF(pixelArea.Left, pixelArea.Top, pixelArea.Right - pixelArea.Left, pixelArea.Bottom - pixelArea.Top), edgeColor, 1f);
		}
	}
}

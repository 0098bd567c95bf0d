/*
 * Draws a polar chart's axes each frame from state that Render has already computed. In data space
 * it draws radial spoke lines and arcs at the tick radii. In pixel space it then draws minor ticks
 * and labels along the ray at the middle angle tick, plus degree labels at each angle tick. Update
 * switches the view transform between the two passes, so the grid helpers, which change it
 * themselves, must run before the switch to screenMatrix. Label positions go through ToScreen and
 * then ToLabelPosition, which turn a radius and angle into pixels and then into device-independent
 * units measured from the top.
 */
using TelteRel.Core;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Axes2D;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.CameraView;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using AxisRendering.Base;
using LabelPlacements;
using PolarGeometry2;
using SharpDX.Direct3D11;
using StyleDefinitions;

namespace PolarAxisRendering
{
    internal partial class PolarAxisRenderer : AxisRendererBase
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Update()
        {
            SetClip(screenRect);
            // This vector is perpendicular to the middle angle's ray, and its x flips when exactly
            // one axis scale is negative. For angle 0 and positive scales it is (0, 1).
            Vector2F direction = new Vector2F(-Math.Sign(scale.X * scale.Y) * middleAnglePoint.Sin,
                                            middleAnglePoint.Cos);
            // Grid geometry is in data coordinates, so viewMatrix maps it to clip space, and the
            // custom transform is reset to identity first.
            DataStore.SetCustomTransform(Matrix4F.Identity);
            DataStore.SetViewTransform(in viewMatrix);
            DrawAngleGridLines(anglePoints);
            DrawGrid();
            // Ticks and labels are built in pixels, so from here on screenMatrix is the view
            // transform.
            DataStore.SetViewTransform(in screenMatrix);
            DrawRadiusMinorTicks(middleAnglePoint, direction);
            DrawRadiusLabels(middleAnglePoint, direction);
            DrawAngleLabels(direction);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawGrid()
        {
            // Every arc reuses the one unit-radius arc that BuildArc uploads, scaled per radius,
            // so the batch must be filled before any arc is drawn.
            BufferBatch batch;
            batch.Owner = this;
            batch.VertexCount = 0;
            batch.Binding = default(VertexBufferBinding);
            BuildArc(
                (float)angleRange.GetAngularMin(),
                (float)angleRange.GetAngularMax(),
                (float)angleRange.GetAngularSpan(),
                ref batch);
            if (radiusAxis.MaxRadius.HasValue)
            {
                // The outer boundary at maxRadius, which Render pads beyond MaxRadius, is drawn
                // only when a maximum radius is set.
                DrawCircle(maxRadius, angleAxis.AxisThickness, radiusAxis.MaxRadiusColor, ref batch);
            }
            // Major tick arcs go out in one instanced call, with one scaling matrix per tick
            // value; the count passed must match the number of values the Select yields.
            DrawCircles(angleAxis.AxisThickness, angleAxis.AxisColor, radiusTicks.MajorTicks.Select(tick => (float)tick.Value),
                radiusTicks.MajorTicks.Count, ref batch);
            if (angleAxis.IsMinorGridLinesVisible)
            {
                DrawCircles(
                    angleAxis.MinorGridLinesThickness,
                    angleAxis.MinorGridLinesColor,
                    radiusTicks.MinorTicks.Select(tick => (float)tick.Value),
                    radiusTicks.MinorTicks.Count, ref batch);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private unsafe void DrawAngleGridLines(PolarPoint[] points)
        {
            // Each angle tick gives two vertices, one at the radial start and one at maxRadius,
            // forming a spoke in data coordinates.
            int count = 2 * points.Length;
            Vector2F* vertices = stackalloc Vector2F[count];
            float start = (float)angleRange.GetRadialStart();
            for (int i = 0; i < points.Length; i++)
            {
                vertices[2 * i] = new Vector2F(start * points[i].Cos, start * points[i].Sin);
                vertices[2 * i + 1] = new Vector2F(maxRadius * points[i].Cos, maxRadius * points[i].Sin);
            }
            DataStore.DrawLines(
                vertexCache.UpdateVertices(vertices, count),
                null, count, radiusAxis.AxisColor, radiusAxis.AxisThickness, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private unsafe void DrawRadiusMinorTicks(PolarPoint point, Vector2F direction)
        {
            int count = 2 * radiusTicks.MinorTicks.Count;
            Vector2F* vertices = stackalloc Vector2F[count];
            // Each minor tick is a segment of 2 × MinorTickSize pixels centred on the ray and
            // running along direction, so it crosses the ray.
            float offsetX = radiusAxis.MinorTickSize * direction.X;
            float offsetY = radiusAxis.MinorTickSize * direction.Y;
            double range = maxRadius - angleRange.GetRadialStart();
            for (int i = 0; i < radiusTicks.MinorTicks.Count; i++)
            {
                MinorTick tick = radiusTicks.MinorTicks[i];
                // Relative positions are scaled across the radial start to maxRadius. For example,
                // start 0, maxRadius 10.4 and relative 0.5 give radius 5.2.
                double radius = angleRange.GetRadialStart() + tick.RelativePosition * range;
                Vector2F position = ToScreen(radius, point.Sin, point.Cos);
                vertices[2 * i] = new Vector2F(position.X + offsetX, position.Y + offsetY);
                vertices[2 * i + 1] = new Vector2F(position.X - offsetX, position.Y - offsetY);
            }
            DataStore.DrawLines(
                vertexCache.UpdateVertices(vertices, count),
                null, count, radiusAxis.MinorTickColor, radiusAxis.MinorTickThickness, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawRadiusLabels(PolarPoint point, Vector2F direction)
        {
            float dirX = direction.X;
            float dirY = direction.Y;
            // The x offset is the absolute value of MajorTickThickness × dirX (thickness 2 with
            // dirX = -0.5 gives 1), while the y offset keeps dirY's sign.
            Vector2F offset = new Vector2F(
                dirX > 0 ? radiusAxis.MajorTickThickness * dirX : -radiusAxis.MajorTickThickness * dirX,
                radiusAxis.MajorTickThickness * dirY);
            Vector2F alignment = new Vector2F(dirX > 0 ? 0.15f : -1.15f, dirY < 0 ? 0 : -1);
            // labelStorage is shared with DrawAngleLabels, which refills the same array after this
            // draw call; only the first MajorTicks.Count entries are passed on.
            TextQuad[] labels = labelStorage.EnsureCapacity(radiusTicks.MajorTicks.Count);
            for (int i = 0; i < radiusTicks.MajorTicks.Count; i++)
            {
                MajorTick tick = radiusTicks.MajorTicks[i];
                labels[i] = new TextQuad(
                    tick.Value.ToString(radiusAxis.TickLabelFormat),
                    ToLabelPosition(tick.Value, point.Sin, point.Cos) + offset, alignment);
            }
            DataStore.DrawLabels(labels, radiusTicks.MajorTicks.Count,
                new TextStyle(
                    radiusAxis.TickLabelFont, radiusAxis.TickLabelColor, false), layoutState.GetTargetObjectScaling());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawAngleLabels(Vector2F direction)
        {
            // Angle labels sit at the radius of the middle major tick, capped at maxRadius. For
            // example, ticks 0, 2, 4, 6, 8 give radius 4.
            float radius = Math.Min((float)radiusTicks.MajorTicks[radiusTicks.MajorTicks.Count / 2].Value, maxRadius);
            int count = anglePoints.Length;
            TextQuad[] labels = labelStorage.EnsureCapacity(count);
            for (int i = 0; i < anglePoints.Length; i++)
            {
                // Angles are in radians, so π/2 is printed as 90 using TickLabelFormat.
                labels[i] = new TextQuad(
                    (anglePoints[i].Angle / Math.PI * 180).ToString(angleAxis.TickLabelFormat),
                    ToLabelPosition(radius, anglePoints[i].Sin, anglePoints[i].Cos),
                    new Vector2F(direction.X > 0 ? -1 : 0, direction.Y < 0 ? -1 : 0));
            }
            DataStore.DrawLabels(labels, anglePoints.Length,
                new TextStyle(
                    angleAxis.TickLabelFont, angleAxis.TickLabelColor, false), layoutState.GetTargetObjectScaling());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Vector2F ToScreen(double radius, float sin, float cos)
        {
            // The result is a pixel position with y growing upward, and origin is where data (0,
            // 0) falls. For example, origin (200, 150), scale (20, 20) and radius 5 at angle 0
            // give (300, 150).
            return new Vector2F(
                (float)(origin.X + radius * scale.X * cos),
                (float)(origin.Y + radius * scale.Y * sin));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Vector2F ToLabelPosition(double radius, float sin, float cos)
        {
            // The pixel position is divided into device-independent units and y is flipped to
            // count from the top. For example, height 400, scaling 2 and pixel y 100 give 200 − 50
            // = 150.
            Vector2F vector2F = ToScreen(radius, sin, cos) / layoutState.GetTargetObjectScaling();
            return new Vector2F(vector2F.X, screenRect.Height / layoutState.GetTargetObjectScaling() - vector2F.Y);
        }

    }
}

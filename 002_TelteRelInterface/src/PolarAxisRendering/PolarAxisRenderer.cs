/*
 * Holds the renderer's state and recomputes it for each frame. Render reads the viewport bounds
 * and the layout size, then derives pixel scale, data origin, angle and radius ranges, the outer
 * radius and both matrices. It then computes the radius ticks and the angle tick points. Update
 * and the drawing helpers only read these fields, so Render has to run first for the current
 * viewport. The constructor creates GPU buffer caches on the chart device, and Dispose releases
 * them.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using TelteRel.Core;
using TelteRel.Core.BaseTypes;
using TelteRel.Core.BaseTypes.BaseUtilTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Axes2D;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using AxisRendering.Base;
using AxisTickCaching;
using ChartLayout;
using LabelPlacements;
using PolarGeometry;
using PolarGeometry2;
using PolarTickLayout;
using SharpDX.Direct3D11;
namespace PolarAxisRendering
{
internal partial class PolarAxisRenderer:AxisRendererBase, IDisposable
{
private static readonly Matrix4F ScreenToClip;
private readonly AxisTickCache radiusTickCache;
private readonly PolarTickProvider angleTickProvider;
private readonly ArrayStorage<TextQuad> labelStorage;
private readonly ArrayStorage<Vector2F> pointStorage;
private readonly ArrayStorage<Matrix4F> matrixStorage;
private readonly VertexBufferBindingCache<Vector2F> vertexCache;
private readonly BufferSrvCache<Matrix4F> matrixBufferCache;
private AngleRange angleRange;
private LayoutState layoutState;
private PointAndSizeF screenRect;
private Matrix4F screenMatrix;
private Matrix4F viewMatrix;
private Vector2F scale;
private Vector2F scaleInDips;
private Vector2F origin;
private float maxRadius;
private RadiusAxis2D radiusAxis;
private AngleAxis2D angleAxis;
private TickResult radiusTicks;
private PolarPoint[] anglePoints;
private PolarPoint middleAnglePoint;

[MethodImpl(MethodImplOptions.NoInlining)]
public PolarAxisRenderer(ChartCore chart, AxesSettings settings):base(chart,settings)
{
radiusTickCache=new AxisTickCache();
angleTickProvider=new PolarTickProvider();
labelStorage=new ArrayStorage<TextQuad>(8);
pointStorage=new ArrayStorage<Vector2F>(8);
matrixStorage=new ArrayStorage<Matrix4F>(8);
vertexCache=new VertexBufferBindingCache<Vector2F>(Chart.RenderCore.Device);
matrixBufferCache=new BufferSrvCache<Matrix4F>(Chart.RenderCore.Device);
}

[MethodImpl(MethodImplOptions.NoInlining)]
public void Dispose()
{
vertexCache.Dispose();
matrixBufferCache.Dispose();
}
	
[MethodImpl(MethodImplOptions.NoInlining)]
public override void Render(Viewport viewport,LayoutState layout)
{
LayoutContext context = default(LayoutContext);
context.Owner = this;
context.Viewport = viewport;
radiusAxis = Settings.Axes2D.R;
// The viewport's vertical index picks the angle axis settings: Theta when it is 2, Phi otherwise.
angleAxis = context.Viewport.VerticalIndex == 2 ? Settings.Axes2D.Theta : Settings.Axes2D.Phi;
layoutState = layout;
screenRect = new PointAndSizeF(0f, 0f, layout.GetContentSize().X, layout.GetContentSize().Y);
Vector3F corner = context.Viewport.LeftBottom;
float minX = corner[context.Viewport.HorizontalIndex];
corner = context.Viewport.RightTop;
float maxX = corner[context.Viewport.HorizontalIndex];
corner = context.Viewport.LeftBottom;
float minY = corner[context.Viewport.VerticalIndex];
corner = context.Viewport.RightTop;
float maxY = corner[context.Viewport.VerticalIndex];
context.Extent = new Vector2F(maxX - minX, maxY - minY);
// scale is pixels per data unit. origin is the pixel position of data zero; for example, minX −5,
// maxX 5 and width 400 give 200.
scale = new Vector2F(screenRect.Width / context.Extent.X, screenRect.Height / context.Extent.Y);
scaleInDips = scale / layoutState.GetTargetObjectScaling();
angleRange = new AngleRange(minX, maxX, minY, maxY);
origin = new Vector2F(-minX / context.Extent.X * screenRect.Width, -minY / context.Extent.Y * screenRect.Height);
if (Settings.Axes2D.R.MaxRadius.HasValue)
{
// A set MaxRadius is padded by 4% of the radial span; for example, MaxRadius 10 over a span of
// 0..10 gives 10.4.
maxRadius = (float)(Settings.Axes2D.R.MaxRadius.Value + (angleRange.GetRadialEnd() - angleRange.GetRadialStart()) * 0.04);
}
else
{
maxRadius = (float)angleRange.GetRadialEnd();
}
screenMatrix = CreateScreenMatrix(ref context);
context.Center = context.Viewport.GetCenter();
viewMatrix = CreateViewMatrix(ref context);
CalculateTicks();
}

[MethodImpl(MethodImplOptions.NoInlining)]
private void CalculateTicks()
{
// Radius ticks stop at the radial end even when padding makes maxRadius larger.
float maxValue = Math.Min(maxRadius, (float)angleRange.GetRadialEnd());
// The requested tick count is the mean screen side over DesiredUnitsPerTick: (800 + 600) / 2 / 50
// = 14.
radiusTickCache.UpdateTicks(
new AxisCalculationDescription(CreateTickOptions(radiusAxis), angleRange.GetRadialStart(), maxValue,
(int)((screenRect.Width + screenRect.Height) / 2f / radiusAxis.DesiredUnitsPerTick)),
DataScale.Linear);
radiusTicks = radiusTickCache.Result;
// Angle ticks request 360 / DesiredUnitsPerTick points, so 30 requests 12.
angleTickProvider.TryGetPoints(
new AxisCalculationDescription(default(TickCalculationOptions), angleRange.GetAngularMin(), angleRange.GetAngularMax(),
(float)(360 / angleAxis.DesiredUnitsPerTick)),
out anglePoints);
// The middle angle point is the ray along which Update draws the radius ticks and labels.
middleAnglePoint = anglePoints[anglePoints.Length / 2];
}
}
}

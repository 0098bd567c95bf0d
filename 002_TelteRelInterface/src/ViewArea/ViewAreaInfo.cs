/*
 * Computes the chart's plot area in device units by subtracting scaled plot margins from the
 * renderer's output size, and exposes that area as a rectangle and as a width-to-height ratio.
 * Margins apply only in 2D mode with a Cartesian system, or a cylindrical one whose Z axis index
 * differs from the camera's depth index; in every other case default margins are used.
 */
using TelteRel.Interface.AxesData;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using ChartRendering;
using ScalingContracts;
using System.Runtime.CompilerServices;

namespace ViewArea;

internal class ViewAreaInfo : IResultInfo, IScreenRatioInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal ViewAreaInfo(IObjectScaling objectScaling, ChartRendererBase chartRenderer, AxesSettings settings, ContextView contextView)
    {
        _objectScaling = objectScaling;
        _chartRenderer = chartRenderer;
        _axesSettings = settings;
        _contextView = contextView;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public PointAndSizeF GetResultDataArea()
    {
        Margins4F plotMargins = GetPlotMargins(_contextView, _axesSettings);
        var (width, height) = GetMarginsSizedAreaSize(plotMargins);
        float scaling = _objectScaling.ObjectScaling;

        // Only the offset is scaled here, since the helper already returns scaled width and
        // height; e.g. a left margin of 20 at scaling 1.5 starts the area at x 30.
        return new PointAndSizeF(plotMargins.Left * scaling, plotMargins.Top * scaling, width, height);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetScreenRatioWidthDevByHeight()
    {
        Margins4F plotMargins = GetPlotMargins(_contextView, _axesSettings);
        var (widthInDev, heightInDev) = GetMarginsSizedAreaSize(plotMargins);

        // Zero height, as when scaled top and bottom margins equal the output height, yields
        // infinity or NaN from float division.
        return widthInDev / heightInDev;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private (float widthInDev, float heightInDev) GetMarginsSizedAreaSize(Margins4F plotMargins)
    {
        float scaling = _objectScaling.ObjectScaling;
        var (windowWidth, windowHeight) = _chartRenderer.GetOutputSize();
        // Margins are unscaled and are scaled before subtraction; e.g. output width 800 with left
        // 40 and right 20 at scaling 2 leaves 800 - 120 = 680.
        float widthInDev = windowWidth - (plotMargins.Left + plotMargins.Right) * scaling;
        float heightInDev = windowHeight - (plotMargins.Top + plotMargins.Bottom) * scaling;

        return (widthInDev, heightInDev);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Margins4F GetPlotMargins(ContextView contextView, AxesSettings axesSettings)
    {
        if(contextView.Mode2D)
        {
            int depthIndex = contextView.Camera2D.GetProjectionInfo().DepthIndex;

            bool isCartesianCoordSystem = axesSettings.CoordinateSystem == CoordinateSystem.Cartesian;
            // When the cylindrical Z axis index equals the camera's depth index, this check fails
            // and the margins are dropped.
            bool isCylindricalCoordSysAndZAxisDoesNotLookAlongCamera = axesSettings.CoordinateSystem == CoordinateSystem.Cylindrical && axesSettings.CylindricalSettings.ZAxisAxisIndex != depthIndex;
            if(isCartesianCoordSystem || isCylindricalCoordSysAndZAxisDoesNotLookAlongCamera)
                return axesSettings.Axes2D.CartesianSettings.Margins;
        }

        // Reached in 3D mode, in polar or other systems, and for a cylindrical Z axis along the
        // depth index.
        return default;
    }


    private readonly AxesSettings _axesSettings;
    private readonly ContextView _contextView;
    private readonly IObjectScaling _objectScaling;
    private readonly ChartRendererBase _chartRenderer;
}

/*
 * Abstract base for axis renderers. The constructor captures the axes settings, the chart core and
 * that core's primitive renderer. Subclasses implement Render, which takes the viewport and layout
 * state, and Update. SetClip lets them limit drawing by passing a rectangle to the chart's
 * rendering device.
 */
using TelteRel.Interface.AxesData;
using TelteRel.Interface.CameraView;
using Rendering;
using System.Runtime.CompilerServices;
using ChartLayout;

#pragma warning disable CS1591 // Потерян комментарий XML для открытого видимого типа или члена

namespace AxisRendering.Base
{
    internal abstract class AxisRendererBase
    {
        protected readonly AxesSettings Settings;
        protected readonly TelteRel.Core.DataManagement.ChartCore Chart;
        protected readonly PrimitiveRenderer DataStore;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AxisRendererBase(TelteRel.Core.DataManagement.ChartCore chartCore, AxesSettings settings)
        {
            Settings = settings;
            Chart = chartCore;
            // Read once at construction and never refreshed afterwards.
            DataStore = chartCore.PrimitiveRenderer;
        }

        public abstract void Render(Viewport viewport, LayoutState height);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetClip(TelteRel.Interface.Data.PointAndSizeF rect)
        {
            Chart.RenderingDevice.UpdateViewports(rect);
        }

        public abstract void Update();
    }
}

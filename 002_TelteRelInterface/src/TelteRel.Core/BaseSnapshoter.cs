/*
 * Renders a chart into an off-screen bitmap and returns its pixels. A snapshot context built from
 * a DataPresentationCore holds the view, scaling, data source and axes settings, and the
 * properties only forward to it. The background colour is the only state kept here. Derived types
 * call GetSnapshotData to set up the render target, draw and read the result back.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing.Imaging;
using TelteRel.Core.DirectX.RenderTargetManagement;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;

namespace TelteRel.Core
{
	public class BaseSnapshoter : IDisposable
    {
        private readonly SnapshotContext ctx;
        private readonly DataPresentationCore dpCore;

        public ContextView View
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ctx.View;
            }
        }

        /// <summary>
        /// Passed to PictureDrawer on every snapshot, so a change affects only later captures.
        /// </summary>
        private Color4 background;

        public float ObjectScaling
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ctx.ObjectScaling;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ctx.ObjectScaling = value;
            }
        }

        public object DataSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ctx.dataPresentation.DataSourceTracker.DataSource;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ctx.dataPresentation.DataSourceTracker.DataSource = value;
            }
        }

        public TelteRel.Interface.AxesData.AxesSettings AxesSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ctx.dataPresentation.AxesSettings;
            }
        }

        public Color4 Background
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return background;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                background = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseSnapshoter()
        {
            var chartCore = ChartCoreManager.CreateCore();
            dpCore = new DataPresentationCore(chartCore);
            // This constructor creates the core itself and keeps it in dpCore so Dispose can
            // release it. The bitmap context receives an empty callback.
            ctx = DrawingContextFactory.GetBitmapDrawingContext(dpCore, new RenderTargetDescription(), () => { });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected BaseSnapshoter(DataPresentationCore dataPresentationCore)
        {
            // dpCore stays null here, so Dispose releases only the context and leaves the supplied
            // core to its caller.
            ctx = DrawingContextFactory.GetBitmapDrawingContext(dataPresentationCore, new RenderTargetDescription(), () => { });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected BinaryTextureData GetSnapshotData(RenderTargetDescription description, ContextView customView = null)
        {
            // TryReinit runs before drawing, so the picture is drawn into a target set up from the
            // requested description rather than the previous one.
            ctx.renderTargetManager.TryReinit(description);
            // A null customView falls back to the context's own view.
            PictureDrawer.Draw(ctx, customView ?? ctx.View, Background);
            return ctx.GetRenderTargetData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            ctx.Dispose();
            dpCore?.Dispose();
        }
    }
}

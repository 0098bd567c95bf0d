/*
 * Renders one chart frame and the picking map from a presentation, a camera view and a render
 * target. Both public paths first build a LayoutState with GetRenderingArgument, then
 * FillCommonParameters fills the static view parameters and draw info, then device states and
 * shader constants are set before the presenters are called. Draw renders an opaque pass in which
 * presenters can register translucent parts with a TranslucentRegistrar, then a translucent pass,
 * then overlays, and finishes the target. Because the layout, view parameters and draw info are
 * static and shared, one pass must finish before another begins.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using BufferBindings;
using ChartLayout;
using TranslucentSorting;
using ViewArea;

namespace TelteRel.Core.RenderingCommon
{
    public static class PictureDrawer
    {
        #region Fields, getters and setters
        /// <summary>
        /// Default clear color with zero alpha, so the chart background is fully transparent unless
        /// a color is passed.
        /// </summary>
        public static readonly Color4 FullyTransparentForWpf = new Color4(0, 0, 0, 0);

        /// <summary>
        /// Created once and uploaded in 2D and pickmap passes instead of the presentation's light.
        /// </summary>
        static LightParams _basicLight = LightParams.CreateDisabledLight();

        /// <summary>
        /// Filled by FillCommonParameters on each pass; its ViewTransform is also handed by ref to
        /// the translucent pass for depth work.
        /// </summary>
        static ViewParams _viewParams;

        //To avoid allocation of a new instance
        static readonly DrawCallInfo _drawCallInfo = new DrawCallInfo();

        /// <summary>
        /// Calls to this method are removed unless the DEBUG_FPS symbol is defined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("DEBUG_FPS")]
        private static void StartFrameTimer()
        {
            _hammerTimer.Restart();

        }

        private static readonly Stopwatch _hammerTimer = new Stopwatch();

        /// <summary>
        /// Keeps a rolling window of frame times: enqueueing the new sample and dequeuing the
        /// oldest keeps the queue length at the ten set up in the static constructor, then the
        /// samples are averaged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("DEBUG_FPS")]
        static void StopFrameTimer()
        {
            _hammerTimer.Stop();
            _lastDrawingMeasures.Enqueue(_hammerTimer.ElapsedTicks);
            _lastDrawingMeasures.Dequeue();
            double time = 0;
            foreach (var item in _lastDrawingMeasures)
            {
                time += item;
            }


            TimeSpan.FromTicks((long)(time / (float)_lastDrawingMeasures.Count));
        }
        private static readonly Queue<long> _lastDrawingMeasures = new Queue<long>();

        #endregion

        /// <summary>
        /// Primes the window with ten zeros so its length stays fixed; until ten frames are timed
        /// the average is pulled toward zero, e.g. one 1000-tick frame averages to 100 ticks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static PictureDrawer()
        {
            for (int i = 0; i < 10; i++)
            {
                _lastDrawingMeasures.Enqueue(0);
            }
        }

        /// <summary>
        /// Same as the full overload with a fully transparent background.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Draw(RenderingContext renderingContext, ContextView contextView)
        {
            Draw(renderingContext, contextView, FullyTransparentForWpf);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Draw(RenderingContext renderingContext, ContextView contextView, Color4 backgroundColor)
        {
            var rectSizes = renderingContext.renderTargetManager.GetOutputSize();
            // Skips the frame when either output dimension is zero, because the product is then
            // zero.
            if (rectSizes.Item1 * rectSizes.Item2 == 0)
                return;
            renderingContext.renderTargetManager.GetBufferBinding(out var viewport);

            // Layout must be computed first, since FillCommonParameters reads its aspect ratio and
            // pixel scale and sets Mode2D, which the next check relies on.
            var renderingArgument = GetRenderingArgument(renderingContext.dataPresentation.AxesSettings, contextView, renderingContext.ObjectScaling, ref viewport);
            FillCommonParameters(renderingContext.dataPresentation, contextView, renderingArgument);

            if (_drawCallInfo.Mode2D)
            {
                // In 2D the margins can consume the whole output; returning here, before
                // BeginRender, leaves the target untouched.
                if (renderingArgument.GetViewportRect().Height <= 0 || renderingArgument.GetViewportRect().Width <= 0)
                    return;
                _drawCallInfo.Viewport = contextView.Camera2D.GetViewport();
            }

            // A new registrar per frame, so translucent entries never carry over between frames.
            TranslucentRegistrar fastGeometryHandler =
                new TranslucentRegistrar(renderingContext.dataPresentation.GraphicsResources.RenderingDevice,
                    renderingContext.dataPresentation.GraphicsResources.ShaderAdaptersManager);


            

            #region Opaque
            {

                // Clears to the background, then draws the data primitives with blending on and
                // depth off, before the depth test is enabled for the presenters.
                renderingContext.renderTargetManager.BeginRender(SharpDxConverters.ToColor4(backgroundColor));
                renderingContext.dataPresentation.GraphicsResources.RenderingDevice.SetBlendState(BlendStateType.Enabled);
                renderingContext.dataPresentation.GraphicsResources.RenderingDevice.SetDepthStencilState(DepthStencilType.Off);
                renderingContext.dataPresentation.GraphicsResources.RenderingDevice.SetRasterizerState(RasterizerType.FillSolidMultisampledCullNone);
                renderingContext.dataPresentation.DataPrimitives.Draw(renderingArgument, _drawCallInfo);

                //OPAQUe
                if (_drawCallInfo.Mode2D)
                {
                    // 2D uses the disabled light; 3D builds light parameters from the
                    // presentation's light.
                    renderingContext.dataPresentation.GraphicsResources.ShaderAdaptersManager.CommonShaderAdapter.LightParams.Set(ref _basicLight);
                }
                else
                {
                    var lightParamsInstance = LightParams.CreateLight(renderingContext.dataPresentation.Light);
                    renderingContext.dataPresentation.GraphicsResources.ShaderAdaptersManager.CommonShaderAdapter.LightParams.Set(ref lightParamsInstance);
                }
                // Opaque presenters test and write depth so nearer geometry hides farther
                // geometry.
                renderingContext.dataPresentation.GraphicsResources.RenderingDevice.SetDepthStencilState(DepthStencilType.TestEnabledWriteEnabled);

                renderingContext.dataPresentation.GraphicsResources.ShaderAdaptersManager.CommonShaderAdapter.PixelSize.Set(ref renderingArgument.PixelScale);

                renderingContext.dataPresentation.GraphicsResources.RenderingDevice.UpdateViewports(renderingArgument.GetViewportRect());

                renderingContext.dataPresentation.GraphicsResources.ShaderAdaptersManager.CommonShaderAdapter.ViewParamsConstBuffer.Set(ref _viewParams);
                // Passes null when the presentation has no environment texture.
                renderingContext.dataPresentation.GraphicsResources.ShaderAdaptersManager.CommonShaderAdapter.SetEnvironmentTexture(renderingContext.dataPresentation.EnvironmentTexture?.GetTextureSrv());
                // Each presenter draws its opaque parts and may register translucent parts with
                // the registrar for the next pass.
                foreach (var presenter in renderingContext.dataPresentation.DataPresentationContent.presenterValues)
                {
                    presenter.RenderOpaque(_drawCallInfo, fastGeometryHandler);
                }
                if (!_drawCallInfo.Mode2D)
                {
                    renderingContext.dataPresentation.OtherPrimitives().Render(renderingArgument, renderingContext.dataPresentation.BoundsOwner, contextView, _drawCallInfo);
                }
            }
            #endregion

            #region Transcluent       
            // Translucent parts test against opaque depth but do not write it, so they are hidden
            // by opaque geometry without hiding each other.
            renderingContext.dataPresentation.GraphicsResources.RenderingDevice.SetDepthStencilState(DepthStencilType.TestEnabledWriteDisabled);
            fastGeometryHandler.RenderTranslucentEntries(ref _viewParams.ViewTransform, _drawCallInfo, renderingContext.renderTargetManager);

            // Restores blend and rasterizer states, since the translucent pass switches between
            // cull modes.
            renderingContext.dataPresentation.GraphicsResources.RenderingDevice.SetBlendState(BlendStateType.Enabled);
            renderingContext.dataPresentation.GraphicsResources.RenderingDevice.SetRasterizerState(RasterizerType.FillSolidMultisampledCullNone);

            #endregion

            //I know that it is dirr, but for me it looks like the easiest way to draw overlapping texts.
            if (contextView.Mode2D)
            {

                // Depth is turned off so the flushed primitives and the selection rectangle are
                // drawn over everything in the frame.
                renderingContext.dataPresentation.GraphicsResources.RenderingDevice.SetDepthStencilState(DepthStencilType.Off);
                renderingContext.dataPresentation.DataPrimitives.Flush(contextView, renderingArgument);
                renderingContext.dataPresentation.SelectionPrimitives.RenderRectangle(renderingContext.SelectionRectangle, renderingArgument);

            }
            else if (contextView.Camera3D.IsOrthogonal
                && renderingContext.dataPresentation.AxesSettings.ScaleBar.IsVisibleForOrthogonalProjection)
            {
                // The scale bar is drawn only for an orthogonal 3D camera with the setting
                // visible.
                renderingContext.dataPresentation.ScaleBarRenderer.Draw(contextView.Camera3D, renderingArgument, _drawCallInfo);
            }

            renderingContext.renderTargetManager.FinishRender();

            // Clears the camera view reference so the shared draw info does not keep it after the
            // frame.
            _drawCallInfo.ContextView = null;
        }

        /// <summary>
        /// Renders the picking map at the same resolution as the parent output, using the parent's
        /// object scaling; TryStartRender returning false means no redraw is needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RedrawPickmapIfRequired(PickingContext renderingContext, ContextView contextView, RenderingContext parentRenderingContext)
        {
            var pickmapResolution = parentRenderingContext.renderTargetManager.GetOutputSize();

            if (!renderingContext.RenderingManager.TryStartRender(pickmapResolution))
            {
                return; //Drawing is not required
            }
            var viewport = new BufferBinding(pickmapResolution.Item1, pickmapResolution.Item2, 1f);

            var renderingArgument = GetRenderingArgument(renderingContext.DataPresentationCore.AxesSettings, contextView, parentRenderingContext.ObjectScaling, ref viewport);
            FillCommonParameters(renderingContext.DataPresentationCore, contextView, renderingArgument);
            if (_drawCallInfo.Mode2D)
            {
                if (renderingArgument.GetViewportRect().Height <= 0 || renderingArgument.GetViewportRect().Width <= 0)
                {
                    // TryStartRender already began rendering, so it must be finished before the
                    // early return.
                    renderingContext.RenderingManager.FinishRender();
                    return;
                }
                _drawCallInfo.Viewport = contextView.Camera2D.GetViewport();
            }

            // Blending and multisampling are off so each pickmap pixel takes one presenter's
            // output unmixed; only the basic light, pixel size, viewport and view parameters are
            // uploaded for this pass.
            renderingContext.DataPresentationCore.GraphicsResources.RenderingDevice.SetBlendState(BlendStateType.Off);

            renderingContext.DataPresentationCore.GraphicsResources.RenderingDevice.SetRasterizerState(RasterizerType.FillSolidNonMultisampledCullFront);
            renderingContext.DataPresentationCore.GraphicsResources.RenderingDevice.SetDepthStencilState(DepthStencilType.TestEnabledWriteEnabled);


            renderingContext.DataPresentationCore.GraphicsResources.ShaderAdaptersManager.CommonShaderAdapter.LightParams.Set(ref _basicLight);
            renderingContext.DataPresentationCore.GraphicsResources.ShaderAdaptersManager.CommonShaderAdapter.PixelSize.Set(ref renderingArgument.PixelScale);
            renderingContext.DataPresentationCore.GraphicsResources.RenderingDevice.UpdateViewports(renderingArgument.GetViewportRect());
            renderingContext.DataPresentationCore.GraphicsResources.ShaderAdaptersManager.CommonShaderAdapter.ViewParamsConstBuffer.Set(ref _viewParams);

            foreach (var presenter in renderingContext.DataPresentationCore.DataPresentationContent.presenterValues)
            {
                presenter.RenderPickmap(_drawCallInfo);
            }
            renderingContext.RenderingManager.FinishRender();

            _drawCallInfo.ContextView = null;
        }

        /// <summary>
        /// Order matters: scale constants are uploaded first, bounds come from the current data
        /// scales, the camera transform uses the layout's aspect ratio, and the draw info is filled
        /// from the results.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FillCommonParameters(DataPresentationCore dataPresentationCore, ContextView contextView, LayoutState renderingArgument)
        {
            var dataScales = dataPresentationCore.DataScales3;
            UpdateConstantBuffers(dataScales, dataPresentationCore, _drawCallInfo);
            var camBounds = dataPresentationCore.BoundsOwner.GetBounds(in dataScales);

            _viewParams.Scales = dataPresentationCore.DataScales;

            // Perspective only for a 3D camera that is not orthogonal.
            _viewParams.IsPerspective = !contextView.Mode2D && !contextView.Camera3D.IsOrthogonal;
            // The camera writes the view transform, normal transform and near and far planes
            // straight into the static view parameters.
            contextView.CurrentCamera.GetTransform(renderingArgument.GetAspectRatio(), ref camBounds,
                out _viewParams.ViewTransform,
                ref _viewParams.NormalTransform,
                out _viewParams.NearPlane, out _viewParams.FarPlane);



            _drawCallInfo.Mode2D = contextView.Mode2D;

            _drawCallInfo.DataScales = dataScales;
            _drawCallInfo.OnTargetObjectScaling = renderingArgument.GetTargetObjectScaling();
            _drawCallInfo.ContextView = contextView;

            _drawCallInfo.ViewMatrix = _viewParams.ViewTransform;
            _drawCallInfo.PixelSize = new Vector2F(renderingArgument.PixelScale.width, renderingArgument.PixelScale.height);

            // Reset each pass because the non-OIT translucent pass leaves it set to Back.
            _drawCallInfo.CullMode = CullMode.None;
        }

        /// <summary>
        /// Builds one factor per axis starting from zero; for example X linear, Y log and Z custom
        /// give (0, -31, NaN).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DataScaleParameters GetConstBufferParams(Scales scales)
        {
            Vector3F dataScaleTypeFactor = default(Vector3F);
            SetScaleValue(scales.X, ref dataScaleTypeFactor.X);
            SetScaleValue(scales.Y, ref dataScaleTypeFactor.Y);
            SetScaleValue(scales.Z, ref dataScaleTypeFactor.Z);

            var res = new DataScaleParameters(dataScaleTypeFactor);
            return res;

        }

        /// <summary>
        /// Stores the scale parameters in the draw info and uploads the same values to the
        /// replacement constant buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateConstantBuffers(Scales scales, DataPresentationCore dataPresentationCore, DrawCallInfo drawCallInfo)
        {

            var invalidValueInfo = GetConstBufferParams(scales);
            drawCallInfo.DataScaleParameters = invalidValueInfo;

            dataPresentationCore.GraphicsResources.ShaderAdaptersManager.CommonShaderAdapter.ReplacementConstBuffer.Set(ref invalidValueInfo);
        }

        /// <summary>
        /// Margins are multiplied by objectScaling times the viewport factor. With margins left 40,
        /// top 10, right 20, bottom 30, objectScaling 1.5, factor 1 and an 800x600 output, the
        /// scaled margins are 60, 15, 30, 45, the plot is 710x540, the aspect ratio is about 1.315
        /// and the pixel scale is (2/710, 2/540).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static LayoutState GetRenderingArgument(AxesSettings axesSettings, ContextView contextView, float objectScaling, ref BufferBinding viewport)
        {
            var ams = ViewAreaInfo.GetPlotMargins(contextView, axesSettings);
            var converterMargins = new Margins4F(ams.Left * objectScaling * viewport.HorzVertFactor2, ams.Top * objectScaling * viewport.HorzVertFactor2, ams.Right * objectScaling * viewport.HorzVertFactor2, ams.Bottom * objectScaling * viewport.HorzVertFactor2);

            float onTargetObjectScaling = objectScaling * viewport.HorzVertFactor2;
            float w2 = viewport.Width - converterMargins.Left - converterMargins.Right;
            float h2 = viewport.Height - converterMargins.Top - converterMargins.Bottom;


            // Returns the same shared instance on every call, so a caller must not keep it across
            // passes.
            var res = rendArgsMaxC;

            res.SetViewportRect(new PointAndSizeF(converterMargins.Left, converterMargins.Top, w2, h2));

            res.SetContentSize(new Vector2F((float)viewport.Width, (float)viewport.Height));
            res.SetTargetObjectScaling(onTargetObjectScaling);
            res.SetAspectRatio(w2 / h2);
            res.PixelScale = new PixelSize(2f / w2, 2f / h2);
            return res;

        }

        /// <summary>
        /// Only custom and log scales change the value; other scales leave it as the caller
        /// initialized it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("ReSharper", "CompareOfFloatsByEqualityOperator")]
        internal static void SetScaleValue(DataScale dataScaleType, ref float arg)
        {
            if (dataScaleType == DataScale.Custom)
            {
                arg = float.NaN;
                return;
            }

            if (dataScaleType == DataScale.Log)
            {
                arg = -31;
            }
        }

        /// <summary>
        /// The single LayoutState reused by every pass.
        /// </summary>
        private static readonly LayoutState rendArgsMaxC = new LayoutState();
    }
}

/*
 * Renders a ray-cast volume in two indexed draws of the same geometry. The first draw culls front
 * faces and writes the back faces into an off-screen back texture sized like the current render
 * target, plus a depth texture when depth testing is on. The second draw restores the caller's
 * targets, binds those textures as shader inputs and culls back faces, so the front faces run the
 * ray casting. A ClippingHelper supplies a camera-facing clipped mesh when clipping is on. Derived
 * classes supply the thresholds and the shader setup for normal drawing and hit testing.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using TelteRel.Core;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Volumes.Data;
using TelteRel.Volumes.DataReaders;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Misc;
using TelteRel.Volumes.Rendering.Surrogates;
using TelteRel.Volumes.Shaders;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;

namespace TelteRel.Volumes.Rendering.Presenters
{
    /// <summary>
    /// Represents part of base volume renderer that takes care about ray casting volume processing.
    /// </summary>
    public abstract class VolumeRayCastingRendererBase<T> : VolumeRenderDataRendererBase<T> where T : VolumeRayCastingBase
    {
        /// <summary>
        /// Off-screen targets for the first pass; received from the constructor and only resized
        /// here.
        /// </summary>
        private readonly VolumeRayCastingTextureContainer _textureContainer;
        private readonly int _dataIndex;
        private readonly ClippingHelper _clippingHelper;
        private ColorMaskParams _hitTestParams;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected VolumeRayCastingRendererBase(T renderData, int dataIndex,
            PresenterCreationArg presenterCreationArg, VolumeGeometrySurrogateTracker geometrySurrogateTracker,
            ValueBaseSurrogateReaderTracker<T, IntensityImage3DReaderSurrogate, IDataWriter3D, IValueDataReader<IDataWriter3D>> imageSurrogateReaderTracker,
            VolumeRayCastingTextureContainer textureContainer)
            : base(renderData, dataIndex, presenterCreationArg, geometrySurrogateTracker, imageSurrogateReaderTracker)
        {
            _dataIndex = dataIndex;
            _textureContainer = textureContainer;
            // Each ray casting renderer gets its own ClippingHelper, subscribed to this render
            // data until Dispose.
            _clippingHelper = new ClippingHelper(renderData, presenterCreationArg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            base.Dispose();
            // Releases the helper's event subscriptions and mesh container.
            _clippingHelper.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderTranslucent(DrawCallInfo drawCallInfo)
        {
            // Front-culled translucent passes draw nothing here, because MakeRayCasting sets front
            // and back culling itself.
            if (drawCallInfo.CullMode == TelteRel.Core.RenderingCommon.CullMode.Front)
            {
                return;
            }

            base.RenderTranslucent(drawCallInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override VolumeMeshDataContainer GetGeometryDataContainer(DrawCallInfo drawCallInfo)
        {
            // Falls back to the unclipped base geometry when the helper returns null, which
            // happens when no ClipInfo is set.
            return _clippingHelper.GetMeshDataContainer(drawCallInfo) ?? base.GetGeometryDataContainer(drawCallInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ConfigureVolumeParams(ref VolumeParams volumeParams)
        {
            VolumeParams.SetupDefault(ref volumeParams, RenderData.SamplingStepCount, RenderData.IsDepthTestEnabled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MakeRayCasting(int indexCount, DrawCallInfo drawCallInfo, bool isHitTest)
        {
            // GetRenderTargets and the state getters return COM references that this method must
            // release; each one is disposed before returning.
            var presenterRtv = Context.OutputMerger.GetRenderTargets(1, out var presenterDsv)[0];
            Texture2DDescription presenterTexDesc;
            using (var presenterTexture = presenterRtv.ResourceAs<Texture2D>())
            {
                presenterTexDesc = presenterTexture.Description;
            }

            var rasterizerState = Context.Rasterizer.State;
            var dsState = Context.OutputMerger.DepthStencilState;
            var blendState = Context.OutputMerger.BlendState;

            // Resized to the presenter's width, height and sample description so first-pass pixels
            // line up with the final target.
            _textureContainer.UpdateBackTexture(presenterTexDesc.Width, presenterTexDesc.Height,
                presenterTexDesc.SampleDescription);
            ShaderResourceView depthTextureSrv = null;
            if (RenderData.IsDepthTestEnabled)
            {
                _textureContainer.UpdateDepthTexture(presenterTexDesc.Width, presenterTexDesc.Height,
                    presenterTexDesc.SampleDescription);
                Context.OutputMerger.SetRenderTargets(null, _textureContainer.BackTextureRtv,
                    _textureContainer.DepthTextureRtv);

                using (var presenterTex = presenterDsv.ResourceAs<Texture2D>())
                {
                    // Shader view over the caller's depth buffer for the first pass; it must be
                    // released after the draw.
                    depthTextureSrv = CreateDepthSrv(presenterTex); //we need to dispose it at the end of the function.
                }
            }
            else
            {
                Context.OutputMerger.SetRenderTargets(null, _textureContainer.BackTextureRtv);
            }

            // The first pass draws with default blending and depth-stencil state and with front
            // faces culled, so only the back faces reach the back texture.
            Context.OutputMerger.BlendState = null;
            Context.OutputMerger.DepthStencilState = null;
            VolumeShaderAdapter.SetCullFrontRasterizer();
            VolumeShaderAdapter.SetBackTexShadersAndLayout();
            VolumeShaderAdapter.SetDepthTextureSrv(depthTextureSrv);

            Context.DrawIndexed(indexCount, 0, 0);

            // Blend and depth-stencil states and the caller's targets are put back before the
            // second draw, which renders into the presenter's own target.
            depthTextureSrv?.Dispose();
            Context.OutputMerger.BlendState = blendState;
            Context.OutputMerger.DepthStencilState = dsState;
            dsState?.Dispose();
            Context.OutputMerger.SetRenderTargets(presenterDsv, presenterRtv);
            // First-pass results become shader inputs for the second pass.
            VolumeShaderAdapter.SetBackTexture(_textureContainer.BackTextureSrv);
            VolumeShaderAdapter.SetDepthTextureSrv(_textureContainer.DepthTextureSrv);
            if (isHitTest)
            {
                // Hit testing encodes this item's data index with the hit test threshold; normal
                // drawing uses the highlight color with the highlight threshold.
                _hitTestParams = new ColorMaskParams(_dataIndex, HitTestThreshold);
                ConfigureVolumePickingInner(drawCallInfo);
            }
            else
            {
                _hitTestParams = new ColorMaskParams(RenderData.HighlightColor, HighlightThreshold);
                ConfigureVolumeInner(drawCallInfo);
            }

            CommonShaderAdapter.SetupColorMaskParams(ref _hitTestParams);
            // The second pass culls back faces so that the front faces are drawn; the caller's
            // rasterizer state is restored only after this draw.
            VolumeShaderAdapter.SetCullBackRasterizer();
            Context.DrawIndexed(indexCount, 0, 0);
            Context.Rasterizer.State = rasterizerState;
            rasterizerState?.Dispose();
            blendState?.Dispose();
            presenterRtv?.Dispose();
            presenterDsv?.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RenderVolumePickingContentInner(int indexCount, DrawCallInfo drawCallInfo)
        {
            // A zero threshold uses the base picking instead of two-pass ray casting.
            if (HitTestThreshold == 0)
            {
                base.RenderVolumePickingContentInner(indexCount, drawCallInfo);
                return;
            }

            MakeRayCasting(indexCount, drawCallInfo, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RenderVolumeContentInner(int indexCount, DrawCallInfo drawCallInfo)
        {
            MakeRayCasting(indexCount, drawCallInfo, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ShaderResourceView CreateDepthSrv(Texture2D presenterTex)
        {
            // Viewed as a multisampled, single-channel 32-bit float texture.
            return new ShaderResourceView(Context.Device, presenterTex, new ShaderResourceViewDescription
            {
                Dimension = SharpDX.Direct3D.ShaderResourceViewDimension.Texture2DMultisampled, 
                Format = Format.R32_Float
            });
        }

        /// <summary>
        /// Can be used to configure the base highlight threshold. Value should be in range [0; 1].
        /// </summary>
        protected abstract float HighlightThreshold { get; }

        /// <summary>
        /// Can be used to configure the base hit test threshold. Value should be in range [0; 1].
        /// </summary>
        protected abstract float HitTestThreshold { get; }

        /// <summary>
        /// Configures the highlighting color and visualization peculiarities. Should be overrided for concrete renderer.
        /// </summary>
        protected abstract void ConfigureVolumeInner(DrawCallInfo drawCallInfo);
        
        /// <summary>
        /// Configures the hit testing color and visualization peculiarities. Should be overrided for concrete renderer.
        /// </summary>
        protected abstract void ConfigureVolumePickingInner(DrawCallInfo drawCallInfo);
    }
}

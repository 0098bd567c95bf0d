/*
 * Provides the shared Direct3D 11 and Direct2D rendering core that derived chart renderers build
 * on. The derived class supplies the render target view and scene drawing, and this base class
 * owns the depth buffer, the Direct2D bitmap over the render target, and lazily created
 * order-independent-transparency buffers. TryReinit must succeed before rendering, since it builds
 * those resources from a RenderTargetDescription. After that, each frame is a BeginRender call
 * followed by FinishRender, with BindOitBuffer/UnbindOitBuffer optionally called in between.
 * Disabling OIT frees its buffers, and they are rebuilt on next use.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX;
using TelteRel.Core.DirectX.RenderTargetManagement;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Utilities;
using BufferContracts;
using FullScreenPasses;
using BufferBindings;
using ResourceManagement;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Transparency.Buffers;
using Transparency.Rendering;
using Bitmap = SharpDX.Direct2D1.Bitmap;
using Device = SharpDX.Direct3D11.Device;
using DeviceContext = SharpDX.Direct3D11.DeviceContext;
using RenderTargetView = SharpDX.Direct3D11.RenderTargetView;
using Texture2DDescription = SharpDX.Direct3D11.Texture2DDescription;

namespace ChartRendering
{
    /// <summary>
    /// Rendering target base logic.
    /// Can be inherited.
    /// </summary>
    internal abstract class ChartRendererBase : IDisposable, IRenderingOptions, IBufferBindingProvider
    {
        /// <summary>
        /// Depth stencil view.
        /// </summary>
        private DepthStencilView depthStencilView;

        /// <summary>
        /// Internal bitmap.
        /// </summary>
        private Bitmap bitmap;

        /// <summary>
        /// Improved OIT core.
        /// </summary>
        private OitBuffers oitBuffers;

        /// <summary>
        /// Is improved OIT enabled.
        /// </summary>
        private bool isOitEnabled;

        /// <summary>
        /// Direct3D device.
        /// </summary>
        protected readonly Device device;

        /// <summary>
        /// Device context.
        /// </summary>
        protected readonly DeviceContext context;

        /// <summary>
        /// Multisample settings chosen by the core for the current description; used for the depth
        /// buffer and for textures from CreateTexture.
        /// </summary>
        private SampleDescription sampleDescription;

        /// <summary>
        /// Last description accepted by TryReinit; starts as the default struct until the first
        /// successful call.
        /// </summary>
        private RenderTargetDescription renderTargetDescription;

        /// <summary>
        /// Final output size, equal to the description's Width and Height, or (0, 0) after an
        /// invalid description.
        /// </summary>
        private (int, int) outputSize;

        /// <summary>
        /// Supersampled working size, i.e. the output size multiplied by SsaaCoefficient.
        /// </summary>
        private (int, int) startSize;

        private readonly OitShaderStage oitShaderStage;

        /// <summary>
        /// Full-screen drawing helper used by DrawTextureToTarget.
        /// </summary>
        private readonly FullScreenPassAdapter fullScreenPass;

        private readonly DirectXCore directXCore;

        /// <summary>
        /// Notified whenever the OIT setting changes.
        /// </summary>
        private readonly PresentationTracker presentationTracker;

        /// <summary>
        /// Renders the scene content.
        /// </summary>
        protected abstract void RenderScene();

        /// <summary>
        /// Render target object.
        /// </summary>
        protected abstract RenderTargetView GetRenderTargetView();

        /// <summary>
        /// Override this method to finish render target initialization.
        /// </summary>
        protected abstract void OnTargetChanged(RenderTargetDescription r);

        /// <summary>
        /// Multisampling sample description.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected SampleDescription GetSampleDescription() => sampleDescription;

        /// <summary>
        /// Only TryReinit writes this, so it always matches the stored description.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetSampleDescription(SampleDescription value) => sampleDescription = value;

        /// <summary>
        /// Render target description.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected RenderTargetDescription GetRenderTargetDescription() => renderTargetDescription;

        /// <summary>
        /// Written only by TryReinit, after the equality and validity checks have passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRenderTargetDescription(RenderTargetDescription value) => renderTargetDescription = value;

        /// <summary>
        /// Target size.
        /// </summary>
        protected (int, int) OutputSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => outputSize;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => outputSize = value;
        }

        /// <summary>
        /// Starting target size.
        /// </summary>
        protected (int, int) StartSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => startSize;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => startSize = value;
        }

        /// <inheritdoc />
        public bool IsOitEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isOitEnabled;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isOitEnabled = value;

                if (!isOitEnabled)
                {
                    // Disabling releases the OIT buffers immediately; re-enabling does not rebuild
                    // them, because EnsureOitBuffers creates them on the next BindOitBuffer.
                    CommonExtensions.DisposeAndNull(ref oitBuffers);
                }

                // Raised on every assignment, even when the value is unchanged.
                presentationTracker.TryRaiseChanged();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ChartRendererBase(
            DirectXCore directXCore,
            PresentationTracker presentationTracker,
            DirectXResourceTracker resourceTracker)
        {
            this.directXCore = directXCore;
            this.presentationTracker = presentationTracker;
            // Both helpers come from the shared resource tracker rather than being created per
            // renderer.
            fullScreenPass = resourceTracker.GetDeviceState();
            oitShaderStage = resourceTracker.GetSharedResource();

            device = directXCore.Device;
            context = directXCore.Context;
        }

        /// <summary>
        /// Reports the supersampled size plus the SSAA coefficient, so consumers can size buffers
        /// to the working resolution rather than the output resolution.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetBufferBinding(out BufferBinding binding)
        {
            // With 800x600 and SSAA 2, this binds 1600x1200 with coefficient 2.
            binding = new BufferBinding(StartSize.Item1, StartSize.Item2, GetRenderTargetDescription().SsaaCoefficient);
        }

        /// <summary>
        /// Returns (0, 0) after TryReinit was given an invalid description.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public (int, int) GetOutputSize() => OutputSize;

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Dispose()
        {
            // Each resource may still be null (no reinit yet, or OIT disabled), hence the
            // null-conditional calls.
            depthStencilView?.Dispose();
            oitBuffers?.Dispose();
            bitmap?.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginRender(Color4 color4)
        {
            // Direct2D draws into the bitmap built over the same render target view, so 2D and 3D
            // output land in one surface.
            directXCore.Direct2DCore.DeviceContext.Target = bitmap;
            context.OutputMerger.SetTargets(depthStencilView, GetRenderTargetView());
            context.ClearRenderTargetView(GetRenderTargetView(), color4);
            // Depth is cleared to 1.0, the far value; only the depth flag is cleared, not stencil.
            context.ClearDepthStencilView(depthStencilView, DepthStencilClearFlags.Depth, 1.0f, 0);

            // BeginDraw opens a Direct2D batch that stays open through RenderScene until
            // FinishRender calls EndDraw, so the two calls must be paired.
            directXCore.Direct2DCore.DeviceContext.BeginDraw();

            RenderScene();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void FinishRender()
        {
            directXCore.Direct2DCore.DeviceContext.EndDraw();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BindOitBuffer()
        {
            // Creates the OIT buffers on first use, so enabling OIT costs nothing until
            // transparency is drawn.
            EnsureOitBuffers();
            oitShaderStage.ResolveOit(oitBuffers, GetRenderTargetDescription().Multisampling);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnbindOitBuffer()
        {
            oitShaderStage.RenderOit(oitBuffers, GetRenderTargetDescription().Multisampling);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsureOitBuffers()
        {
            if (oitBuffers == null)
            {
                // Buffers are sized from the current description and later kept in step by
                // ResizeResources.
                oitBuffers = new OitBuffers(device, GetRenderTargetDescription(), 10u);
            }
        }

        /// <summary>
        /// Returns true only when new resources were built. Returns false and changes nothing when
        /// the description equals the current one. Returns false after zeroing OutputSize when the
        /// description is invalid, keeping the previous resources and description.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryReinit(RenderTargetDescription renderTargetDescription)
        {
            ReinitState reinitState;
            reinitState.Owner = this;
            reinitState.Description = renderTargetDescription;
            // Equality compares the SSAA coefficient as an exact float, so 2.0 and 2.0000001 count
            // as different and trigger a rebuild.
            if (GetRenderTargetDescription().Equals(reinitState.Description))
            {
                return false;
            }

            if (reinitState.Description.IsInvalid())
            {
                OutputSize = (0, 0);
                return false;
            }

            // Size, sampling and description are stored before OnTargetChanged so the derived
            // class can read them while building its target.
            StartSize = reinitState.Description.GetStartSize();
            SetSampleDescription(directXCore.GetNearestSampling(reinitState.Description.Multisampling));
            SetRenderTargetDescription(reinitState.Description);
            OutputSize = (GetRenderTargetDescription().Width, GetRenderTargetDescription().Height);

            // The derived class must have its render target view ready when this returns, because
            // CreateBitmap immediately wraps GetRenderTargetView().
            OnTargetChanged(reinitState.Description);
            CreateBitmap(ref reinitState);
            // The depth buffer uses StartSize, the supersampled size, so it matches a render
            // target sized for SSAA.
            CreateDepthStencil(ref reinitState);
            // Runs last so resized buffers see the fully updated description.
            ResizeResources(ref reinitState);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ResolveMultisampled(Texture2D destination, Texture2D source)
        {
            // Collapses a multisampled source into the single-sample destination; the format
            // matches textures made by CreateTexture.
            context.ResolveSubresource(destination, 0, source, 0, Format.B8G8R8A8_UNorm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DrawTextureToTarget(Texture2D target, RenderTargetView destination)
        {
            // The temporary shader view is disposed as soon as the full-screen draw is issued.
            using (var view = new ShaderResourceView(device, target))
            {
                context.OutputMerger.SetTargets(destination);
                // The viewport uses the output Width/Height, so a supersampled source is scaled
                // down to output size by this pass.
                fullScreenPass.DrawFullScreen(view, new SharpDX.Viewport(0, 0, GetRenderTargetDescription().Width, GetRenderTargetDescription().Height));
            }
        }

        /// <summary>
        /// Creates a shader-readable render target texture with g1 as width and g2 as height;
        /// noMultisampling forces count 1, quality 0, which suits a resolve destination.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Texture2D CreateTexture(int g1, int g2, bool noMultisampling = false) => new Texture2D(device,
            new Texture2DDescription
            {
                ArraySize = 1,
                BindFlags = BindFlags.ShaderResource | BindFlags.RenderTarget,
                CpuAccessFlags = CpuAccessFlags.None,
                Format = Format.B8G8R8A8_UNorm,
                Width = g1,
                Height = g2,
                MipLevels = 1,
                OptionFlags = ResourceOptionFlags.None,
                SampleDescription = noMultisampling ? new SampleDescription(1, 0) : GetSampleDescription(),
                Usage = ResourceUsage.Default
            });

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateBitmap(ref ReinitState reinitParams)
        {
            // Detaches the old bitmap from the Direct2D context before disposing it, so the
            // context never targets a disposed bitmap.
            directXCore.Direct2DCore.DeviceContext.Target = null;

            bitmap?.Dispose();
            bitmap = Direct2DBitmapFactory.CreateBitmapFromRenderTarget(directXCore.Direct2DCore.DeviceContext, GetRenderTargetView());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateDepthStencil(ref ReinitState reinitParams)
        {
            depthStencilView?.Dispose();

            // A typeless R32 texture allows both the D32_Float depth view here and the shader
            // resource binding declared in BindFlags.
            var x = new Texture2D(device, new Texture2DDescription
            {
                BindFlags = BindFlags.DepthStencil | BindFlags.ShaderResource,
                Format = Format.R32_Typeless,
                Width = StartSize.Item1,
                Height = StartSize.Item2,
                MipLevels = 1,
                SampleDescription = GetSampleDescription(),
                Usage = ResourceUsage.Default,
                OptionFlags = ResourceOptionFlags.None,
                CpuAccessFlags = CpuAccessFlags.None,
                ArraySize = 1
            });

            try
            {
                // A sample count of 1 selects a plain 2D view; any higher count selects the
                // multisampled dimension to match the texture.
                depthStencilView = new DepthStencilView(device, x, new DepthStencilViewDescription
                    {
                        Dimension = GetSampleDescription().Count == 1
                            ? DepthStencilViewDimension.Texture2D
                            : DepthStencilViewDimension.Texture2DMultisampled,
                        Format = Format.D32_Float,
                        Texture2D = new DepthStencilViewDescription.Texture2DResource {MipSlice = 0}
                    }
                );
            }
            finally
            {
                // The local texture handle is released in the finally block whether or not view
                // creation throws.
                x?.Dispose();
            }
        }

        /// <summary>
        /// If you want to create resources depending on render target initializing - use this method to add logic.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResizeResources(ref ReinitState reinitParams)
        {
            // Only existing OIT buffers are resized; when OIT is disabled or not yet used,
            // EnsureOitBuffers later creates them at the new size.
            oitBuffers?.Resize(reinitParams.Description);
        }

        /// <summary>
        /// Bundles the owner and the new description passed by reference through the rebuild steps
        /// of TryReinit.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct ReinitState
        {
            public ChartRendererBase Owner;

            public RenderTargetDescription Description;
        }
    }
}

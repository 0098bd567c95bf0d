/*
 * Manages the off-screen textures that a chart renderer draws into, and turns them into a final
 * texture after each frame. When the target description changes, OnTargetChanged picks one of four
 * shared strategy objects from the MSAA and SSAA flags and has it create or reuse the textures it
 * needs. GetRenderTargetView then hands the strategy's output view to the base renderer.
 * RenderScene begins an event query; FinishRender runs the strategy's resolve step, ends the query
 * and spins until the GPU reports it done, so the resolved texture is complete when FinishRender
 * returns. The strategies hold no state of their own: every texture and view lives in the buffer's
 * fields, and TargetHelper replaces them only when their size or sample count no longer fits.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.DirectX;
using TelteRel.Core.DirectX.RenderTargetManagement;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Utilities;
using ChartRendering;
using ResourceManagement;
using SharpDX.Direct3D11;

namespace DirectXRenderTargets
{
    internal abstract class RenderTargetBuffer : ChartRendererBase
    {
        /// <summary>
        /// Set only by OnTargetChanged, and read by GetRenderTargetView and FinishRender, so
        /// OnTargetChanged must run before either of them.
        /// </summary>
        private ResolveStrategy strategy;
        /// <summary>
        /// The texture the scene is drawn into; its size and sample count depend on the chosen
        /// strategy, and renderTargetView wraps it.
        /// </summary>
        private Texture2D renderTexture;

        private RenderTargetView renderTargetView;

        /// <summary>
        /// The final output at the description's width and height, made by CreateResolvedTexture
        /// and exposed to subclasses through GetResolvedTexture.
        /// </summary>
        private Texture2D resolvedTexture;

        private RenderTargetView resolvedTargetView;

        /// <summary>
        /// Used only by the combined MSAA and SSAA strategy, as a start-size texture between its
        /// two resolve steps; the other strategies dispose it.
        /// </summary>
        private Texture2D intermediateTexture;

        /// <summary>
        /// An event query created once per buffer and reused every frame to detect when the GPU has
        /// finished that frame's commands.
        /// </summary>
        private readonly Query completionQuery;

        /// <summary>
        /// Every strategy returns renderTargetView, so the base renderer always draws into
        /// renderTexture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override RenderTargetView GetRenderTargetView() { return strategy.GetOutputView(this); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Texture2D GetResolvedTexture() { return resolvedTexture; }

        /// <summary>
        /// Lets subclasses decide how the final output is created;
        /// TargetHelper.EnsureResolvedTarget calls this only when the resolved texture is missing
        /// or has the wrong size or sample count.
        /// </summary>
        protected abstract Texture2D CreateResolvedTexture(int width, int height);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected RenderTargetBuffer(DirectXCore core, PresentationTracker presentationTracker, DirectXResourceTracker resourceTracker)
            : base(core, presentationTracker, resourceTracker)
        {
            // The query lives as long as the buffer and is released in Dispose.
            completionQuery = new Query(core.Device,
                new QueryDescription {Type = QueryType.Event});
        }

        /// <summary>
        /// Marks the start of the frame on the query; FinishRender ends it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RenderScene() { context.Begin(completionQuery); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void FinishRender()
        {
            // The base work runs first so the render texture holds the finished scene before the
            // strategy reads it.
            base.FinishRender();

            // Perform downsampling
            strategy.Resolve(this);

            // Wait for actual completion
            context.End(completionQuery);

            // Busy-waits on the CPU until the event query signals, which happens once the GPU has
            // executed every command issued before End, including the resolve.
            do
            {
            } while (!context.IsDataAvailable(completionQuery));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnTargetChanged(RenderTargetDescription description)
        {
            // The two flags give four cases, each mapped to one shared strategy; for example, MSAA
            // on and SSAA off selects msaaStrategy.
            bool msaaEnabled = description.IsMsaaEnabled();
            bool ssaaEnabled = description.IsSsaaEnabled();

            if (msaaEnabled && ssaaEnabled)
            {
                strategy = msaaSsaaStrategy;
            }
            else if (msaaEnabled && !ssaaEnabled)
            {
                strategy = msaaStrategy;
            }
            else if (!msaaEnabled && ssaaEnabled)
            {
                strategy = ssaaStrategy;
            }
            else
            {
                strategy = simpleStrategy;
            }

            // Configure keeps the textures that already match and recreates only the rest.
            strategy.Configure(this, description);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            // Base resources go first; each texture and view is null-checked because a strategy
            // may never have created it, while completionQuery always exists from the constructor.
            base.Dispose();
            resolvedTexture?.Dispose();
            resolvedTargetView?.Dispose();
            intermediateTexture?.Dispose();
            renderTexture?.Dispose();
            renderTargetView?.Dispose();
            completionQuery.Dispose();
        }


        /// <summary>
        /// A policy shared by all buffers: Configure sizes the buffer's textures for a description,
        /// Resolve turns renderTexture into the resolved output, and GetOutputView names the view
        /// to draw into.
        /// </summary>
        private abstract class ResolveStrategy
        {
            public abstract void Resolve(RenderTargetBuffer buffer);

            public abstract void Configure(RenderTargetBuffer buffer,
                RenderTargetDescription description);

            public abstract RenderTargetView GetOutputView(RenderTargetBuffer buffer);
        }

        private static class TargetHelper
        {
            /// <summary>
            /// A texture counts as missing when it was never created, was set to null by
            /// DisposeAndNull, or has been disposed.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static bool IsMissing(Texture2D texture) => texture == null || texture.IsDisposed;

            /// <summary>
            /// Accepts only a single-sample texture of the exact size; for example, an 800x600
            /// texture with four samples fails a check for 800x600.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static bool HasSize(Texture2D texture, int width, int height)
            {
                if (IsMissing(texture))
                    return false;
                Texture2DDescription d = texture.Description;
                if (d.Width != width || d.Height != height || d.SampleDescription.Count != 1)
                    return false;
                return true;
            }

            /// <summary>
            /// The same check as HasSize, but with a caller-given sample count instead of 1.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static bool HasSizeAndSampleCount(Texture2D texture, int width, int height, int sampleCount)
            {
                if (IsMissing(texture))
                    return false;
                Texture2DDescription d = texture.Description;
                if (d.Width != width || d.Height != height || d.SampleDescription.Count != sampleCount)
                    return false;
                return true;
            }

            /// <summary>
            /// Keeps the texture and view when HasSize accepts the texture, which requires one
            /// sample; otherwise both are disposed and rebuilt with CreateTexture(width, height,
            /// true). For example, a 1024x768 texture asked for at 800x600 is replaced.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void EnsureMultisampledTarget(RenderTargetBuffer buffer, ref Texture2D texture, ref RenderTargetView view, int width, int height)
            {
                if (!HasSize(texture: texture, width: width, height: height))
                {
                    // The view goes with the texture because it refers to that texture.
                    CommonExtensions.DisposeAndNull(ref texture);
                    CommonExtensions.DisposeAndNull(ref view);

                    texture = buffer.CreateTexture(width, height, true);
                    view = new RenderTargetView(buffer.device, texture);
                }
            }

            /// <summary>
            /// Like EnsureMultisampledTarget but without a view, for a texture that is only copied
            /// into and read.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void EnsureTexture(RenderTargetBuffer buffer, ref Texture2D texture, int width, int height)
            {
                if (!HasSize(texture: texture, width: width, height: height))
                {
                    CommonExtensions.DisposeAndNull(ref texture);

                    texture = buffer.CreateTexture(width, height, true);
                }
            }

            /// <summary>
            /// Works on the buffer's resolved fields directly, which the nested class can reach.
            /// The view is rebuilt together with the texture, so resolvedTargetView always wraps
            /// the current resolvedTexture.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void EnsureResolvedTarget(RenderTargetBuffer buffer, RenderTargetDescription description)
            {
                if (!HasSize(buffer.GetResolvedTexture(), description.Width, description.Height))
                {
                    CommonExtensions.DisposeAndNull(ref buffer.resolvedTexture);
                    CommonExtensions.DisposeAndNull(ref buffer.resolvedTargetView);

                    buffer.resolvedTexture = buffer.CreateResolvedTexture(description.Width, description.Height);
                    buffer.resolvedTargetView =
                        new RenderTargetView(buffer.device, buffer.resolvedTexture);
                }
            }

            /// <summary>
            /// Requires the exact sample count, so a change in GetSampleDescription().Count alone
            /// causes recreation; the new texture is made with CreateTexture(width, height, false).
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void EnsureSampledTarget(RenderTargetBuffer buffer, ref Texture2D texture, ref RenderTargetView view, int width, int height,
                int sampleCount)
            {
                if (!HasSizeAndSampleCount(texture: texture, width: width, height: height, sampleCount: sampleCount))
                {
                    CommonExtensions.DisposeAndNull(ref texture);
                    CommonExtensions.DisposeAndNull(ref view);

                    texture = buffer.CreateTexture(width, height, false);
                    view = new RenderTargetView(buffer.device, texture);
                }
            }
        }

        /// <summary>
        /// Used when neither MSAA nor SSAA is on: renderTexture and resolvedTexture both have the
        /// description's size and a single sample, so a plain CopyResource moves the frame across.
        /// </summary>
        private class SimpleResolveStrategy : ResolveStrategy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Resolve(RenderTargetBuffer buffer)
            {
                // Just copy because no sampling needed
                buffer.context.CopyResource(buffer.renderTexture,
                    buffer.resolvedTexture);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Configure(RenderTargetBuffer buffer,
                RenderTargetDescription description)
            {
                // Releases an intermediate texture that another strategy may have left.
                CommonExtensions.DisposeAndNull(ref buffer.intermediateTexture);

                // No MSAA, no SSAA: render to ResolvedTarget directly as well as texture that can be displayed by user
                TargetHelper.EnsureMultisampledTarget(buffer: buffer,
                    texture: ref buffer.renderTexture,
                    view: ref buffer.renderTargetView,
                    width: description.Width, height: description.Height);

                TargetHelper.EnsureResolvedTarget(buffer: buffer, description);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override RenderTargetView GetOutputView(RenderTargetBuffer buffer) { return buffer.renderTargetView; }
        }

        /// <summary>
        /// renderTexture has the buffer's sample count at full size, and ResolveMultisampled folds
        /// it into the same-size resolvedTexture.
        /// </summary>
        private class MsaaResolveStrategy : ResolveStrategy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Resolve(RenderTargetBuffer buffer)
            {
                // Perform MSAA downsampling
                buffer.ResolveMultisampled(
                    buffer.renderTexture,
                    buffer.resolvedTexture);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Configure(RenderTargetBuffer buffer,
                RenderTargetDescription description)
            {
                CommonExtensions.DisposeAndNull(ref buffer.intermediateTexture);

                TargetHelper.EnsureResolvedTarget(buffer: buffer, description);

                TargetHelper.EnsureSampledTarget(buffer: buffer,
                    texture: ref buffer.renderTexture,
                    view: ref buffer.renderTargetView,
                    width: description.Width,
                    height: description.Height,
                    sampleCount: buffer.GetSampleDescription().Count);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override RenderTargetView GetOutputView(RenderTargetBuffer buffer) { return buffer.renderTargetView; }
        }

        /// <summary>
        /// renderTexture is single-sample at the description's start size; DrawTextureToTarget
        /// draws it into resolvedTargetView at the final size, which is where the downsampling
        /// happens.
        /// </summary>
        private class SsaaResolveStrategy : ResolveStrategy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Resolve(RenderTargetBuffer buffer)
            {
                // Perform SSAA downsampling
                buffer.DrawTextureToTarget(buffer.renderTexture,
                    buffer.resolvedTargetView);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Configure(RenderTargetBuffer buffer,
                RenderTargetDescription description)
            {
                CommonExtensions.DisposeAndNull(ref buffer.intermediateTexture);

                (int startWidth, int startHeight) = description.GetStartSize();

                TargetHelper.EnsureResolvedTarget(buffer: buffer, description);

                TargetHelper.EnsureMultisampledTarget(buffer: buffer,
                    texture: ref buffer.renderTexture,
                    view: ref buffer.renderTargetView,
                    width: startWidth, height: startHeight);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override RenderTargetView GetOutputView(RenderTargetBuffer buffer) { return buffer.renderTargetView; }
        }

        /// <summary>
        /// Two steps per frame: the multisampled renderTexture at start size is resolved into
        /// intermediateTexture of the same size, which is then drawn into the final-size resolved
        /// target.
        /// </summary>
        private class MsaaSsaaResolveStrategy : ResolveStrategy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Resolve(RenderTargetBuffer buffer)
            {
                // Perform MSAA downsampling
                buffer.ResolveMultisampled(
                    buffer.renderTexture,
                    buffer.intermediateTexture);

                // Perform SSAA downsampling
                buffer.DrawTextureToTarget(
                    buffer.intermediateTexture,
                    buffer.resolvedTargetView);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Configure(RenderTargetBuffer buffer,
                RenderTargetDescription description)
            {
                (int startWidth, int startHeight) = description.GetStartSize();

                TargetHelper.EnsureResolvedTarget(buffer: buffer, description);

                TargetHelper.EnsureSampledTarget(buffer: buffer,
                    texture: ref buffer.renderTexture,
                    view: ref buffer.renderTargetView,
                    width: startWidth,
                    height: startHeight, sampleCount: buffer.GetSampleDescription().Count);

                // Only this strategy keeps intermediateTexture; it is sized to the start size so
                // the first resolve step writes into a texture the same size as renderTexture.
                TargetHelper.EnsureTexture(buffer: buffer,
                    texture: ref buffer.intermediateTexture,
                    width: startWidth, height: startHeight);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override RenderTargetView GetOutputView(RenderTargetBuffer buffer) { return buffer.renderTargetView; }
        }

        /// <summary>
        /// One instance of each strategy serves every buffer, which works because the strategies
        /// keep all their state in the buffer passed to them.
        /// </summary>
        private static readonly SimpleResolveStrategy simpleStrategy;
        private static readonly MsaaResolveStrategy msaaStrategy;
        private static readonly SsaaResolveStrategy ssaaStrategy;
        private static readonly MsaaSsaaResolveStrategy msaaSsaaStrategy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RenderTargetBuffer()
        {
            simpleStrategy = new SimpleResolveStrategy();
            msaaStrategy = new MsaaResolveStrategy();
            ssaaStrategy = new SsaaResolveStrategy();
            msaaSsaaStrategy = new MsaaSsaaResolveStrategy();
        }
    }
}

using System;
using System.Runtime.CompilerServices;
using TelteRel.Core.DirectX.RenderTargetManagement;
using TelteRel.Core.Interaction;
using TelteRel.Core.WpfRendering;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Interaction;
using JetBrains.Annotations;
using InteractionListeners;
using InteractionBindings;
using ReadbackRendering;
using SharedTextureRendering;
using XZ1UqAcv5k69w7SfjM2;

namespace TelteRel.Core.DataManagement
{
    [PublicAPI]
    public class DrawingContextFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetWpfDrawingContext(
            Action contextPresentationChangedHandler,
            IImageSourceInitializer imageSourceInitializer,
            DataPresentationCore dataPresentationCore,
            out WpfRenderingContext renderingContext,
            out ActionController actionController,
            out PickingContext pickingContext)
        {
            var presentationTracker = new PresentationTracker(
                contextPresentationChangedHandler);

            renderingContext = new WpfRenderingContext(
                dataPresentationCore,
                new SharedTextureRenderer(
                    dataPresentationCore._directX.RenderCore,
                    imageSourceInitializer,
                    presentationTracker,
                    dataPresentationCore._directX.DevicesObtainer),
                presentationTracker);

            InitializeInteraction(renderingContext, dataPresentationCore, out actionController, out pickingContext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetWinFormDrawingContext(
            Action contextPresentationChangedHandler,
            IntPtr controlHandle,
            DataPresentationCore dataPresentationCore,
            RenderTargetDescription renderTargetDescription,
            out RenderingContext renderingContext,
            out ActionController actionController,
            out PickingContext pickingContext)
        {
            var presentationTracker = new PresentationTracker(
                contextPresentationChangedHandler);

            renderingContext = new RenderingContext(
                dataPresentationCore,
                new SwapChainRenderingManager(
                    controlHandle,
                    dataPresentationCore._directX.RenderCore,
                    renderTargetDescription,
                    presentationTracker,
                    dataPresentationCore._directX.DevicesObtainer),
                presentationTracker);

            InitializeInteraction(renderingContext, dataPresentationCore, out actionController, out pickingContext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitializeInteraction(
            [NotNull] RenderingContext renderingContext,
            [NotNull] DataPresentationCore dataPresentationCore,
            [NotNull] out ActionController actionController,
            [NotNull] out PickingContext pickingContext)
        {
            pickingContext = new PickingContext(dataPresentationCore, renderingContext);

            var interactionContext = new InteractionContextCreationArgument(
                renderingContext.View,
                renderingContext.SelectionRectangle,
                renderingContext.resultInfoSource,
                dataPresentationCore);

            var interactionResolver = new InteractionResolver();

            actionController = new ActionController(
                new ChartEventListener(interactionContext, interactionResolver),
                pickingContext,
                renderingContext.MapFromClipSpace,
                renderingContext.View,
                renderingContext.resultInfoSource,
                dataPresentationCore,
                interactionResolver);

            dataPresentationCore.RenderingContextManager.Add(renderingContext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SnapshotContext GetBitmapDrawingContext(DataPresentationCore dataPresentationCore, RenderTargetDescription renderTargetDescription, Action contextPresentationChangedHandler)
        {
            var presentationTracker = new PresentationTracker(
                contextPresentationChangedHandler);

            var snapshotContext = new SnapshotContext(
                dataPresentationCore,
                new ReadbackRenderer(
                    dataPresentationCore._directX.RenderCore,
                    renderTargetDescription,
                    presentationTracker,
                    dataPresentationCore._directX.DevicesObtainer),
                presentationTracker);

            dataPresentationCore.RenderingContextManager.Add(snapshotContext);
            return snapshotContext;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Release([NotNull] RenderingContext renderingContext)
        {
            renderingContext.dataPresentation.RenderingContextManager.Remove(renderingContext);
            renderingContext.renderTargetManager.Dispose();
        }
    }
}

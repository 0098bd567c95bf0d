/*
 * Builds rendering contexts for three outputs: a WPF shared texture, a window handle with a swap
 * chain, and an off-screen readback bitmap. Each context gets its own PresentationTracker wrapping
 * the caller's change handler. The WPF and WinForms paths then run InitializeInteraction, which
 * creates the picking context, registers mouse and wheel bindings, builds an ActionController and
 * adds the context to the core's RenderingContextManager. The snapshot path adds its context to
 * that manager directly, without any interaction. Release undoes the registration and disposes the
 * renderer, and RenderingContext.Dispose calls it.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Core.DirectX.RenderTargetManagement;
using TelteRel.Core.Interaction;
using TelteRel.Core.Interaction.Contexts;
using TelteRel.Core.WpfRendering;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Interaction;
using JetBrains.Annotations;
using Contexts.AxisZoom;
using Contexts.Pan2D;
using Contexts.WheelZoom;
using InteractionListeners;
using InteractionBindings;
using Motion3D.Pan;
using Motion3D.Rotate;
using Motion3D.Zoom;
using ReadbackRendering;
using SharedTextureRendering;
using SwapChainRendering;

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
            // One tracker instance goes to both the renderer and the context, so both report
            // changes through the single caller handler.
            var presentationTracker = new PresentationTracker(
                contextPresentationChangedHandler);

            // The WPF context is later passed where a RenderingContext is expected, so interaction
            // setup is shared with the WinForms path.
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
            // Created before the ActionController, which takes it as an argument.
            pickingContext = new PickingContext(dataPresentationCore, renderingContext);

            var interactionContext = new InteractionContextCreationArgument(
                renderingContext.View,
                renderingContext.SelectionRectangle,
                renderingContext.resultInfoSource,
                dataPresentationCore);

            // Each context gets a fresh resolver, so bindings registered here belong to this
            // context only.
            var interactionResolver = new InteractionResolver();

            // The resolver is filled before the event listener and the action controller receive
            // it.
            RegisterInteractions(interactionResolver, renderingContext.View);

            actionController = new ActionController(
                new ChartEventListener(interactionContext, interactionResolver),
                pickingContext,
                renderingContext.MapFromClipSpace,
                renderingContext.View,
                renderingContext.resultInfoSource,
                dataPresentationCore,
                interactionResolver);

            // Registration comes last, after interaction is wired. Release removes the context
            // again.
            dataPresentationCore.RenderingContextManager.Add(renderingContext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RegisterInteractions(IInterctionResolver interactionResolver, ContextView contextView)
        {
            // The first argument selects the binding set: true entries create 2D contexts and
            // false entries create 3D camera motions. The same button therefore acts differently
            // per set. For example, the left button pans in 2D and rotates the 3D camera.
            interactionResolver.RegisterContextCreator(true, new Hotkeys(MouseMask.Left, KeyboardMask.None), arg => new PanContext2D(arg.ContextView));
            interactionResolver.RegisterContextCreator(true, new Hotkeys(MouseMask.Right, KeyboardMask.None), arg => new ZoomRect2DContext(arg));
            interactionResolver.RegisterContextCreator(true, new Hotkeys(MouseMask.Middle, KeyboardMask.None), arg => new AxisZoomContext(arg.ContextView));
            interactionResolver.RegisterContextCreator(false, new Hotkeys(MouseMask.Left, KeyboardMask.None), arg => new Rotate3DMotion(arg.ContextView.Camera3D));
            interactionResolver.RegisterContextCreator(false, new Hotkeys(MouseMask.Right, KeyboardMask.None), arg => new Pan3DMotion(arg.ContextView.Camera3D, arg.ScreenRatioInfo));
            interactionResolver.RegisterContextCreator(false, new Hotkeys(MouseMask.Middle, KeyboardMask.None), arg => new Zoom3DMotion(arg.ContextView.Camera3D));

            // One wheel action instance is registered under both flags, so wheel zoom uses the
            // same object in 2D and 3D.
            var wheelZoomAction = new WheelZoomAction(contextView);
            interactionResolver.RegisterShortAction(true, KeyboardMask.None, ShotInteractionsActionTypes.MouseWheel, wheelZoomAction);
            interactionResolver.RegisterShortAction(false, KeyboardMask.None, ShotInteractionsActionTypes.MouseWheel, wheelZoomAction);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SnapshotContext GetBitmapDrawingContext(DataPresentationCore dataPresentationCore, RenderTargetDescription renderTargetDescription, Action contextPresentationChangedHandler)
        {
            var presentationTracker = new PresentationTracker(
                contextPresentationChangedHandler);

            // No InitializeInteraction call here, so a snapshot context has no picking context or
            // ActionController.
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
            // The context leaves the manager before its renderer is disposed.
            renderingContext.dataPresentation.RenderingContextManager.Remove(renderingContext);
            renderingContext.renderTargetManager.Dispose();
        }
    }
}

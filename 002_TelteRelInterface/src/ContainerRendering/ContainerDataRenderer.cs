/*
 * Draws a RenderContainer through a line renderer held in one RenderArgument that is reused across
 * passes. The constructor creates the renderer and has the container initialize its resources
 * against it. Each opaque pass stores the current viewport in the argument and draws only in 2D
 * mode. Pickmap and translucent passes draw nothing, and Dispose hands resource release back to
 * the container.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.Container;
using LineRendering;
using RenderArguments;

namespace ContainerRendering
{
    internal class ContainerDataRenderer : BaseDataRenderer<RenderContainer>
    {
        /// <summary>
        /// The same argument object goes to every Render2D call; only its Viewport changes between
        /// passes.
        /// </summary>
        private RenderArgument containerVertexConsumerProduct;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContainerDataRenderer(
            RenderContainer renderData, 
            int dataIndex,
            PresenterCreationArg presenterCreationArg) 
            : base(renderData, dataIndex, presenterCreationArg)
        {
            containerVertexConsumerProduct = new RenderArgument();
            
            containerVertexConsumerProduct.Renderer = 
                new LineRenderer(ShaderAdaptersManager, PresenterCreationArg.ChartCore);
            
            // Must follow the Renderer assignment, because the container initializes against that
            // renderer.
            renderData.InitializeResources(containerVertexConsumerProduct.Renderer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderPickmap(DrawCallInfo info) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderOpaque(DrawCallInfo info)
        {
            // The viewport is stored before the mode check, so it is updated even in 3D mode,
            // where nothing is drawn.
            containerVertexConsumerProduct.Viewport = info.Viewport;
            
            if (info.Mode2D)
                RenderData.Render2D(containerVertexConsumerProduct);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderTranslucent(DrawCallInfo info) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose() => RenderData.FreeResources();
    }
}

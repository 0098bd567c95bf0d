/*
 * Collects translucent renderers registered during the opaque pass, each with the view-space Z of
 * a given position, and draws them in RenderTranslucentEntries. Without order-independent
 * transparency it sorts by descending depth and draws each entry twice, with front faces culled
 * and then with back faces culled. With it enabled, it sorts by ascending depth and draws each
 * entry once into the bound OIT buffer between enable and disable calls.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface.Data;
using ChartRendering;
using RenderStates;

namespace TranslucentSorting
{
    internal class TranslucentRegistrar : ITranslucentRendererRegistrar
    {
        #region Fields :
        private readonly RenderStateCache _device;
        private readonly System.Collections.Generic.List<TranslucentEntry> _translucentInfos;
        private readonly ShaderAdaptersManager _shaderAdaptersManager;
        private Matrix4F _viewTransform;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TranslucentRegistrar(RenderStateCache device, ShaderAdaptersManager shaderAdaptersManager)
        {
            _translucentInfos = new List<TranslucentEntry>();
            _device = device;
            _shaderAdaptersManager = shaderAdaptersManager;
        }
        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RenderTranslucentEntries(ref Matrix4F viewTransform, DrawCallInfo drawCallInfo, ChartRendererBase renderTarget)
        {
            // With no entries the method returns without changing any device state.
            _viewTransform = viewTransform;
            if (_translucentInfos.Count == 0)
            {
                return;
            }
            if (!renderTarget.IsOitEnabled)
            {
                _device.SetBlendState(BlendStateType.Enabled);
                // Entries with larger Z are drawn first.
                _translucentInfos.Sort(_comparerTranspNoOit);
                foreach (var translucentInfo in _translucentInfos)
                {
                    // Culling front faces first draws each object's far side, then culling back
                    // faces draws its near side over it; the draw info's CullMode mirrors the
                    // rasterizer so the renderer knows which pass it is in, and stays at Back
                    // afterwards.
                    _device.SetRasterizerState(RasterizerType.FillSolidMultisampledCullFront);
                    drawCallInfo.CullMode = CullMode.Front;

                    translucentInfo.Renderer.RenderTranslucent(drawCallInfo);
                    _device.SetRasterizerState(RasterizerType.FillSolidMultisampledCullBack);
                    drawCallInfo.CullMode = CullMode.Back;
                    translucentInfo.Renderer.RenderTranslucent(drawCallInfo);
                }
                return;
            }
            //Render acceleration structure 
            _translucentInfos.Sort(_comparerTransp);
            // Binding the buffer and enabling OIT must be paired with the disable and unbind that
            // follow the loop.
            renderTarget.BindOitBuffer();
            _shaderAdaptersManager.EnableOit();
            foreach (var translucentInfo in _translucentInfos)
            {
                translucentInfo.Renderer.RenderTranslucent(drawCallInfo);
            }

            _shaderAdaptersManager.DisableOit();

            renderTarget.UnbindOitBuffer();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddForTranslucentRendering(ITranslucentRenderer translucentRenderer, Vector3F position)
        {
            // Depth is the Z component of the position multiplied by the stored view transform.
            _translucentInfos.Add(new TranslucentEntry(translucentRenderer, (position * _viewTransform).Z));

        }
        #endregion
        #region Sorting comparers


        private static readonly AscendingDepthComparer _comparerTransp = new AscendingDepthComparer();

        private static readonly DescendingDepthComparer _comparerTranspNoOit = new DescendingDepthComparer();

        class DescendingDepthComparer : IComparer<TranslucentEntry>
        {
            #region Methods

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int Compare(TranslucentEntry left, TranslucentEntry right)
            {
                // Negating the comparison reverses the order, so larger depths sort first.
                return -left.Depth.CompareTo(right.Depth);
            }

            #endregion
        }

        class AscendingDepthComparer : IComparer<TranslucentEntry>
        {
            #region Methods
            [MethodImpl(MethodImplOptions.NoInlining)]
            public int Compare(TranslucentEntry left, TranslucentEntry right)
            {
                return left.Depth.CompareTo(right.Depth);
            }
            #endregion

        }

        /// <summary>
        /// Pairs a registered renderer with the depth used to sort it.
        /// </summary>
        private struct TranslucentEntry
        {
            #region Props
            public readonly ITranslucentRenderer Renderer;
            public readonly float Depth;
            #endregion

            #region Constructor
            [MethodImpl(MethodImplOptions.NoInlining)]
            public TranslucentEntry(ITranslucentRenderer renderer, float depth)
            {
                Renderer = renderer;
                Depth = depth;
            }
            #endregion
        }

        #endregion
    }
}

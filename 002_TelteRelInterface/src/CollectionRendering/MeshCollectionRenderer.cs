using System.Runtime.CompilerServices;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Primitives;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.PresentationData.Collections;
using PrimitiveCollectionSurrogates;
using SharpDX.Direct3D11;
using SharpDX.DXGI;

namespace CollectionRendering
{
    /// <summary>
    /// Рендерер коллекции примитивов с инстансингом.
    /// </summary>
    internal class MeshCollectionRenderer : BaseDataRenderer<BasePrimitiveCollection>
    {
        private readonly PrimitiveCollectionSurrogate _collectionSurrogate;
        private readonly PixelConstantBuffer<MaterialParams> _materialConstBuffer;
        private readonly TriangleDataShaderAdapter _triangleDataShaderAdapter;

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MeshCollectionRenderer(BasePrimitiveCollection renderData, int dataIndex,
            PresenterCreationArg presenterCreationArg, PrimitiveCollectionSurrogate collectionSurrogate)
            : base(renderData, dataIndex, presenterCreationArg)
        {
            _collectionSurrogate = collectionSurrogate;
            _materialConstBuffer = ShaderAdaptersManager.CommonShaderAdapter.MaterialConstBuffer;
            _triangleDataShaderAdapter = ShaderAdaptersManager.TriangleDataShaderAdapter;
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderPickmap(DrawCallInfo drawCallInfo)
        {
            _triangleDataShaderAdapter.SetInstancingShadersAndLayoutDirectColorPicking();
            MeshDataSurrogate meshDataSurrogate = _collectionSurrogate.Meshes.DataSurrogate;
            RenderInternal(PickIndexVbb, meshDataSurrogate);
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderOpaque(DrawCallInfo drawCallInfo)
        {
            MaterialParams materialParams = new MaterialParams(RenderData.Material, 1.0f);
            _materialConstBuffer.Set(ref materialParams);
            _triangleDataShaderAdapter.SetInstansingShadersAndLayoutLightOn();
            MeshDataSurrogate meshDataSurrogate = _collectionSurrogate.Meshes.DataSurrogate;
            InputAssembler.SetVertexBuffers(2, meshDataSurrogate.NormalsVbb);
            RenderInternal(_collectionSurrogate.GetVertexBinding(), meshDataSurrogate);
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderTranslucent(DrawCallInfo drawCallInfo)
        {
            RenderOpaque(drawCallInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderInternal(in VertexBufferBinding colorVertexBufferBinding, MeshDataSurrogate meshDataSurrogate) 
        {
            InputAssembler.PrimitiveTopology = SharpDX.Direct3D.PrimitiveTopology.TriangleList;
            InputAssembler.SetVertexBuffers(0, meshDataSurrogate.PositionsVbb);
            InputAssembler.SetVertexBuffers(1, colorVertexBufferBinding);
            InputAssembler.SetIndexBuffer(meshDataSurrogate.IndexBuffer, Format.R32_UInt, 0);
            (ShaderResourceView internalSrv, ShaderResourceView externalSrv) surrogateSrvs = _collectionSurrogate.GetTransformViews();
            Context.VertexShader.SetShaderResource(0, surrogateSrvs.internalSrv);
            Context.VertexShader.SetShaderResource(1, surrogateSrvs.externalSrv);
            Context.DrawIndexedInstanced(meshDataSurrogate.IndicesCount, _collectionSurrogate.TransformCount, 0, 0, 0);
        }
    }
}

using System.Runtime.CompilerServices;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.DataReaders;
using TelteRel.ValueData.DataReaders;
using TelteRel.ValueData.PresentationData;
using OitShaderStages;
using SharpDX.Direct3D;
using SharpDX.DXGI;
using ValueSurfaceRendering;

namespace ValueSurfacePresenters
{
    internal class ValueSurfacePresenter : BaseDataRenderer<ValueSurface>
    {
        private readonly ColorMapContainerSurrogateTracker colorMapTracker;
        private readonly PositionBaseSurrogateReaderTracker<ValueSurface, ValueSurfaceSurrogate, IValueSurfaceDataWriter, IDataReader<IValueSurfaceDataWriter>> positionTracker;
        private readonly OitShaderStage surfaceShaderStage;
        private readonly TriangleDataShaderAdapter triangleDataShaderAdapter;
        private readonly CommonShaderAdapter commonShaderAdapter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ValueSurfacePresenter(ValueSurface surface, int dataIndex, PresenterCreationArg creationArg,
            ColorMapContainerSurrogateTracker colorMapTracker,
            PositionBaseSurrogateReaderTracker<ValueSurface, ValueSurfaceSurrogate, IValueSurfaceDataWriter, IDataReader<IValueSurfaceDataWriter>> positionTracker)
            : base(surface, dataIndex, creationArg)
        {
            this.colorMapTracker = colorMapTracker;
            this.positionTracker = positionTracker;
            surfaceShaderStage = ShaderAdaptersManager.GetShaderAdapter<OitShaderStage>();
            triangleDataShaderAdapter = ShaderAdaptersManager.TriangleDataShaderAdapter;
            commonShaderAdapter = ShaderAdaptersManager.CommonShaderAdapter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderPickmap(DrawCallInfo drawCallInfo)
        {
            ValueSurfaceSurrogate surrogate = positionTracker.Surrogate;
            if (surrogate == null)
            {
                return;
            }

            triangleDataShaderAdapter.SetLayout3DAndShadersDirectColor();
            surrogate.GetPositionVbb(out var positions);
            InputAssembler.SetVertexBuffers(0, positions);
            InputAssembler.SetVertexBuffers(1, PickIndexVbb);
            InputAssembler.SetVertexBuffers(2, surrogate.GetSecondaryPositionVertexBinding());
            DrawSurface(surrogate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderOpaque(DrawCallInfo drawCallInfo)
        {
            RenderWithValues();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderTranslucent(DrawCallInfo drawCallInfo)
        {
            RenderWithValues();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderWithValues()
        {
            ValueSurfaceSurrogate surrogate = positionTracker.Surrogate;
            if (surrogate == null)
            {
                return;
            }

            MaterialParams materialParams = new MaterialParams(RenderData.Material, RenderData.Opacity);
            commonShaderAdapter.MaterialConstBuffer.Set(ref materialParams);
            ColorMaskParams colorMaskParams = new ColorMaskParams(RenderData.HighlightColor);
            commonShaderAdapter.SetupColorMaskParams(ref colorMaskParams);
            commonShaderAdapter.SetupDefaultDenormalizationInfo();
            ValueSurfaceDataReader reader = RenderData.Reader;
            var valueRange = (reader as UniformValueSurfaceDataReader)?.ValueRange
                             ?? (reader as StructuredValueSurfaceDataReader)?.ValueRange
                             ?? (reader as IrregularValueSurfaceDataReader)?.ValueRange
                             ?? (reader as DefaultValueSurfaceDataReader)?.ValueRange;
            colorMapTracker.SetupRenderSettings(valueRange);

            surfaceShaderStage.Set();
            surrogate.GetPositionVbb(out var positions);
            InputAssembler.SetVertexBuffers(0, positions);
            InputAssembler.SetVertexBuffers(1, surrogate.GetValuesVertexBinding());
            InputAssembler.SetVertexBuffers(2, surrogate.GetVertexMaskBinding());
            InputAssembler.SetVertexBuffers(3, surrogate.GetSecondaryPositionVertexBinding());
            DrawSurface(surrogate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawSurface(ValueSurfaceSurrogate surrogate)
        {
            ValueSurfaceDataReader reader = RenderData.Reader;

            if (RenderData.PresentationType != ValueSurfacePresentationType.Wireframe)
            {
                InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
                InputAssembler.SetIndexBuffer(surrogate.GetIndexBuffer(), Format.R32_UInt, 0);
                Context.DrawIndexed(reader.IndexCount, 0, 0);
            }

            if (RenderData.PresentationType != ValueSurfacePresentationType.Solid && reader.WireframeIndexCount > 0)
            {
                InputAssembler.PrimitiveTopology = PrimitiveTopology.LineList;
                InputAssembler.SetIndexBuffer(surrogate.GetWireframeIndexBuffer(), Format.R32_UInt, 0);
                Context.DrawIndexed(reader.WireframeIndexCount, 0, 0);
            }
        }
    }
}

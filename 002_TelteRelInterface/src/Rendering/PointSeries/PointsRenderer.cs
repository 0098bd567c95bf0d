namespace Rendering.PointSeries
{
    using TelteRel.Core.BaseTypes;
    using TelteRel.Core.BaseTypes.BaseDataTypes;
    using TelteRel.Core.DataManagement;
    using TelteRel.Core.Presenters;
    using TelteRel.Core.Presenters.Misc;
    using TelteRel.Core.RenderingCommon;
    using TelteRel.Core.Shaders;
    using TelteRel.Core.Shaders.CommonShaderAdapters;
    using TelteRel.Interface.DataReaders;
    using TelteRel.Interface.PresentationData;
    using TelteRel.Interface.Utilities;
    using SharpDX.Direct3D;
    using SharpDX.Direct3D11;
    using Data.PointSurrogates;

    internal class PointsRenderer : BaseDataRenderer<SingleColorPoints>
    {
        private readonly PositionBaseSurrogateReaderTracker<SingleColorPoints, PositionSurrogate, IPositionMaskDataWriter, IDataReader<IPositionMaskDataWriter>> positionTracker;
        private readonly PointsSurrogate pointsSurrogate;
        private readonly SeriesShaderAdapter shaderAdapter;

        public PointsRenderer(SingleColorPoints points, int dataIndex, PresenterCreationArg creationArg, PointsSurrogate surrogate, PositionBaseSurrogateReaderTracker<SingleColorPoints, PositionSurrogate, IPositionMaskDataWriter, IDataReader<IPositionMaskDataWriter>> tracker) : base(points, dataIndex, creationArg)
        {
            shaderAdapter = ShaderAdaptersManager.SeriesShaderAdapter;
            pointsSurrogate = surrogate;
            positionTracker = tracker;
        }

        public override void RenderPickmap(DrawCallInfo drawInfo)
        {
            DrawPoints(drawInfo, PickIndexVbb);
        }

        public override void RenderOpaque(DrawCallInfo drawInfo)
        {
            DrawPoints(drawInfo, pointsSurrogate.GetColorBinding());
        }

        public override void RenderTranslucent(DrawCallInfo drawInfo)
        {
            if (drawInfo.CullMode == TelteRel.Core.RenderingCommon.CullMode.Back)
            {
                DrawPoints(drawInfo, pointsSurrogate.GetColorBinding());
            }
        }

        private void DrawPoints(DrawCallInfo drawInfo, VertexBufferBinding colorBinding)
        {
            var surrogate = positionTracker.Surrogate;

            if (surrogate == null)
            {
                return;
            }

            InputAssembler.PrimitiveTopology = PrimitiveTopology.PointList;

            VertexBufferBinding positionBinding;
            surrogate.GetPositionVbb(out positionBinding);

            InputAssembler.SetVertexBuffers(0, positionBinding);

            InputAssembler.SetVertexBuffers(1, colorBinding);
            InputAssembler.SetVertexBuffers(2, surrogate.GetVertexMaskBinding());

            var region = surrogate.DrawRegion;
            if (drawInfo.OnTargetObjectScaling > 1)
            {
                shaderAdapter.ConfigureForMarkers(drawInfo.OnTargetObjectScaling.RoundToInt(), MarkerStyle.Square);
            }
            else
            {
                shaderAdapter.ConfigureForNoPattern(1f);
            }

            Context.Draw(region.Count, region.Offset);
        }
    }
}

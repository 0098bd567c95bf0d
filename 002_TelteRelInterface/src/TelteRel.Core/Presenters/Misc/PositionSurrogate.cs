using System;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.DataReaders;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Misc
{
	public class PositionSurrogate : BaseWithBoundsDataSurrogate<PositionMaskDataReader>, IDrawRegionPositionBufferOwner, IPositionMaskDataReaderUpdater
	{
		private readonly CommonShaderAdapter commonShaderAdapter;

		private readonly PositionsBufferWriter positionsWriter;

		private readonly VertexMasksBufferWriter vertexMaskWriter;

		private bool isDrawRegionChanged;

		public DrawRegion DrawRegion { get; private set; }

		public IResourceWriter1D PositionsWriter => positionsWriter;

		public IResourceWriter1D VertexMaskWriter => vertexMaskWriter;

		public PositionSurrogate(PositionMaskDataReader data, SurrogateCreationArg surrogateCreationArg)
			: base(data, surrogateCreationArg)
		{
			commonShaderAdapter = surrogateCreationArg.ChartCore.ShaderAdaptersManager.CommonShaderAdapter;
			positionsWriter = new PositionsBufferWriter(Device, Context, 0);
			vertexMaskWriter = new VertexMasksBufferWriter(Device, Context, 0);
			positionsWriter.LinkedWriter = vertexMaskWriter;
			InitialBoundsCache = new InitialBoundsCache(new SimpleDrawRegionBoundsComputer(this,
				surrogateCreationArg.ChartCore.ShaderAdaptersManager.ComputeShaderAdapter));

			Data.InitializeResources(this);
			positionsWriter.ResetChanges();
			isDrawRegionChanged = false;
			Data.DataChanged += OnDataChanged;
		}

		public void SetDrawRegion(DrawRegion drawRegion)
		{
			DrawRegion = drawRegion;
			isDrawRegionChanged = true;
		}

		public bool GetPositionVbb(out VertexBufferBinding positionsVbb)
		{
			positionsWriter.CheckResource();
			positionsVbb = positionsWriter.VertexBufferBinding;
			return positionsWriter.IsInitialized;
		}

		public VertexBufferBinding GetVertexMaskBinding()
		{
			if (vertexMaskWriter.IsInitialized)
			{
				return vertexMaskWriter.VertexBufferBinding;
			}

			return commonShaderAdapter.DefaultVertexMaskVbb;
		}

		private void OnDataChanged(object sender, IPositionMaskDataWriter writer)
		{
			writer.Write(this);
			if (positionsWriter.ResetChanges() != null || isDrawRegionChanged)
			{
				isDrawRegionChanged = false;
				InitialBoundsCache.RaiseBoundsChanged();
			}
		}

		protected override IDisposable CreateTracker(PositionMaskDataReader renderData)
		{
			return EmptyTracker.Instance;
		}

		protected override void OnDisposing()
		{
			Data.DataChanged -= OnDataChanged;
			positionsWriter.Dispose();
			vertexMaskWriter.Dispose();
		}
	}
}

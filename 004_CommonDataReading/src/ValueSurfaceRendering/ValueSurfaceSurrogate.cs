/*
 * Holds the Direct3D buffers for a value surface and keeps them in step with a
 * ValueSurfaceDataReader. Six buffer writers (positions, neighbor positions, per-vertex values,
 * per-vertex masks, indices and wireframe indices) are sized from the reader and passed to it
 * through InitializeResources. Afterwards, the reader's count events resize them, and its
 * DataChanged event hands over a writer that fills all six. A change in positions also raises a
 * bounds change on the InitialBoundsCache. The getters supply buffers or bindings to renderers,
 * and OnDisposing unsubscribes before it frees the buffers.
 */
using TelteRel.Core.Presenters.Misc;
using TelteRel.ValueData.DataReaders;
using SharpDX.Direct3D11;
using System;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.Utilities;

namespace ValueSurfaceRendering
{
	internal class ValueSurfaceSurrogate : BaseWithBoundsDataSurrogate<ValueSurfaceDataReader>, IPositionBufferOwner
	{
		private readonly CommonShaderAdapter commonShaderAdapter;
		/// <summary>
		/// polygonVertices, neighborPolygonVertices, vertexValuesBufferWriter and
		/// maskValuesBufferWriter are all sized to Data.VertexCount, both at creation and on every
		/// VertexCountChanged, so each keeps one entry per vertex.
		/// </summary>
		private PositionsBufferWriter polygonVertices;
		private PositionsBufferWriter neighborPolygonVertices;
		private ValuesBufferWriter vertexValuesBufferWriter;
		/// <summary>
		/// The two index writers are sized separately, from IndexCount and WireframeIndexCount.
		/// </summary>
		private IndexBufferWriter indexBufferWriter;
		private IndexBufferWriter wireframeIndexBufferWriter;
		private VertexMasksBufferWriter maskValuesBufferWriter;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ValueSurfaceSurrogate(ValueSurfaceDataReader reader, SurrogateCreationArg arg)
			: base(reader, arg)
		{
			commonShaderAdapter = arg.ChartCore.ShaderAdaptersManager.CommonShaderAdapter;

			// Each handler resizes or fills writers that are created just below; all four handlers
			// are detached again in OnDisposing.
			Data.DataChanged += DataChangedHandler;
			Data.VertexCountChanged += VertexCountChangedHandler;
			Data.IndexCountChanged += IndexCountChangedHandler;
			Data.WireframeIndexCountChanged += WireframeIndexCountChangedHandler;

			// The bounds computer is given this surrogate as its IPositionBufferOwner, together
			// with the compute shader adapter.
			InitialBoundsCache = new InitialBoundsCache(new SimpleBoundsComputer(this, arg.ChartCore.ShaderAdaptersManager.ComputeShaderAdapter));

			CreateVertexBuffers();
			CreateIndexBuffers();
			CreateWireframeIndexBuffers();

			// Runs after all three Create methods, since the reader receives the writer instances
			// themselves.
			reader.InitializeResources(polygonVertices, neighborPolygonVertices, vertexValuesBufferWriter, indexBufferWriter, wireframeIndexBufferWriter, maskValuesBufferWriter);
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SharpDX.Direct3D11.Buffer GetIndexBuffer()
		{
			// Buffer is read only after CheckResource on the same writer; the wireframe getter
			// follows the same pattern.
			indexBufferWriter.CheckResource();
			return indexBufferWriter.Buffer;
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SharpDX.Direct3D11.Buffer GetWireframeIndexBuffer()
		{
			wireframeIndexBufferWriter.CheckResource();
			return wireframeIndexBufferWriter.Buffer;
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetPositionVbb(out VertexBufferBinding o)
		{
			// Always returns true; the out binding is copied from the writer after CheckResource.
			polygonVertices.CheckResource();
			o = polygonVertices.VertexBufferBinding;
			return true;
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ref VertexBufferBinding GetSecondaryPositionVertexBinding()
		{
			neighborPolygonVertices.CheckResource();
			// Returns a reference to the writer's binding rather than a copy;
			// GetValuesVertexBinding does the same for the values writer.
			return ref neighborPolygonVertices.VertexBufferBinding;
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		public VertexBufferBinding GetVertexMaskBinding()
		{
			// Unlike the other getters, this one does not call CheckResource. Until the mask
			// writer is initialized, the default mask binding from the common shader adapter is
			// returned instead, so the renderer's slot 2 always receives a binding.
			if (maskValuesBufferWriter.IsInitialized)
				return maskValuesBufferWriter.VertexBufferBinding;

			return commonShaderAdapter.DefaultVertexMaskVbb;
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ref VertexBufferBinding GetValuesVertexBinding()
		{
			vertexValuesBufferWriter.CheckResource();
			return ref vertexValuesBufferWriter.VertexBufferBinding;
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IndexCountChangedHandler(object sender, EventArgs e)
		{
			indexBufferWriter.SetCapacity(Data.IndexCount);
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void VertexCountChangedHandler(object sender, EventArgs e)
		{
			// All four per-vertex writers take the same new count, so a VertexCount of 500 sizes
			// each of them to 500 and keeps them aligned for drawing.
			polygonVertices.SetCapacity(Data.VertexCount);
			neighborPolygonVertices.SetCapacity(Data.VertexCount);
			vertexValuesBufferWriter.SetCapacity(Data.VertexCount);
			maskValuesBufferWriter.SetCapacity(Data.VertexCount);
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void WireframeIndexCountChangedHandler(object sender, EventArgs e)
		{
			wireframeIndexBufferWriter.SetCapacity(Data.WireframeIndexCount);
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DataChangedHandler(object sender, IValueSurfaceDataWriter writer)
		{
			// The reader's writer fills all six writers in one call, receiving them in the same
			// order as InitializeResources did.
			writer.Write(polygonVertices, neighborPolygonVertices, vertexValuesBufferWriter, indexBufferWriter, wireframeIndexBufferWriter, maskValuesBufferWriter);

			//if something changed which can lead to bounds change, we raise this event
			if (polygonVertices.ResetChanges() != null)
				InitialBoundsCache.RaiseBoundsChanged();
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DisposeVertexBuffers()
		{
			CommonExtensions.DisposeAndNull(ref polygonVertices);
			CommonExtensions.DisposeAndNull(ref neighborPolygonVertices);
			CommonExtensions.DisposeAndNull(ref vertexValuesBufferWriter);
			CommonExtensions.DisposeAndNull(ref maskValuesBufferWriter);
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateVertexBuffers()
		{
			polygonVertices = new PositionsBufferWriter(Device, Context, Data.VertexCount);
			neighborPolygonVertices = new PositionsBufferWriter(Device, Context, Data.VertexCount);
			vertexValuesBufferWriter = new ValuesBufferWriter(Device, Context, Data.VertexCount);
			maskValuesBufferWriter = new VertexMasksBufferWriter(Device, Context, Data.VertexCount);
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DisposeWireframeIndexBuffers()
		{
			CommonExtensions.DisposeAndNull(ref wireframeIndexBufferWriter);
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateWireframeIndexBuffers()
		{
			wireframeIndexBufferWriter = new IndexBufferWriter(Device, Context, Data.WireframeIndexCount);
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DisposeIndexBuffers()
		{
			CommonExtensions.DisposeAndNull(ref indexBufferWriter);
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateIndexBuffers()
		{
			indexBufferWriter = new IndexBufferWriter(Device, Context, Data.IndexCount);
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override IDisposable CreateTracker(ValueSurfaceDataReader r)
		{
			// No extra tracker is attached to the reader; the surrogate follows it through the
			// events subscribed in the constructor.
			return EmptyTracker.Instance;
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDisposing()
		{
			base.OnDisposing();

			// Handlers are detached before the buffers are freed, so no event can reach a writer
			// that has already been disposed and set to null.
			Data.DataChanged -= DataChangedHandler;
			Data.WireframeIndexCountChanged -= WireframeIndexCountChangedHandler;
			Data.VertexCountChanged -= VertexCountChangedHandler;
			Data.IndexCountChanged -= IndexCountChangedHandler;

			// Buffers are freed in the order vertex, wireframe, index, after the base class's own
			// disposal.
			DisposeVertexBuffers();
			DisposeWireframeIndexBuffers();
			DisposeIndexBuffers();
		}
	}
}

/*
 * Keeps position, value and vertex mask data from a PositionValueMaskDataReader in three GPU
 * buffer writers sized to the reader's vertex count, and exposes them as vertex buffer bindings.
 * The reader fills the writers once during construction, and later through DataChanged hands over
 * a writer object that rewrites them. Bounds come from a SimpleBoundsComputer over this object,
 * and are only marked changed when the position writer reports changes. The mask buffer may stay
 * uninitialized; its binding then falls back to the shared default mask from CommonShaderAdapter.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.ValueData.DataReaders;
using SharpDX.Direct3D11;

namespace PositionSurrogates
{
    internal class PositionValueMaskSurrogate : BaseWithBoundsDataSurrogate<PositionValueMaskDataReader>, IPositionBufferOwner
    {
        private readonly CommonShaderAdapter _commonShaderAdapter;

        private readonly PositionsBufferWriter _positionsWriter;

        private readonly ValuesBufferWriter _valueWriter;

        private readonly VertexMasksBufferWriter _vertexMaskWriter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PositionValueMaskSurrogate(PositionValueMaskDataReader dataReader, SurrogateCreationArg creationArg)
            : base(dataReader, creationArg)
        {
            _commonShaderAdapter = creationArg.ChartCore.ShaderAdaptersManager.CommonShaderAdapter;

            // All three writers must exist before InitializeResources below, since the reader
            // writes into them there.
            _positionsWriter = new PositionsBufferWriter(Device, Context, dataReader.VertexCount);
            _valueWriter = new ValuesBufferWriter(Device, Context, dataReader.VertexCount);
            _vertexMaskWriter = new VertexMasksBufferWriter(Device, Context, dataReader.VertexCount);

            // Set before the DataChanged subscription, because OnDataChanged uses
            // InitialBoundsCache.
            InitialBoundsCache = new InitialBoundsCache(new SimpleBoundsComputer(this, creationArg.ChartCore.ShaderAdaptersManager.ComputeShaderAdapter));

            dataReader.InitializeResources(_positionsWriter, _valueWriter, _vertexMaskWriter);

            // Only the position and value writers are checked here; the mask writer may stay
            // empty, which GetVertexMaskBinding handles.
            _positionsWriter.CheckResource();
            _valueWriter.CheckResource();

            dataReader.DataChanged += OnDataChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VertexBufferBinding GetVertexMaskBinding()
        {
            if (_vertexMaskWriter.IsInitialized)
            {
                return _vertexMaskWriter.VertexBufferBinding;
            }
            return _commonShaderAdapter.DefaultVertexMaskVbb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ref VertexBufferBinding ValuesBinding()
        {
            // Returns by reference, so callers work on the writer's own binding field rather than
            // a copy.
            return ref _valueWriter.VertexBufferBinding;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDataChanged(object sender, IPositionValueMaskDataWriter writer)
        {
            // All three buffers are rewritten, but only a non-null result from ResetChanges on
            // positions raises a bounds change; edits to values or masks alone leave bounds as
            // they are.
            writer.Write(_positionsWriter, _valueWriter, _vertexMaskWriter);
            if (_positionsWriter.ResetChanges() != null)
            {
                InitialBoundsCache.RaiseBoundsChanged();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override IDisposable CreateTracker(PositionValueMaskDataReader reader)
        {
            // No tracker is needed, since updates arrive through DataChanged instead.
            return EmptyTracker.Instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDisposing()
        {
            // The handler is removed before the writers it uses are disposed.
            base.OnDisposing();
            Data.DataChanged -= OnDataChanged;
            _positionsWriter.Dispose();
            _valueWriter.Dispose();
            _vertexMaskWriter.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetPositionVbb(out VertexBufferBinding vertexBufferBinding)
        {
            // Always returns true, since the position writer is created in the constructor.
            vertexBufferBinding = _positionsWriter.VertexBufferBinding;
            return true;
        }
    }
}

using System;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using ColoredMeshSurrogates;
using TelteRel.Core;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Presenters.Primitives;

using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.Utilities;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.Primitives;

using SharpDX;
using SharpDX.IO;
using SharpDX.Mathematics.Interop;
using SharpDX.Direct3D11;
using SharpDX.Direct3D;
using SharpDX.DXGI;

using Buffer = SharpDX.Direct3D11.Buffer;
using Color = SharpDX.Color;
namespace MultiColorSurrogates
{
    internal class MultiColorPrimitiveSurrogate : BaseWithBoundsDataSurrogate<MultiColorPrimitive>,
        IPositionBufferOwner
    {
        public readonly MeshTracker<MultiColorPrimitive, ColoredMeshDataSurrogate> Meshes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiColorPrimitiveSurrogate(MultiColorPrimitive data, SurrogateCreationArg surrogateCreationArg)
            : base(data, surrogateCreationArg)
        {
            InitialBoundsCache = new InitialBoundsCache(new SimpleBoundsComputer(this, SurrogateCreationArg.ChartCore.ShaderAdaptersManager.ComputeShaderAdapter));

            Meshes = new MeshTracker<MultiColorPrimitive, ColoredMeshDataSurrogate>(data,
                SurrogateCreationArg.ChartCore.SurrogateManager, primitive => primitive.GetMesh(), InitialBoundsCache);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override IDisposable CreateTracker(MultiColorPrimitive renderData)
            => EmptyTracker.Instance;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDisposing()
            => Meshes.Dispose();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetPositionVbb(out VertexBufferBinding positionsVbb)
        {
            ColoredMeshDataSurrogate surrogate = Meshes.DataSurrogate;
            if (surrogate == null)
            {
                positionsVbb = default(VertexBufferBinding);
                return false;
            }
            positionsVbb = surrogate.PositionsVbb;
            return true;
        }
    }
}

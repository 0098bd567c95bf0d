using System;
using System.Runtime.CompilerServices;
using App.Registration.SingleColor;
using TelteRel.Core;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.DataManagement;

using SharpDX;
using SharpDX.IO;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;

using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.Primitives;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.Collections;

using Buffer = SharpDX.Direct3D11.Buffer;
using Color = SharpDX.Color;
namespace TelteRel.Core.Presenters.Primitives
{
    public class SingleColorPrimitiveSurrogate : BaseWithBoundsDataSurrogate<SingleColorPrimitive>, IPositionBufferOwner
    {
        public readonly MeshTracker<SingleColorPrimitive, MeshDataSurrogate> MeshTracker;

        (bool, VertexBufferBinding) colorBinding;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SingleColorPrimitiveSurrogate(SingleColorPrimitive data,
            SurrogateCreationArg surrogateCreationArg)
            : base(data, surrogateCreationArg)
        {
            colorBinding = SharpdxExt.CreateVbbColorValid(Device, Data.Color);
            InitialBoundsCache = new InitialBoundsCache(new SimpleBoundsComputer(this,
                SurrogateCreationArg.ChartCore.ShaderAdaptersManager.ComputeShaderAdapter));

            MeshTracker = new MeshTracker<SingleColorPrimitive, MeshDataSurrogate>(data,
                SurrogateCreationArg.ChartCore.SurrogateManager, e => e.GetMesh(), InitialBoundsCache);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override IDisposable CreateTracker(SingleColorPrimitive renderData)
        {
            return new SurrogateTracker<SingleColorPrimitiveSurrogate, SingleColorPrimitive>(this, SingleColorRegistry.ActionsByKey);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InvalidateColor()
            => colorBinding.Item1 = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDisposing()
        {
            SharpdxExt.DisposeAndNullBuffer(ref colorBinding.Item2);
            MeshTracker.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VertexBufferBinding GetColorBinding()
        {
            if (colorBinding.Item1)
                return colorBinding.Item2;

            var color = SharpDxConverters.ToColor4(Data.Color);
            Context.UpdateSubresource(ref color, colorBinding.Item2.Buffer);
            colorBinding.Item1 = true;
            return colorBinding.Item2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IPositionBufferOwner.GetPositionVbb(out VertexBufferBinding positionsVbb)
        {
            var meshDataSurrogate = MeshTracker.DataSurrogate;
            if (meshDataSurrogate == null)
            {
                positionsVbb = new VertexBufferBinding();
                return false;
            }
            
            positionsVbb = meshDataSurrogate.PositionsVbb;
            return true;
        }
    }
}

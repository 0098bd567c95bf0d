using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using InstancedBoundsComputers;
using TelteRel.Core;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.BaseTypes.BaseUtilTypes;

using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Primitives;

using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.Utilities;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.Collections;

using SharpDX;
using SharpDX.IO;
using SharpDX.Mathematics.Interop;
using SharpDX.Direct3D11;
using SharpDX.Direct3D;
using SharpDX.DXGI;

using Buffer = SharpDX.Direct3D11.Buffer;
using Color = SharpDX.Color;
namespace PrimitiveCollectionSurrogates
{
    internal abstract class PrimitiveCollectionSurrogate : BaseWithBoundsDataSurrogate<BasePrimitiveCollection>,
        IInstansingPositionBufferOwner
    {
        public readonly MeshTracker<BasePrimitiveCollection, MeshDataSurrogate> Meshes;
        public int TransformCount;
        private ShaderResourceView worldMatricesSrv;
        private ShaderResourceView inverseMatricesSrv;

        public abstract bool IsInstanced();

        public abstract ref VertexBufferBinding GetVertexBinding();

        public abstract IDisposable BindTracker(IPresentationTracker tracker);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected PrimitiveCollectionSurrogate(BasePrimitiveCollection data,
            SurrogateCreationArg surrogateCreationArg) : base(data, surrogateCreationArg)
        {
            InitialBoundsCache = new InitialBoundsCache(new InstancedBoundsComputer(this,
                surrogateCreationArg.ChartCore.ShaderAdaptersManager.ComputeShaderAdapter));

            Meshes = new MeshTracker<BasePrimitiveCollection, MeshDataSurrogate>(
                data, surrogateCreationArg.ChartCore.SurrogateManager, collection => collection.GetMesh(), InitialBoundsCache);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public (ShaderResourceView WorldMatrices, ShaderResourceView InverseMatrices) GetTransformViews()
        {
            if (worldMatricesSrv == null)
            {
                worldMatricesSrv = SharpdxExt.CreateStructuredSrv(Device, Data.Transforms);
                TransformCount = Data.Transforms.Length;

                int count = Data.Transforms.Length;
                using (var pooledInverseMatricesWrapper = PooledArray<Matrix4F>.Rent(count))
                {
                    var transposinator = ParallelMatrixInverter.CreateDefault();
                    transposinator.InvertAll(Data.Transforms, pooledInverseMatricesWrapper.Array);
                    unsafe
                    {
                        fixed (Matrix4F* inverseTransformArrayPtr = pooledInverseMatricesWrapper.Array)
                            inverseMatricesSrv = SharpdxExt.CreateStructuredSrv(Device, inverseTransformArrayPtr, count);
                    }
                }
            }

            return (worldMatricesSrv, inverseMatricesSrv);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseTransformViews()
        {
            CommonExtensions.DisposeAndNull(ref worldMatricesSrv);
            CommonExtensions.DisposeAndNull(ref inverseMatricesSrv);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InvalidateBuffers()
        {
            ReleaseTransformViews();
            InitialBoundsCache.RaiseBoundsChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDisposing()
        {
            base.OnDisposing();
            Meshes.Dispose();
            ReleaseTransformViews();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IInstansingPositionBufferOwner.GetPositionVbb(out VertexBufferBinding positionsVbb,
            out ShaderResourceView modelMatricesSrv)
        {
            var meshDataSurrogate = Meshes.DataSurrogate;
            if (meshDataSurrogate == null)
            {
                positionsVbb = default(VertexBufferBinding);
                modelMatricesSrv = null;
                return false;
            }
            var (computedShaderResourceView, _) = GetTransformViews();
            positionsVbb = meshDataSurrogate.PositionsVbb;
            modelMatricesSrv = computedShaderResourceView;
            return true;
        }

        private struct ParallelMatrixInverter
        {
            private static readonly ParallelOptions parallelOptions =
                new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount };
            private Matrix4F[] source;
            private Matrix4F[] target;
            private int chunkSize;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static ParallelMatrixInverter CreateDefault()
                => default(ParallelMatrixInverter);

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void InvertAll(Matrix4F[] matrices,
                Matrix4F[] inverses)
            {
                source = matrices;
                target = inverses;
                int val = parallelOptions.MaxDegreeOfParallelism;
                chunkSize = matrices.Length / val;
                if (chunkSize == 0)
                {
                    chunkSize = matrices.Length;
                    InvertChunk(0);
                }
                else
                {
                    if (matrices.Length % val != 0)
                    {
                        chunkSize++;
                        val = MathExt.GetBiggerOrEqualMultiplier(matrices.Length, chunkSize);
                    }

                    Parallel.For(0, val, parallelOptions, InvertChunk);
                }

                source = null;
                target = null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void InvertChunk(int chunkIndex)
            {
                Matrix4F[] matrices = source;
                Matrix4F[] invertedMatrices = target;
                int start = chunkIndex * chunkSize;
                for (int end = Math.Min(start + chunkSize, matrices.Length), i = start; i < end; i++)
                    Matrix4F.InvertRef(ref matrices[i], out invertedMatrices[i]);
            }
        }
    }
}

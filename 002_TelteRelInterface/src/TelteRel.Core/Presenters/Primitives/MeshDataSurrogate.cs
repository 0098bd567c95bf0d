using System;
using System.Runtime.CompilerServices;
using App.Meshes;
using TelteRel.Core;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX.Utils;

using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.Utilities;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.Primitives;

using SharpDX;
using SharpDX.IO;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;

using Buffer = SharpDX.Direct3D11.Buffer;
using Color = SharpDX.Color;
namespace TelteRel.Core.Presenters.Primitives
{
    public class MeshDataSurrogate : BaseDataSurrogate<Mesh>, IPositionBufferOwner
    {
        private static readonly Func<Mesh, (Vector3F[], Vector3F[], int[], int[])> meshAccessor = MeshAccessor.GetMeshAccessor();

        public VertexBufferBinding PositionsVbb;

        public readonly VertexBufferBinding NormalsVbb;

        public readonly Buffer IndexBuffer;

        public readonly Buffer AlternateIndexBuffer;

        public readonly int IndicesCount;

        public readonly int AlternateIndicesCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MeshDataSurrogate(Mesh data, SurrogateCreationArg surrogateCreationArg)
            : base(data, surrogateCreationArg)
        {
            var (vertices, normals, indices, alternateIndices) = meshAccessor(Data);
            PositionsVbb = SharpdxExt.CreateVbbPosition(Device, vertices);
            IndexBuffer = SharpdxExt.CreateIndexBuffer(Device, indices);
            NormalsVbb = normals != null ? SharpdxExt.CreateVbb(Device, normals) :
                new VertexBufferBinding(surrogateCreationArg.ChartCore.ShaderAdaptersManager.NormalsShaderAdapter.CalculateNormals(PositionsVbb.Buffer, IndexBuffer), 12, 0);
            AlternateIndexBuffer = SharpdxExt.CreateIndexBuffer(Device, alternateIndices);

            IndicesCount = indices.Length;
            AlternateIndicesCount = alternateIndices.Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override IDisposable CreateTracker(Mesh renderData)
            => EmptyTracker.Instance;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDisposing()
        {
            PositionsVbb.Buffer.Dispose();
            NormalsVbb.Buffer?.Dispose();
            IndexBuffer.Dispose();
            AlternateIndexBuffer.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IPositionBufferOwner.GetPositionVbb(out VertexBufferBinding positionsVbb)
        {
            positionsVbb = PositionsVbb;
            return true;
        }
    }
}

using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;
using TelteRel.Interface.Geometry;
using TelteRel.Interface.Utilities;
using SharpDX.Direct3D11;
using System;
using System.Runtime.CompilerServices;
using TextureMeshAccessors;
using Buffer = SharpDX.Direct3D11.Buffer;
using Device = SharpDX.Direct3D11.Device;

namespace TelteRel.Core.Presenters.Raster
{
    /// <summary>
    /// Outer geometry + all dx renderable resources.
    /// </summary>
    public class TextureGeometrySurrogate : BaseWithBoundsDataSurrogate<TextureGeometry>, IPositionBufferOwner
    {
        private TextureMeshDataContainer _manager;
        private bool _isUpdated;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextureGeometrySurrogate(TextureGeometry data, SurrogateCreationArg surrogateCreationArg)
            : base(data, surrogateCreationArg)
        {
            Data.MeshChanged += DataOnMeshChanged;

            _manager = new TextureMeshDataContainer(Device);
            InitialBoundsCache = new InitialBoundsCache(
                new SimpleBoundsComputer(
                    this,
                    surrogateCreationArg
                        .ChartCore
                        .ShaderAdaptersManager
                        .ComputeShaderAdapter));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DataOnMeshChanged(object sender, EventArgs e)
        {
            _isUpdated = false;
            InitialBoundsCache.RaiseBoundsChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDisposing()
        {
            base.OnDisposing();

            Data.MeshChanged -= DataOnMeshChanged;

            CommonExtensions.DisposeAndNull(ref _manager);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextureMeshDataContainer GetMeshDataContainer()
        {
            if (_isUpdated)
            {
                return _manager;
            }

            _manager.Update(Data.GetMesh());
            _isUpdated = true;

            return _manager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override IDisposable CreateTracker(TextureGeometry data)
        {
            return EmptyTracker.Instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IPositionBufferOwner.GetPositionVbb(out VertexBufferBinding positionsVbb)
        {
            positionsVbb = GetMeshDataContainer().GetPositionsVbb();

            return true;
        }
    }

    /// <summary>
    /// Container for texture mesh + all it`s dx renderable resources.
    /// Have API to read vertex buffer bindings, index buffer and update it.
    /// </summary>
    public class TextureMeshDataContainer : IDisposable
    {
        protected static readonly Func<TextureMesh, (Vector3F[] b, Vector2F[] e, int[] o)> Accessor;

        private readonly Device _device;
        private readonly DeviceContext _deviceContext;

        private VertexBufferBinding _positionVbb;
        private VertexBufferBinding _texVbb;
        private VertexBufferBinding _tbnTbb;

        private TextureMesh _mesh;

        private Buffer _idxBuffer;

        public int VertexCount { get; private set; }

        public int IndexCount { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextureMeshDataContainer(Device device)
        {
            _device = device;
            _deviceContext = device.ImmediateContext;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ref VertexBufferBinding GetPositionsVbb()
        {
            return ref _positionVbb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ref VertexBufferBinding GetTextureCoordinatesVbb()
        {
            return ref _texVbb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ref VertexBufferBinding GetTbnVbb()
        {
            if (_tbnTbb.Buffer == null)
            {
                var (pos, tex, idx) = Accessor.Invoke(_mesh);
                var data = ConstructData(pos, tex, idx);

                _tbnTbb = SharpdxExt.CreateVbb(_device, data);
            }

            return ref _tbnTbb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Buffer GetIndexBuffer()
        {
            return _idxBuffer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(TextureMesh mesh)
        {
            _mesh = mesh;

            var (pos, tex, idx) = Accessor.Invoke(mesh);

            if (VertexCount != pos.Length)
            {
                _positionVbb.Buffer?.Dispose();
                _positionVbb = SharpdxExt.CreateVbbPosition(_device, pos);

                _texVbb.Buffer?.Dispose();
                _texVbb = SharpdxExt.CreateVbb(_device, tex);
            }
            else
            {
                _deviceContext.UpdateSubresource(pos, _positionVbb.Buffer);
                _deviceContext.UpdateSubresource(tex, _texVbb.Buffer);
            }

            VertexCount = pos.Length;

            if (IndexCount != idx.Length)
            {
                _idxBuffer?.Dispose();
                _idxBuffer = SharpdxExt.CreateIndexBuffer(_device, idx);
            }
            else
            {
                _deviceContext.UpdateSubresource(idx, _idxBuffer);
            }

            IndexCount = idx.Length;

            SharpdxExt.DisposeAndNullBuffer(ref _tbnTbb);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            _positionVbb.Buffer?.Dispose();
            _texVbb.Buffer?.Dispose();
            _tbnTbb.Buffer?.Dispose();

            _idxBuffer?.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TextureMeshDataContainer()
        {
            Accessor = TextureMeshAccessorProvider.GetAccessor();
        }


        /// <summary>
        /// Compute normals for edges from triangles.
        /// Compute tengents and binomails for edges from texture and normals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TangentVertex[] ConstructData(Vector3F[] pos, Vector2F[] tex, int[] idx)
        {
            var array = new TangentVertex[pos.Length];
            var counter = new int[pos.Length];

            for (var i = 0; i < idx.Length - 2; i += 3)
            {
                var v1 = pos[idx[i + 0]];
                var v2 = pos[idx[i + 1]];
                var v3 = pos[idx[i + 2]];

                var normal = (v2 - v1).Cross(v3 - v1);

                // poses for triangle
                var pos1 = pos[idx[i + 0]];
                var pos2 = pos[idx[i + 1]];
                var pos3 = pos[idx[i + 2]];

                var deltaPos1 = pos2 - pos1;
                var deltaPos2 = pos3 - pos1;

                // texcoords for texture triangle
                var tuv1 = tex[idx[i + 0]];
                var tuv2 = tex[idx[i + 1]];
                var tuv3 = tex[idx[i + 2]];

                var deltaUV1 = tuv2 - tuv1;
                var deltaUV2 = tuv3 - tuv1;

                var r = 1.0f / (deltaUV1.X * deltaUV2.Y - deltaUV1.Y * deltaUV2.X);

                Vector3F tangent;

                tangent.X = (deltaUV2.Y * deltaPos1[0] - deltaUV1.Y * deltaPos2[0]) * r;
                tangent.Y = (deltaUV2.Y * deltaPos1[1] - deltaUV1.Y * deltaPos2[1]) * r;
                tangent.Z = (deltaUV2.Y * deltaPos1[2] - deltaUV1.Y * deltaPos2[2]) * r;

                Vector3F binormal;

                binormal.X = (deltaUV1.X * deltaPos2[0] - deltaUV2.X * deltaPos1[0]) * r;
                binormal.Y = (deltaUV1.X * deltaPos2[1] - deltaUV2.X * deltaPos1[1]) * r;
                binormal.Z = (deltaUV1.X * deltaPos2[2] - deltaUV2.X * deltaPos1[2]) * r;

                Normalize(ref tangent);
                Normalize(ref binormal);

                if (float.IsNaN(tangent.GetLength()) || tangent.GetLength() == 0)
                {
                    tangent = new Vector3F(1f, 0f, 0f);
                }

                if (float.IsNaN(binormal.GetLength()) || binormal.GetLength() == 0)
                {
                    binormal = new Vector3F(0f, 1f, 0f);
                }

                Add(normal, tangent, binormal, idx[i + 0]);
                Add(normal, tangent, binormal, idx[i + 1]);
                Add(normal, tangent, binormal, idx[i + 2]);
            }

            for (var i = 0; i < pos.Length; i++)
            {
                array[i].Normal /= counter[i];
                array[i].Tangent /= counter[i];
                array[i].Binormal /= counter[i];
            }

            return array;


            [MethodImpl(MethodImplOptions.NoInlining)]
            static void Normalize(ref Vector3F v)
            {
                v /= v.GetLength();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            void Add(
                Vector3F normal,
                Vector3F tangent,
                Vector3F binormal,
                int offset)
            {
                array[offset].Normal += normal;
                array[offset].Tangent += tangent;
                array[offset].Binormal += binormal;

                counter[offset] += 1;
            }
        }


        private struct TangentVertex
        {
            public Vector3F Tangent;
            public Vector3F Binormal;
            public Vector3F Normal;
        }
    }
}

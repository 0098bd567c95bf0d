using System;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Volumes.Data;
using SharpDX.Direct3D11;
using Buffer = SharpDX.Direct3D11.Buffer;
using Device = SharpDX.Direct3D11.Device;

namespace TelteRel.Volumes.Rendering.Misc
{
    public class VolumeMeshDataContainer : IDisposable
    {
        private readonly Device device;

        private readonly DeviceContext deviceContext;

        private VertexBufferBinding positionsVbb;

        private VertexBufferBinding textureCoordinatesVbb;

        private Buffer indexBuffer;

        private int vertexCount;

        public VolumeMeshDataContainer(Device device)
        {
            this.device = device;
            deviceContext = device.ImmediateContext;
        }

        public int IndexCount { get; private set; }

        public bool IsValidForRendering => IndexCount > 0;

        public ref VertexBufferBinding GetPositionsVbb()
        {
            return ref positionsVbb;
        }

        public ref VertexBufferBinding GetTextureCoordinatesVbb()
        {
            return ref textureCoordinatesVbb;
        }

        public Buffer GetIndexBuffer()
        {
            return indexBuffer;
        }

        public void Update(VolumeMesh mesh)
        {
            if (mesh == null || mesh.Positions.Length == 0 || mesh.Indices.Length == 0)
            {
                DisposeBuffers();
                return;
            }

            if (vertexCount != mesh.Positions.Length)
            {
                SharpdxExt.DisposeAndNullBuffer(ref positionsVbb);
                positionsVbb = SharpdxExt.CreateVbbPosition(device, mesh.Positions);
                SharpdxExt.DisposeAndNullBuffer(ref textureCoordinatesVbb);
                textureCoordinatesVbb = SharpdxExt.CreateVbb(device, mesh.TextureCoordinates);
                vertexCount = mesh.Positions.Length;
            }
            else
            {
                deviceContext.UpdateSubresource(mesh.Positions, positionsVbb.Buffer);
                deviceContext.UpdateSubresource(mesh.TextureCoordinates, textureCoordinatesVbb.Buffer);
            }

            if (IndexCount != mesh.Indices.Length)
            {
                indexBuffer?.Dispose();
                indexBuffer = SharpdxExt.CreateIndexBuffer(device, mesh.Indices);
                IndexCount = mesh.Indices.Length;
            }
            else
            {
                deviceContext.UpdateSubresource(mesh.Indices, indexBuffer);
            }
        }

        public void Dispose()
        {
            DisposeBuffers();
        }

        private void DisposeBuffers()
        {
            SharpdxExt.DisposeAndNullBuffer(ref positionsVbb);
            SharpdxExt.DisposeAndNullBuffer(ref textureCoordinatesVbb);
            indexBuffer?.Dispose();
            indexBuffer = null;
            vertexCount = 0;
            IndexCount = 0;
        }
    }
}

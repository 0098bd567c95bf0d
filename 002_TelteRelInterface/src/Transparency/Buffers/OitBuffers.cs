/*
 * Provides the GPU storage for a per-pixel pass: a single-sample R32_UInt texture and a counted
 * structured buffer of 16-byte nodes. Each has a shader resource view and an unordered access
 * view, and a one-uint staging buffer reads the node counter back. Configure runs from the
 * constructor and from Resize, and frees and rebuilds the sized resources from the start size, a
 * per-pixel limit and a multisampling factor. ClearBuffers resets the storage and binds it for
 * writing at slots 6 and 7. BindResources swaps it to read-only views at the same slots, and
 * ReadNodeCount reports how far the counter got.
 */
using System;
using TelteRel.Core.DirectX.RenderTargetManagement;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;
using Buffer = SharpDX.Direct3D11.Buffer;
using Device = SharpDX.Direct3D11.Device;
using MapFlags = SharpDX.Direct3D11.MapFlags;

namespace Transparency.Buffers
{
    internal class OitBuffers : IDisposable
    {
        /// <summary>
        /// Scales the node capacity by multisampling mode; the enum's integer value indexes this
        /// table, so a value outside 0 to 5 makes Configure throw IndexOutOfRangeException.
        /// </summary>
        private static readonly double[] Coefficients = {1.0, 1.3, 1.4, 1.6, 1.8, 2.0};

        private readonly Device _device;
        private readonly DeviceContext _context;
        /// <summary>
        /// Staging buffer of one uint that lives as long as the object; Configure never recreates
        /// it, and ReadNodeCount copies the structure counter into it for CPU reading.
        /// </summary>
        private readonly Buffer _initialData;
        /// <summary>
        /// Holds the current depth-texture UAV at index 0 and node-buffer UAV at index 1, refreshed
        /// on every Configure so ClearBuffers binds the views of the latest allocation.
        /// </summary>
        private readonly UnorderedAccessView[] _initialDataUavs = new UnorderedAccessView[2];
        /// <summary>
        /// Its entries are never assigned in this class, so binding it puts null views at slots 6
        /// and 7.
        /// </summary>
        private static readonly UnorderedAccessView[] _pixelUavs = new UnorderedAccessView[2];

        private Texture2D _depthPerPixelData;
        private UnorderedAccessView _depthBufferUav;
        private ShaderResourceView _depthBufferSrv;

        private Buffer _primitiveDataBuffer;
        private UnorderedAccessView _primitiveDataUav;
        private ShaderResourceView _primitiveDataSrv;

        /// <summary>
        /// Node capacity computed in Configure; it sizes the buffer and both of its views.
        /// </summary>
        private uint _dataSize;
        private uint _streamLineLimit;

        /// <summary>
        /// Mapping a staging resource for reading waits for the pending copy, so this call stalls
        /// until the GPU has finished; the value is the UAV's hidden counter, which ClearBuffers
        /// resets to zero.
        /// </summary>
        public unsafe uint ReadNodeCount()
        {
            _context.CopyStructureCount(_initialData, 0, _primitiveDataUav);

            var dt = _context.MapSubresource(_initialData, 0, MapMode.Read, MapFlags.None);
            var result = *(uint*) dt.DataPointer;
            _context.UnmapSubresource(_initialData, 0);
            return result;
        }

        public uint GetNodeCapacity()
        {
            return _dataSize;
        }

        /// <summary>
        /// Returns the per-pixel limit given to Configure, which is why Resize can pass it back
        /// unchanged.
        /// </summary>
        public uint GetSampleCount()
        {
            return _streamLineLimit;
        }

        private void SetDataSize(uint b)
        {
            _dataSize = b;
        }

        private void SetStreamLineLimit(uint b)
        {
            _streamLineLimit = b;
        }

        /// <summary>
        /// The readback buffer is created first and everything else is sized through Configure, so
        /// the object is ready to bind as soon as the constructor returns.
        /// </summary>
        public OitBuffers(Device device, RenderTargetDescription startDescription,
            uint maxStreamLineCount)
        {
            _device = device;
            _context = device.ImmediateContext;
            _initialData = new Buffer(device, new BufferDescription()
            {
                SizeInBytes = sizeof(uint),
                StructureByteStride = 0,
                BindFlags = BindFlags.None,
                CpuAccessFlags = CpuAccessFlags.Read,
                OptionFlags = ResourceOptionFlags.None,
                Usage = ResourceUsage.Staging
            });
            Configure(startDescription, maxStreamLineCount);
        }

        public void Dispose()
        {
            // The staging buffer is freed only here, because DisposeImpl also runs on every
            // Configure and must leave it alive.
            _initialData.Dispose();
            DisposeImpl();
        }

        /// <summary>
        /// The null-conditional calls cover the first Configure, when nothing has been allocated
        /// yet.
        /// </summary>
        private void DisposeImpl()
        {
            _depthPerPixelData?.Dispose();
            _depthBufferUav?.Dispose();
            _depthBufferSrv?.Dispose();
            _primitiveDataBuffer?.Dispose();
            _primitiveDataUav?.Dispose();
            _primitiveDataSrv?.Dispose();
        }

        /// <summary>
        /// Fills every texel of the depth texture and the node buffer with all bits set (-1 in each
        /// component). It then binds both UAVs at slots 6 and 7 with initial counts of zero, which
        /// resets the node buffer's counter so the next writes start at element 0.
        /// </summary>
        public void ClearBuffers()
        {
            RawInt4 clearVal;
            int b = -1;
            clearVal = new RawInt4(b, b, b, b);
            _context.ClearUnorderedAccessView(_depthBufferUav, clearVal);
            _context.ClearUnorderedAccessView(_primitiveDataUav, clearVal);
            _context.OutputMerger.SetUnorderedAccessViews(6, _initialDataUavs, new int[]
            {
                0, 0
            });
        }

        /// <summary>
        /// Binds two null views to pixel-shader slots 6 and 7, releasing the SRVs that
        /// BindResources set.
        /// </summary>
        public void UnbindShaderResources()
        {
            _context.PixelShader.SetShaderResources(6, new ShaderResourceView[2]);
        }

        /// <summary>
        /// Order matters: the UAVs at slots 6 and 7 are first replaced with the null entries of
        /// _pixelUavs, because a resource still bound for writing cannot also be bound as a shader
        /// resource. Only then are the texture and buffer exposed as SRVs at the same slot numbers.
        /// </summary>
        public void BindResources()
        {
            _context.OutputMerger.SetUnorderedAccessViews(6, _pixelUavs);
            _context.PixelShader.SetShaderResources(6, new[] {_depthBufferSrv, _primitiveDataSrv});
        }

        public void Resize(RenderTargetDescription description)
        {
            Configure(description, GetSampleCount());
        }

        /// <summary>
        /// Example: a 1920 by 1080 start size, a limit of 4 and a Multisampling value of 0 give
        /// 1920*1080*4*1.0 = 8,294,400 nodes, or 132,710,400 bytes at 16 bytes each. A value of 2
        /// multiplies by 1.4 instead. The double result is truncated to uint.
        /// </summary>
        public void Configure(RenderTargetDescription description, uint streamLineLimit)
        {
            // Old views and resources are released before new ones are made, so any views bound
            // before this call belong to released objects and must be bound again.
            DisposeImpl();
            SetStreamLineLimit(streamLineLimit);
            var messageSize = description.GetStartSize();
            SetDataSize((uint) (messageSize.Item1 * messageSize.Item2 * (long) streamLineLimit *
                                Coefficients[(int) description.Multisampling]));
            InitializeDepthData(messageSize);
            InitializeDataBuffer(messageSize);
        }

        /// <summary>
        /// The pair from GetStartSize is used as width and height, and the texture stays
        /// single-sample even when multisampling is on.
        /// </summary>
        private void InitializeDepthData((int numerator, int denominator) d)
        {
            _depthPerPixelData = new Texture2D(_device, new Texture2DDescription
            {
                Width = d.numerator,
                Height = d.denominator,
                Format = Format.R32_UInt,
                ArraySize = 1,
                MipLevels = 1,
                BindFlags = BindFlags.ShaderResource | BindFlags.UnorderedAccess,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.None,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default
            });
            _depthBufferSrv = new ShaderResourceView(_device, _depthPerPixelData);
            _depthBufferUav = new UnorderedAccessView(_device, _depthPerPixelData);
            _initialDataUavs[0] = _depthBufferUav;
        }

        /// <summary>
        /// Builds a structured buffer of GetNodeCapacity elements, 16 bytes each, with SRV and UAV
        /// covering all of them; the Counter flag gives the UAV the hidden counter that
        /// ClearBuffers resets and ReadNodeCount reads.
        /// </summary>
        private void InitializeDataBuffer((int numerator, int denominator) d)
        {
            _primitiveDataBuffer = new Buffer(_device, new BufferDescription
            {
                SizeInBytes = (int) GetNodeCapacity() * 16,
                StructureByteStride = 16,
                BindFlags = BindFlags.ShaderResource | BindFlags.UnorderedAccess,
                CpuAccessFlags = CpuAccessFlags.None,
                OptionFlags = ResourceOptionFlags.BufferStructured,
                Usage = ResourceUsage.Default
            });
            _primitiveDataSrv = new ShaderResourceView(_device, _primitiveDataBuffer,
                new ShaderResourceViewDescription
                {
                    Dimension = SharpDX.Direct3D.ShaderResourceViewDimension.Buffer,
                    Format = Format.Unknown,
                    Buffer = new ShaderResourceViewDescription.BufferResource
                    {
                        ElementWidth = 4 * 4,
                        ElementCount = (int) GetNodeCapacity()
                    }
                });
            _primitiveDataUav = new UnorderedAccessView(_device, _primitiveDataBuffer,
                new UnorderedAccessViewDescription
                {
                    Dimension = UnorderedAccessViewDimension.Buffer,
                    Format = Format.Unknown,
                    Buffer = new UnorderedAccessViewDescription.BufferResource
                    {
                        Flags = UnorderedAccessViewBufferFlags.Counter,
                        FirstElement = 0,
                        ElementCount = (int) GetNodeCapacity()
                    }
                });
            _initialDataUavs[1] = _primitiveDataUav;
        }
    }
}

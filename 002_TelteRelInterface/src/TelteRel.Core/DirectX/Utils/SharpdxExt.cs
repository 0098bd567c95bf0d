/*
 * Builds Direct3D 11 buffers, textures and views through SharpDX for vertex, index, structured and
 * compute use, and reads GPU results back to the CPU. Most creators first write size, format or
 * bind flags into a static description template and then build the resource from it at once, so
 * the template is shared state that each call overwrites. Several creators return only a view and
 * release their own wrapper of the resource, leaving the view as the owner. The nested
 * CounterReader and Compute helpers copy counters or whole buffers into staging buffers, map them
 * and copy the values out.
 */
using TelteRel.Interface.Data;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Buffer = SharpDX.Direct3D11.Buffer;
using Color4 = SharpDX.Color4;
using Device = SharpDX.Direct3D11.Device;
using MapFlags = SharpDX.Direct3D11.MapFlags;
using Resource = SharpDX.Direct3D11.Resource;

namespace TelteRel.Core.DirectX.Utils
{
    /// <summary>
    /// Static and extension helpers; callers own every resource, view or binding returned and must
    /// dispose it.
    /// </summary>
    public static class SharpdxExt
    {
        /// <summary>
        /// Template for position vertex buffers that compute shaders can also write through raw
        /// views; SizeInBytes is set just before each use.
        /// </summary>
        private static BufferDescription VbbPositionBufferDescription = new BufferDescription(0, ResourceUsage.Default,
            BindFlags.VertexBuffer | BindFlags.UnorderedAccess, CpuAccessFlags.None, ResourceOptionFlags.BufferAllowRawViews, 0);

        /// <summary>
        /// Template for 32-bit index buffers; the creators below overwrite SizeInBytes with 4 bytes
        /// per index.
        /// </summary>
        private static BufferDescription MeshIndexBufferDescription = new BufferDescription(0, ResourceUsage.Default,
            BindFlags.IndexBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, sizeof(int));

        /// <summary>
        /// Template for plain vertex buffers; SizeInBytes is overwritten by each CreateVbb call.
        /// </summary>
        private static BufferDescription TypicalVbbBufferDescription = new BufferDescription(0, ResourceUsage.Default,
            BindFlags.VertexBuffer, CpuAccessFlags.None, ResourceOptionFlags.None, 0);

        /// <summary>
        /// Compute-writable vertex buffer template used only by CreateVbbForCompute; SizeInBytes
        /// changes per call.
        /// </summary>
        private static BufferDescription VbbComputeBufferDescription = new BufferDescription(0, ResourceUsage.Default,
            BindFlags.VertexBuffer | BindFlags.UnorderedAccess, CpuAccessFlags.None, ResourceOptionFlags.BufferAllowRawViews, 0);

        /// <summary>
        /// Single-sample, single-mip 2D texture template; width, height, format and bind flags are
        /// rewritten by AssignTexture2DDesc before each creation.
        /// </summary>
        private static Texture2DDescription TypicalTexture2DDescription = new Texture2DDescription()
        {
            ArraySize = 1,
            BindFlags = BindFlags.ShaderResource,
            CpuAccessFlags = CpuAccessFlags.None,
            MipLevels = 1,
            SampleDescription = new SampleDescription(1, 0),
            Usage = ResourceUsage.Default
        };

        /// <summary>
        /// One-mip 1D texture template; AssignTexture1DDesc supplies width and format each time.
        /// </summary>
        private static Texture1DDescription TypicalTexture1DDescription = new Texture1DDescription()
        {
            ArraySize = 1,
            BindFlags = BindFlags.ShaderResource,
            CpuAccessFlags = CpuAccessFlags.None,
            MipLevels = 1,
            Usage = ResourceUsage.Default,
            OptionFlags = ResourceOptionFlags.None
        };

        /// <summary>
        /// 3D texture template; bind flags, size and format all come from AssignTexture3DDesc, so
        /// no value leaks between calls except the fixed fields set here.
        /// </summary>
        private static Texture3DDescription TypicalTexture3DDescription = new Texture3DDescription()
        {
            CpuAccessFlags = CpuAccessFlags.None,
            MipLevels = 1,
            Usage = ResourceUsage.Default,
            OptionFlags = ResourceOptionFlags.None
        };

        /// <summary>
        /// One-slot initial-data array reused by the 1D and 3D creators; its single entry is
        /// replaced on every call.
        /// </summary>
        private static readonly DataBox[] TypicalDataBox = new DataBox[1];

        /// <summary>
        /// Structured shader-resource buffer template; SizeInBytes and StructureByteStride are set
        /// from the element type on each call.
        /// </summary>
        private static BufferDescription TypicalStructuredBufferDescription = new BufferDescription()
        {
            BindFlags = BindFlags.ShaderResource,
            CpuAccessFlags = CpuAccessFlags.None,
            OptionFlags = ResourceOptionFlags.BufferStructured,
            Usage = ResourceUsage.Default
        };

        #region SharpdxExtBuffer

        /// <summary>
        /// Only compiled into DEBUG builds, so in other builds calls to it vanish and the buffer is
        /// not checked at all.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("DEBUG")]
        public static void AssertForRawUav(this Buffer buffer)
        {
            BufferDescription description = buffer.Description;
            // Rejects a buffer that cannot be bound as an unordered-access view.
            if ((description.BindFlags & BindFlags.UnorderedAccess) != BindFlags.UnorderedAccess)
            {
                throw new ArgumentException(nameof(buffer));
            }
            // A raw (byte-address) view additionally needs the BufferAllowRawViews option; both
            // checks must pass.
            if ((description.OptionFlags & ResourceOptionFlags.BufferAllowRawViews) == 0)
            {
                throw new ArgumentException(nameof(buffer));
            }
        }

        /// <summary>
        /// Writes the per-call fields into the shared 2D template; it must run right before the
        /// Texture2D constructor so that call sees these values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AssignTexture2DDesc(int width,
            int height,
            Format format,
            BindFlags bindFlags)
        {
            TypicalTexture2DDescription.Width = width;
            TypicalTexture2DDescription.Height = height;
            TypicalTexture2DDescription.Format = format;
            TypicalTexture2DDescription.BindFlags = bindFlags;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AssignTexture1DDesc(int width,
            Format format)
        {
            TypicalTexture1DDescription.Width = width;
            TypicalTexture1DDescription.Format = format;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AssignTexture3DDesc(int width,
            int height,
            int depth,
            Format format,
            BindFlags bindFlags)
        {
            // Bind flags are reset each time, so a compute-writable call does not leave
            // UnorderedAccess on for the next shader-only call.
            TypicalTexture3DDescription.BindFlags = bindFlags;
            TypicalTexture3DDescription.Width = width;
            TypicalTexture3DDescription.Height = height;
            TypicalTexture3DDescription.Depth = depth;
            TypicalTexture3DDescription.Format = format;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Texture2D CreateTexture2DSrv(Device device,
            int width,
            int height,
            Format format,
            IntPtr data,
            int stride)
        {
            // Fills the shared template and then creates the texture from it with one initial-data
            // box.
            AssignTexture2DDesc(width, height, format, BindFlags.ShaderResource);
            // stride is used as the row pitch in bytes; slice pitch is 0 because a 2D texture has
            // a single slice. For a 256-pixel-wide RGBA8 image the caller would pass 1024.
            Texture2D texture = new Texture2D(device, TypicalTexture2DDescription, new[]
            {
                new DataBox(data, stride, 0)
            });
            return texture;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Texture2D CreateTexture2DSrvEmpty(Device device,
            int width,
            int height,
            Format format)
        {
            AssignTexture2DDesc(width, height, format, BindFlags.ShaderResource);
            // Without initial data the texture contents start undefined and must be written later,
            // for example by UpdateSubresource.
            Texture2D texture = new Texture2D(device, TypicalTexture2DDescription);
            return texture;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Texture2D CreateTexture2DSrvRtvEmpty(this Device device,
            int width,
            int height)
        {
            // The format is fixed to B8G8R8A8_UNorm and the texture can be both rendered into and
            // sampled.
            AssignTexture2DDesc(width, height, Format.B8G8R8A8_UNorm, BindFlags.ShaderResource | BindFlags.RenderTarget);
            Texture2D texture = new Texture2D(device, TypicalTexture2DDescription);
            return texture;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ShaderResourceView CreateTexture1DSrv<T>(Device device,
            T[] data,
            Format format)
            where T : unmanaged
        {
            // The texture width equals the array length, so one element of T must match one texel
            // of the given format.
            AssignTexture1DDesc(data.Length, format);
            unsafe
            {
                // Pins the array so the pointer in the data box stays valid while Direct3D copies
                // the initial contents.
                fixed (T* pData = data)
                {
                    // Row and slice pitch are 0 because a 1D texture is a single row.
                    TypicalDataBox[0] = new DataBox((IntPtr)pData, 0, 0);
                    // The view holds its own reference to the resource, so disposing this wrapper
                    // after creating the view leaves the texture alive through the returned view.
                    using (Texture1D texture = new Texture1D(device, TypicalTexture1DDescription, TypicalDataBox))
                    {
                        return new ShaderResourceView(device, texture);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ShaderResourceView CreateTexture1DSrv<T>(Device device,
            Format format,
            int size)
            where T : unmanaged
        {
            // T plays no part here; only size and format shape the empty texture.
            AssignTexture1DDesc(size, format);

            using (Texture1D texture = new Texture1D(device, TypicalTexture1DDescription))
            {
                return new ShaderResourceView(device, texture);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ShaderResourceView CreateTexture3DSrv<T>(Device device,
            T[] data,
            Format format,
            int width,
            int height,
            int depth)
            where T : unmanaged
        {
            // Shader-resource only; the overload below takes bind flags for other uses.
            AssignTexture3DDesc(width, height, depth, format, BindFlags.ShaderResource);
            unsafe
            {
                fixed (T* pData = data)
                {
                    // Assumes tightly packed data with one T per texel: row pitch =
                    // width*sizeof(T), slice pitch = width*height*sizeof(T). For width 4, height 4
                    // and float T that is 16 and 64 bytes.
                    TypicalDataBox[0] = new DataBox((IntPtr)pData, width * sizeof(T), width * height * sizeof(T));
                    using (Texture3D texture = new Texture3D(device, TypicalTexture3DDescription, TypicalDataBox))
                    {
                        return new ShaderResourceView(device, texture);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ShaderResourceView CreateTexture3DSrv(Device device,
            Format format,
            int width,
            int height,
            int depth,
            BindFlags bindFlags)
        {
            // Caller-supplied bind flags allow, for example, UnorderedAccess in addition to
            // ShaderResource.
            AssignTexture3DDesc(width, height, depth, format, bindFlags);
            using (Texture3D texture = new Texture3D(device, TypicalTexture3DDescription))
            {
                return new ShaderResourceView(device, texture);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Buffer CreateIndexBufferEmpty(Device device, int count)
        {
            // Four bytes per index, so 300 indices give a 1200-byte buffer.
            MeshIndexBufferDescription.SizeInBytes = sizeof(int) * count;
            return new Buffer(device, MeshIndexBufferDescription);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Buffer CreateIndexBuffer(Device device,
            int count,
            IntPtr data)
        {
            MeshIndexBufferDescription.SizeInBytes = sizeof(int) * count;
            // data must point to at least 4*count readable bytes; the constructor copies them at
            // creation time.
            return new Buffer(device, data, MeshIndexBufferDescription);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Buffer CreateIndexBuffer(Device device,
            int[] indices)
        {
            // This overload does not use the shared template; it also allows unordered-access and
            // raw views so compute shaders can rewrite the indices, and the size comes from the
            // array length.
            return Buffer.Create(device, BindFlags.IndexBuffer | BindFlags.UnorderedAccess, indices, 0, ResourceUsage.Default,
                CpuAccessFlags.None, ResourceOptionFlags.BufferAllowRawViews);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static VertexBufferBinding CreateVbbPosition(this Device device,
            params Vector3F[] positions)
        {
            // Each position is three floats, 12 bytes; 100 positions make 1200 bytes.
            VbbPositionBufferDescription.SizeInBytes = 12 * positions.Length;
            Buffer buffer = Buffer.Create(device, positions, VbbPositionBufferDescription);
            // The stride of 12 makes each vertex read the next position.
            return new VertexBufferBinding(buffer, sizeof(float) * 3, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static VertexBufferBinding CreateVbbPosition(Device device,
            int pointCount,
            IntPtr data)
        {
            VbbPositionBufferDescription.SizeInBytes = 12 * pointCount;
            // Same 12-byte layout as the array overload, but the bytes come from unmanaged memory
            // that must hold 12*pointCount bytes.
            return new VertexBufferBinding(new Buffer(device, data, VbbPositionBufferDescription), 12, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static VertexBufferBinding CreateVbbPositionEmpty(Device device,
            int pointsCount)
        {
            VbbPositionBufferDescription.SizeInBytes = 12 * pointsCount;
            // Contents are uninitialised until written, typically by a compute shader through a
            // raw view.
            return new VertexBufferBinding(new Buffer(device, VbbPositionBufferDescription), 12, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe VertexBufferBinding CreateVbb<T>(Device device,
            T data)
            where T : unmanaged
        {
            // Holds exactly one T.
            TypicalVbbBufferDescription.SizeInBytes = sizeof(T);
            // Stride 0 makes every vertex read this same single value, so it acts as a per-draw
            // constant input.
            return new VertexBufferBinding(Buffer.Create(device, ref data, TypicalVbbBufferDescription), 0, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe VertexBufferBinding CreateVbb<T>(this Device device,
            T[] array)
            where T : unmanaged
        {
            // sizeof(T) requires T to be unmanaged, and the size is length*sizeof(T); an empty
            // array gives a zero size.
            TypicalVbbBufferDescription.SizeInBytes = array.Length * sizeof(T);
            return new VertexBufferBinding(Buffer.Create(device, array, TypicalVbbBufferDescription), sizeof(T), 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static VertexBufferBinding CreateVbbForCompute<T>(Device device,
            T[] array)
            where T : struct
        {
            // T is only constrained to struct here, so its size comes from Utilities.SizeOf rather
            // than the sizeof operator.
            int structureSize = Utilities.SizeOf<T>();
            VbbComputeBufferDescription.SizeInBytes = array.Length * structureSize;
            return new VertexBufferBinding(Buffer.Create(device, array, VbbComputeBufferDescription), structureSize,
                0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe VertexBufferBinding CreateVbb<T>(Device device,
            int pointsCount,
            IntPtr data)
            where T : unmanaged
        {
            // data must cover pointsCount*sizeof(T) bytes.
            TypicalVbbBufferDescription.SizeInBytes = pointsCount * sizeof(T);
            return new VertexBufferBinding(new Buffer(device, data, TypicalVbbBufferDescription), sizeof(T), 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe VertexBufferBinding CreateVbbEmpty<T>(Device device,
            int pointsCount)
            where T : unmanaged
        {
            TypicalVbbBufferDescription.SizeInBytes = pointsCount * sizeof(T);
            return new VertexBufferBinding(new Buffer(device, TypicalVbbBufferDescription), sizeof(T), 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static (bool, VertexBufferBinding) CreateVbbColorInvalid(Device device)
        {
            // The default colour fills the buffer so it exists before a real colour is known.
            Color4 color = default;

            // The false flag marks that no colour has been assigned yet; UpdateVbbColor with a ref
            // tuple sets it to true. Stride 0 makes every vertex read the single colour.
            return (false, new VertexBufferBinding(Buffer.Create(device, BindFlags.VertexBuffer, ref color, 0, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0), 0, 0));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static (bool, VertexBufferBinding) CreateVbbColorValid(Device device, TelteRel.Interface.Data.Color4 color)
        {
            // Converts the interface colour type to the SharpDX Color4 the buffer stores.
            Color4 dxColor = color.ToColor4();

            return (true, new VertexBufferBinding(Buffer.Create(device, BindFlags.VertexBuffer, ref dxColor, 0, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0), 0, 0));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateVbbColor(DeviceContext context, ref (bool, VertexBufferBinding) colorVbb, TelteRel.Interface.Data.Color4 color)
        {
            Color4 dxColor = color.ToColor4();

            // Overwrites the whole 16-byte buffer in place; UpdateSubresource is allowed because
            // the buffer has Default usage and no CPU access.
            context.UpdateSubresource(ref dxColor, colorVbb.Item2.Buffer, 0, 0, 0, null);
            // Marks the tuple valid only after the write is queued; the ref parameter makes the
            // change visible to the caller.
            colorVbb.Item1 = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static VertexBufferBinding CreateVbbColor(this Device device, TelteRel.Interface.Data.Color4 color)
        {
            Color4 dxColor = color.ToColor4();

            // Stride 0 again: the single colour is applied to every vertex.
            return new VertexBufferBinding(Buffer.Create(device, BindFlags.VertexBuffer, ref dxColor, 0, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0), 0, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateVbbColor(DeviceContext context, in VertexBufferBinding vbb, TelteRel.Interface.Data.Color4 color)
        {
            Color4 dxColor = color.ToColor4();

            // Writes the colour without a validity flag; the in modifier only avoids copying the
            // binding, since the buffer is changed through its reference.
            context.UpdateSubresource(ref dxColor, vbb.Buffer, 0, 0, 0, null);
        }
        #endregion

        #region Structured Buffers

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe ShaderResourceView CreateStructuredSrv<T>(Device device,
            T* pointer,
            int count)
            where T : unmanaged
        {
            // Both fields are overwritten each call: the total size is count*sizeof(T) and the
            // stride is one element.
            TypicalStructuredBufferDescription.SizeInBytes = count * sizeof(T);
            TypicalStructuredBufferDescription.StructureByteStride = sizeof(T);
            // pointer must reference count elements; the wrapper is released after the view is
            // made because the view keeps its own reference.
            using (Buffer buffer = new Buffer(device, new IntPtr(pointer), TypicalStructuredBufferDescription))
            {
                return new ShaderResourceView(device, buffer);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ShaderResourceView CreateStructuredSrv<T>(this Device device,
            params T[] data)
            where T : struct
        {
            // Utilities.SizeOf works for any struct T; 10 elements of a 16-byte struct give a
            // 160-byte buffer with a 16-byte stride.
            int stride = Utilities.SizeOf<T>();
            TypicalStructuredBufferDescription.SizeInBytes = data.Length * stride;
            TypicalStructuredBufferDescription.StructureByteStride = stride;
            using (Buffer buffer = Buffer.Create(device, data, TypicalStructuredBufferDescription))
            {
                return new ShaderResourceView(device, buffer);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static VertexBufferBinding CreatePickingVbb(Device device, float pickValue)
        {
            // The pick value goes into the red channel and the other channels are 0.
            Color4 dxColor = GetPickColorByValue(pickValue);

            // Stride 0: every vertex of the drawn object outputs the same pick colour.
            return new VertexBufferBinding(Buffer.Create(device, BindFlags.VertexBuffer, ref dxColor, 0, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0), 0, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static VertexBufferBinding CreatePickingVbb(Device device, float pickValue, float subIndex)
        {
            // Adds a sub-index in the green channel so parts of one object can be told apart.
            Color4 dxColor = GetPickColorByValue(pickValue, subIndex);

            return new VertexBufferBinding(Buffer.Create(device, BindFlags.VertexBuffer, ref dxColor, 0, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0), 0, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static Color4 GetPickColorByValue(float value)
        {
            return new Color4(value, 0f, 0f, 0f);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static Color4 GetPickColorByValue(float value, float subIndex)
        {
            return new Color4(value, subIndex, 0f, 0f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisposeAndNullBuffer(ref VertexBufferBinding vertexBufferBinding)
        {
            // Null-conditional so a binding that was never created or is already cleared is
            // tolerated.
            vertexBufferBinding.Buffer?.Dispose();
            // Clearing through the ref parameter makes later calls a no-op and updates the
            // caller's copy of the binding struct.
            vertexBufferBinding.Buffer = null;
        }

        #endregion

        #region Structured Buffers Uav

        #region Counter

        /// <summary>
        /// Reads the hidden counter of an append or counter UAV back to the CPU through a 4-byte
        /// staging buffer kept for the reader's lifetime.
        /// </summary>
        public class CounterReader : IDisposable
        {
            private readonly DeviceContext mContext;
            private readonly Buffer mResultBuffer;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CounterReader(DeviceContext context)
            {
                mContext = context;
                // Staging usage with CPU read access is what lets the buffer be mapped for
                // reading; 4 bytes hold one 32-bit count.
                mResultBuffer = new Buffer(mContext.Device, new BufferDescription()
                {
                    Usage = ResourceUsage.Staging,
                    CpuAccessFlags = CpuAccessFlags.Read,
                    SizeInBytes = 4,
                });
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public unsafe int GetCount(UnorderedAccessView uav)
            {
                // Copies the UAV's counter into the staging buffer at byte offset 0.
                mContext.CopyStructureCount(mResultBuffer, 0, uav);
                // Mapping for read waits until the GPU has finished the copy, so this call can
                // stall; the first 4 bytes are read as an int.
                int count = *((int*)mContext.MapSubresource(mResultBuffer, 0, MapMode.Read, MapFlags.None).DataPointer.ToPointer());
                // Unmap must follow every map before the buffer is used again.
                mContext.UnmapSubresource(mResultBuffer, 0);

                return count;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                // Only the staging buffer is released; the device context passed in stays owned by
                // the caller.
                mResultBuffer.Dispose();
            }
        }

        #endregion

        public static class Textures2D
        {
            /// <summary>
            /// Private single-sample, single-mip template scoped to this nested class;
            /// AssignTexture2DDescToRender overwrites only width, height and format.
            /// </summary>
            private static Texture2DDescription MBaseTexture2DDescription = new Texture2DDescription()
            {
                ArraySize = 1,
                BindFlags = BindFlags.ShaderResource,
                CpuAccessFlags = CpuAccessFlags.None,
                MipLevels = 1,
                SampleDescription = new SampleDescription(1, 0),
                Usage = ResourceUsage.Default
            };

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static void AssignTexture2DDescToRender(int width,
            int height,
            Format format)
            {
                MBaseTexture2DDescription.Width = width;
                MBaseTexture2DDescription.Height = height;
                MBaseTexture2DDescription.Format = format;
            }
        }

        public static class Compute
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static UnorderedAccessView GetStructuredUav(Device device, Resource resource)
            {
                // With no description the view covers the whole resource using its own stride.
                return new UnorderedAccessView(device, resource);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static UnorderedAccessView GetRawUav(Device device, Buffer buffer)
            {
                // A raw view reads the buffer as 32-bit words; R32_Typeless is the format raw
                // buffer views need.
                return new UnorderedAccessView(
                    device,
                    buffer,
                    new UnorderedAccessViewDescription()
                    {
                        Dimension = UnorderedAccessViewDimension.Buffer,
                        Format = Format.R32_Typeless,
                        Buffer = new UnorderedAccessViewDescription.BufferResource()
                        {
                            FirstElement = 0,
                            Flags = UnorderedAccessViewBufferFlags.Raw,
                            ElementCount = buffer.Description.SizeInBytes / sizeof(int),
                        }
                    });
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void CreateStructuredUav(Device device,
                int elementsCount,
                int elementSize,
                out UnorderedAccessView uav,
                out Buffer buffer)
            {
                // Structured buffer usable as both shader input and compute output; for 1000
                // elements of 16 bytes, SizeInBytes is 16000 and the stride 16.
                BufferDescription description = new BufferDescription()
                {
                    Usage = ResourceUsage.Default,
                    BindFlags = BindFlags.ShaderResource | BindFlags.UnorderedAccess,
                    CpuAccessFlags = CpuAccessFlags.None,
                    OptionFlags = ResourceOptionFlags.BufferStructured,
                    SizeInBytes = elementsCount * elementSize,
                    StructureByteStride = elementSize,
                };
                buffer = new Buffer(device, description);
                // The caller receives both the buffer and its view and must dispose both.
                uav = GetStructuredUav(device, buffer);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static UnorderedAccessView CreateStructuredUav(Device device,
                int elementsCount,
                int elementByteSize)
            {
                // Only the view is wanted here.
                CreateStructuredUav(device, elementsCount, elementByteSize, out UnorderedAccessView uav, out Buffer buffer);
                // The view keeps its own reference to the buffer, so releasing this wrapper leaves
                // the buffer reachable through the returned view.
                buffer.Dispose();

                return uav;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void CreateAppendBuffer(Device device,
                int elementsCount,
                int elementSize,
                out UnorderedAccessView uav,
                out Buffer buffer)
            {
                // Same layout as a plain structured UAV; the append behaviour comes from the view
                // flags below.
                BufferDescription description = new BufferDescription()
                {
                    BindFlags = BindFlags.ShaderResource | BindFlags.UnorderedAccess,
                    SizeInBytes = elementsCount * elementSize,
                    OptionFlags = ResourceOptionFlags.BufferStructured,
                    StructureByteStride = elementSize,
                    Usage = ResourceUsage.Default,
                    CpuAccessFlags = CpuAccessFlags.None
                };
                buffer = new Buffer(device, description);

                UnorderedAccessViewDescription uavDesc = new UnorderedAccessViewDescription()
                {
                    Format = Format.Unknown,
                    Dimension = UnorderedAccessViewDimension.Buffer,
                    Buffer = new UnorderedAccessViewDescription.BufferResource()
                    {
                        FirstElement = 0,
                        ElementCount = elementsCount,
                        Flags = UnorderedAccessViewBufferFlags.Append
                    }
                };

                // Both the buffer and the view go back to the caller, who owns them.
                uav = new UnorderedAccessView(device, buffer, uavDesc);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void CreateCounterUavWithData(Device device,
                int elementsCount,
                int elementSize,
                out UnorderedAccessView uav,
                out Buffer buffer)
            {
                BufferDescription description = new BufferDescription()
                {
                    BindFlags = BindFlags.ShaderResource | BindFlags.UnorderedAccess,
                    SizeInBytes = elementsCount * elementSize,
                    OptionFlags = ResourceOptionFlags.BufferStructured,
                    StructureByteStride = elementSize,
                    Usage = ResourceUsage.Default,
                    CpuAccessFlags = CpuAccessFlags.None
                };
                buffer = new Buffer(device, description);

                UnorderedAccessViewDescription uavDesc = new UnorderedAccessViewDescription()
                {
                    Format = Format.Unknown,
                    Dimension = UnorderedAccessViewDimension.Buffer,
                    Buffer = new UnorderedAccessViewDescription.BufferResource()
                    {
                        FirstElement = 0,
                        ElementCount = elementsCount,
                        Flags = UnorderedAccessViewBufferFlags.Counter
                    }
                };

                uav = new UnorderedAccessView(device, buffer, uavDesc);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static unsafe T[] ReadDataFromBuffer<T>(DeviceContext context, Buffer source) where T : unmanaged
            {
                // The staging copy must match the source size, since CopyResource needs resources
                // of the same size.
                BufferDescription desc = source.Description;
                using (Buffer dest = new Buffer(context.Device, new BufferDescription()
                {
                    Usage = ResourceUsage.Staging,
                    SizeInBytes = desc.SizeInBytes,
                    CpuAccessFlags = CpuAccessFlags.Read,
                }))
                {
                    // Copies on the GPU into the CPU-readable staging buffer; the map below waits
                    // for this copy to finish.
                    context.CopyResource(source, dest);
                    DataBox mapBox = context.MapSubresource(dest, 0, MapMode.Read, MapFlags.None);

                    // Element count is bytes/sizeof(T); a 100-byte buffer read as 8-byte T gives
                    // 12 elements and the last 4 bytes are skipped.
                    T[] buffer = new T[desc.SizeInBytes / sizeof(T)];
                    unsafe
                    {
                        fixed (T* pBuffer = buffer)
                        {
                            // Buffers are linear, so one block copy of length*sizeof(T) bytes
                            // moves all data, without row pitch handling.
                            System.Buffer.MemoryCopy(
                                mapBox.DataPointer.ToPointer(),
                                pBuffer,
                                (long)buffer.Length * sizeof(T),
                                (long)buffer.Length * sizeof(T));
                        }
                    }

                    // Unmapped before the using block disposes the staging buffer.
                    context.UnmapSubresource(dest, 0);

                    return buffer;
                }
            }
        }

        #endregion
    }
}

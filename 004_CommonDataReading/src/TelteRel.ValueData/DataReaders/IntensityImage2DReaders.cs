using TelteRel.Interface.DataReaders;
using TelteRel.Interface.Exceptions;
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.ValueData.DataReaders
{
    using TelteRel.Interface.Data;
    using System.Drawing;

    /// <summary>
    /// Default implementation of <see cref="IntensityImage2DReader"/>.
    /// </summary>
    public class FloatIntensityImage2DReader : ArrayIntensityImage2DReader<float>
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="FloatIntensityImage2DReader"/> class.
        /// </summary>
        /// <param name="data">Array of data (size must be equal to <paramref name="width"/> * height!).</param>
        /// <param name="width">Preferred width of an image in pixels.</param>
        /// <param name="denormalizationRange">An optional value denormalization range.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FloatIntensityImage2DReader(float[] data, int width, DenormalizationRange? denormalizationRange = null)
            : base(data, width, Intensity2DFormat.Float, denormalizationRange)
        {
        }
    }

    /// <summary>
    /// Default implementation of <see cref="IntensityImage2DReader"/>.
    /// </summary>
    public class Float2IntensityImage2DReader : Array2IntensityImage2DReader<float>
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="Float2IntensityImage2DReader"/> class.
        /// </summary>
        /// <param name="data">Two-dimensional array of data.</param>
        /// <param name="denormalizationRange">An optional value denormalization range.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Float2IntensityImage2DReader(float[,] data, DenormalizationRange? denormalizationRange = null)
            : base(data, Intensity2DFormat.Float, denormalizationRange)
        {
        }
    }

    /// <summary>
    /// Default implementation of <see cref="IntensityImage2DReader"/>.
    /// </summary>
    public class ByteIntensityImage2DReader : ArrayIntensityImage2DReader<byte>
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="ByteIntensityImage2DReader"/> class.
        /// </summary>
        /// <param name="data">Array of data (size must be equal to <paramref name="width"/> * height!).</param>
        /// <param name="width">Preferred width of an image in pixels.</param>
        /// <param name="denormalizationRange">An optional value denormalization range.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ByteIntensityImage2DReader(byte[] data, int width, DenormalizationRange? denormalizationRange = null)
            : base(data, width, Intensity2DFormat.CompressedByte, denormalizationRange)
        {
        }
    }

    /// <summary>
    /// Default implementation of <see cref="IntensityImage2DReader"/>.
    /// </summary>
    public class Byte2IntensityImage2DReader : Array2IntensityImage2DReader<byte>
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="Byte2IntensityImage2DReader"/> class.
        /// </summary>
        /// <param name="data">Two-dimensional array of data.</param>
        /// <param name="denormalizationRange">An optional value denormalization range.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Byte2IntensityImage2DReader(byte[,] data, DenormalizationRange? denormalizationRange = null)
            : base(data, Intensity2DFormat.CompressedByte, denormalizationRange)
        {
        }
    }
    /// <summary>
    /// Default implementation of <see cref="IntensityImage2DReader"/>.
    /// </summary>
    public class ShortIntensityImage2DReader : ArrayIntensityImage2DReader<short>
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="ShortIntensityImage2DReader"/> class.
        /// </summary>
        /// <param name="data">Array of data (size must be equal to <paramref name="width"/> * height!).</param>
        /// <param name="width">Preferred width of an image in pixels.</param>
        /// <param name="denormalizationRange">An optional value denormalization range.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShortIntensityImage2DReader(short[] data, int width, DenormalizationRange? denormalizationRange = null)
            : base(data, width, Intensity2DFormat.CompressedShort, denormalizationRange)
        {
        }
    }

    /// <summary>
    /// Default implementation of <see cref="IntensityImage2DReader"/>.
    /// </summary>
    public class Short2IntensityImage2DReader : Array2IntensityImage2DReader<short>
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="Short2IntensityImage2DReader"/> class.
        /// </summary>
        /// <param name="data">Two-dimensional array of data.</param>
        /// <param name="denormalizationRange">An optional value denormalization range.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Short2IntensityImage2DReader(short[,] data, DenormalizationRange? denormalizationRange = null)
            : base(data, Intensity2DFormat.CompressedShort, denormalizationRange)
        {
        }
    }

    /// <summary>
    /// Default implementation of <see cref="IntensityImage2DReader"/>.
    /// </summary>
    public class ArrayIntensityImage2DReader<T> : IntensityImage2DReader where T : unmanaged
    {
        /// <summary>
        /// Data array.
        /// </summary>
        private readonly T[] data;

        /// <summary>
        /// Size of one image row in bytes.
        /// </summary>
        private readonly int sliceSizeBytes;

        /// <summary>
        /// Constructs a new instance of the <see cref="ArrayIntensityImage2DReader{T}"/> class.
        /// </summary>
        /// <param name="data">Array of data (size must be equal to <paramref name="width"/> * height!).</param>
        /// <param name="width">Preferred width of an image in pixels.</param>
        /// <param name="intensityFormat">Format of intensity data.</param>
        /// <param name="denormalizationRange">An optional value denormalization range.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected unsafe ArrayIntensityImage2DReader(
            T[] data,
            int width,
            Intensity2DFormat intensityFormat,
            DenormalizationRange? denormalizationRange = null)
            : base(
                width,
                data.Length / width,
                intensityFormat)
        {
            this.data = data;
            this.DenormalizationRange = denormalizationRange;
            this.sliceSizeBytes = width * sizeof(T);
        }

        /// <summary>
        /// Creates resource.
        /// </summary>
        /// <param name="resourceWriter">GpuRenderer dependent object containing information about destination
        /// resource and which advises <see cref="IResourceReader"/> implementation how to write a resource.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InitializeResource(IResourceWriter2D resourceWriter)
        {
            resourceWriter.UpdateResource(this.data, this.sliceSizeBytes);
        }
    }

    /// <summary>
    /// Default implementation of <see cref="IntensityImage2DReader"/>.
    /// </summary>
    public class Array2IntensityImage2DReader<T> : IntensityImage2DReader where T : unmanaged
    {
        /// <summary>
        /// Data array.
        /// </summary>
        private readonly T[,] data;

        /// <summary>
        /// Size of one image row in bytes.
        /// </summary>
        private readonly int sliceSizeBytes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected unsafe Array2IntensityImage2DReader(
            T[,] data,
            Intensity2DFormat intensityFormat,
            DenormalizationRange? denormalizationRange = null)
            : base(
                data.GetLength(1),
                data.GetLength(0),
                intensityFormat)
        {
            this.data = data;
            this.DenormalizationRange = denormalizationRange;
            this.sliceSizeBytes = data.GetLength(1) * sizeof(T);
        }

        /// <summary>
        /// Creates resource.
        /// </summary>
        /// <param name="resourceWriter">GpuRenderer dependent object containing information about destination
        /// resource and which advises <see cref="IResourceReader"/> implementation how to write a resource.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InitializeResource(IResourceWriter2D resourceWriter)
        {
            resourceWriter.UpdateResource(this.data, this.sliceSizeBytes);
        }
    }
}

/*
 * Exposes a flat voxel array as a volume reader. The array subclass derives depth from the array
 * length, computes byte pitches from the element size and, in InitializeResource, passes the whole
 * array to a resource writer in one call. The abstract base keeps the description fixed, raises
 * DenormalizationRangeChanged on each range assignment and lets subclasses raise DataChanged
 * through OnDataChanged.
 */
using System;
using TelteRel.Interface.DataReaders;

namespace TelteRel.Volumes.DataReaders
{
    public partial class ArrayIntensityImage3DReader<T> : IntensityImage3DReader where T : unmanaged
    {
        private readonly T[] data;
        private readonly int rowPitch;
        private readonly int depthSlice;

        /// <summary>
        /// Depth is the integer quotient of the array length by one slice: 24 elements at width 4
        /// and height 2 give depth 3, and an array shorter than one slice gives depth 0, which the
        /// description constructor rejects.
        /// </summary>
        public unsafe ArrayIntensityImage3DReader(T[] data, int width, int height, Intensity3DFormat format, DenormalizationRange? valueRange)
            : base(new IntensityImage3DDescription(width, height, data.Length / (width * height), format))
        {
            this.data = data;
            // Pitches are in bytes, not elements: a float row of width 4 is 16 bytes, and at
            // height 2 a slice is 32 bytes.
            rowPitch = width * sizeof(T);
            depthSlice = rowPitch * height;
            DenormalizationRange = valueRange;
        }

        public override void InitializeResource(IResourceWriter3D resourceWriter)
        {
            resourceWriter.UpdateResource(data, rowPitch, depthSlice);
        }
    }

    public abstract class IntensityImage3DReader : IDataReader<IDataWriter3D>, IValueDataReader<IDataWriter3D>, IDenormalizationRangeOwner
    {
        private readonly IntensityImage3DDescription description;

        #region DataChanged event

        public event DataChangedDelegate<IDataWriter3D> DataChanged;
        protected void OnDataChanged(IDataWriter3D dataWriter) => DataChanged?.Invoke(this, dataWriter);

        #endregion

        protected IntensityImage3DReader(IntensityImage3DDescription description)
        {
            if (description.Width <= 0)
            {
                throw new ArgumentException(AppConstants.NegativeArgumentValueMessage);
            }

            if (description.Height <= 0)
            {
                throw new ArgumentException(AppConstants.NegativeArgumentValueMessage);
            }
            
            this.description = description;
        }

        public IntensityImage3DDescription Description => description;

        #region DenormalizationRange property

        private DenormalizationRange? denormalizationRange;
        public DenormalizationRange? DenormalizationRange
        {
            get => denormalizationRange;
            protected set
            {
                denormalizationRange = value;
                // Fires on every assignment, even when the new value equals the old one.
                DenormalizationRangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler DenormalizationRangeChanged;

        #endregion

        public abstract void InitializeResource(IResourceWriter3D resourceWriter);
    }
}

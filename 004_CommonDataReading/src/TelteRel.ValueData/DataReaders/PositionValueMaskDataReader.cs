using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.DataReaders;

namespace TelteRel.ValueData.DataReaders
{
    /// <summary>
    /// Abstract base class for data readers that substitute a 3D-position,
    /// a value (e.g. a temperature) and a <see cref="VertexMask" /> for each
    /// vertex.
    /// </summary>
    public abstract class PositionValueMaskDataReader : IDataReader<IPositionValueMaskDataWriter>
    {
        /// <summary>
        /// Raised through OnDataChanged. Subscribers receive this reader and a writer that pushes
        /// the changed data into the graphic resources.
        /// </summary>
        public event DataChangedDelegate<IPositionValueMaskDataWriter> DataChanged;

        /// <summary>
        /// Gets the number of vertices contained in this
        /// <see cref="PositionValueMaskDataReader" />.
        /// </summary>
        public int VertexCount { get; }

        /// <summary>
        /// Derived classes write the full initial position, value and mask buffers here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract void InitializeResources(
            IResourceWriter1D positionsWriter,
            IResourceWriter1D valuesWriter,
            IResourceWriter1D masksWriter);



        /// <summary>
        /// Function that invokes the
        /// <see cref="DataChanged" /> event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnDataChanged(IPositionValueMaskDataWriter dataWriter)
        {
            // When there are no subscribers, this call does nothing.
            this.DataChanged?.Invoke(this, dataWriter);
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="PositionValueMaskDataReader" />
        /// class. The base constructor that should be called by derived classes.
        /// </summary>
        /// <param name="vertexCount">
        /// The number of vertices contained in this instance.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected PositionValueMaskDataReader(int vertexCount)
        {

            // Zero and negative counts are rejected, so VertexCount is always at least 1.
            if (vertexCount <= 0)
            {
                throw new ArgumentException("Vertex count must be a positive number.");
            }

            VertexCount = vertexCount;
        }



        /// <summary>
        /// Returns a string description of this
        /// <see cref="PositionValueMaskDataReader" />.
        /// </summary>
        /// <returns>
        /// A string describing this instance.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return $"Position-value-only data reader ({VertexCount} vertices)";
        }
    }
}

/*
 * Keeps a CPU-side copy of per-vertex positions, values and optional masks, and reports each
 * change to them as a small writer object. InitializeResources pushes the full arrays to three
 * resource writers. Each Update method checks its input, copies the requested range into the local
 * array, then passes OnDataChanged a writer that uploads only that range to the matching resource.
 * The whole-array and single-element overloads all funnel into the ranged overload, so the checks
 * and the notification happen in one place. The mask array stays null until the first mask update.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;

namespace TelteRel.ValueData.DataReaders
{
    public class DynamicPositionValueMaskDataReader : PositionValueMaskDataReader
    {
		/// <summary>
		/// Both positions and values are allocated at the vertexCount passed to the constructor, so
		/// their lengths always equal VertexCount.
		/// </summary>
		private readonly Vector3F[] positions;
		private readonly float[] values;
		/// <summary>
		/// Null until UpdateMasks first runs; while it is null, InitializeResources skips the masks
		/// writer.
		/// </summary>
		private VertexMask[] masks;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DynamicPositionValueMaskDataReader(int vertexCount) : base(vertexCount)
		{ 
			positions = new Vector3F[vertexCount];
			values = new float[vertexCount];
		}

		#region Resource Management

		/// <summary>
		/// Uploads the complete current arrays, so resources set up after several updates still
		/// receive the latest data.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void InitializeResources(IResourceWriter1D positionsWriter, IResourceWriter1D valuesWriter, IResourceWriter1D masksWriter)
        {
            positionsWriter.UpdateResource(positions);
			valuesWriter.UpdateResource(values);
			if (masks != null) masksWriter.UpdateResource(masks);
        }

		#endregion

		#region Data update functions

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdatePositions(Vector3F[] newPositions)
        {
			Validate(newPositions);
            // The whole-array form requires exactly one entry per vertex; a shorter array throws
            // here even though the ranged overload would accept it as a partial copy.
            if (newPositions.Length != VertexCount) throw new ArgumentException("Wrong vertex count");
			// Copies the full range: source 0, destination 0, and a count equal to the vertex
			// count, since positions was allocated at that length.
			UpdatePositions(newPositions, 0, 0, positions.Length);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdatePositions(Vector3F[] newPositions, int sourceIndex, int destinationIndex, int count)
        {
            Validate(newPositions);
			ValidateBounds(sourceIndex, count, newPositions.Length);
            ValidateBounds(destinationIndex, count, VertexCount);
			// The copy runs only after both bounds checks pass, so a bad range throws and leaves
			// the local array untouched.
			Array.Copy(newPositions, sourceIndex, positions, destinationIndex, count);

            // The writer keeps the caller's array and the same indexes, so its Write uploads the
            // slice from newPositions rather than from the local copy.
            OnDataChanged(new PositionUpdateWriter(newPositions, sourceIndex, destinationIndex, count));
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdatePositions(Vector3F position, int index)
        {
			// Wraps the single position in a one-element array copied from source 0 into slot
			// index; an index outside 0 to VertexCount - 1 fails the destination bounds check.
			UpdatePositions(new [] { position }, 0, index, 1);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateValues(float[] newValues)
        {
			Validate(newValues);
            if (newValues.Length != VertexCount) throw new ArgumentException("Wrong vertex count");
			// Like the position overload, this copies all VertexCount entries from index 0 to
			// index 0.
			UpdateValues(newValues, 0, 0, positions.Length);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateValues(float[] newValues, int sourceIndex, int destinationIndex, int count)
        {
            Validate(newValues);
            ValidateBounds(sourceIndex, count, newValues.Length);
            ValidateBounds(destinationIndex, count, VertexCount);
			Array.Copy(newValues, sourceIndex, values, destinationIndex, count);
			
            OnDataChanged(new ValueUpdateWriter(newValues, sourceIndex, destinationIndex, count));
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateValues(float value, int index)
        {
			// A single value becomes a one-element array, so only slot index changes and only that
			// slot is uploaded.
			UpdateValues(new [] { value }, 0, index, 1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateMasks(VertexMask[] newMasks)
        {
			Validate(newMasks);
            if (newMasks.Length != VertexCount) throw new ArgumentException("Wrong vertex count");
			UpdateMasks(newMasks, 0, 0, newMasks.Length);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateMasks(VertexMask[] newMasks, int sourceIndex, int destinationIndex, int count)
        {
			Validate(newMasks);
            ValidateBounds(sourceIndex, count, newMasks.Length);
            ValidateBounds(destinationIndex, count, VertexCount);
			// This must run before Array.Copy, because masks is still null on the first mask
			// update. The new array starts with default VertexMask entries, so vertices outside
			// the copied range keep that default.
			InitializeMaskValues();
			Array.Copy(newMasks, sourceIndex, masks, destinationIndex, count);
            
            OnDataChanged(new MaskUpdateWriter(newMasks, sourceIndex, destinationIndex, count));
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void InitializeMaskValues()
		{
			if (masks == null) masks = new VertexMask[VertexCount];
		}

        private class PositionUpdateWriter : IPositionValueMaskDataWriter
        {
            private readonly Vector3F[] newPositions;
            private readonly int sourceIndex;
            private readonly int destinationIndex;
            private readonly int count;

			[MethodImpl(MethodImplOptions.NoInlining)]
            public PositionUpdateWriter(Vector3F[] newPositions, int sourceIndex, int destinationIndex, int count)
            {
                this.newPositions = newPositions;
                this.sourceIndex = sourceIndex;
                this.destinationIndex = destinationIndex;
                this.count = count;
            }

			[MethodImpl(MethodImplOptions.NoInlining)]
            public void Write(IResourceWriter1D positionsWriter, IResourceWriter1D valuesWriter, IResourceWriter1D masksWriter)
            {
                // UpdateResource takes source index, count, then destination index, which is a
                // different order from Array.Copy's source, destination, count.
                positionsWriter.UpdateResource(newPositions, sourceIndex, count, destinationIndex);
            }
        }

        private class ValueUpdateWriter : IPositionValueMaskDataWriter
        {
            private readonly float[] newValues;
            private readonly int sourceIndex;
            private readonly int destinationIndex;
            private readonly int count;

			[MethodImpl(MethodImplOptions.NoInlining)]
            public ValueUpdateWriter(float[] newValues, int sourceIndex, int destinationIndex, int count)
            {
                this.newValues = newValues;
                this.sourceIndex = sourceIndex;
                this.destinationIndex = destinationIndex;
                this.count = count;
            }

			[MethodImpl(MethodImplOptions.NoInlining)]
            public void Write(IResourceWriter1D positionsWriter, IResourceWriter1D valuesWriter, IResourceWriter1D masksWriter)
            {
                valuesWriter.UpdateResource(newValues, sourceIndex, count, destinationIndex);
            }
        }

        private class MaskUpdateWriter : IPositionValueMaskDataWriter
        {
            private readonly VertexMask[] newMasks;
            private readonly int sourceIndex;
            private readonly int destinationIndex;
            private readonly int count;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MaskUpdateWriter(VertexMask[] newMasks, int sourceIndex, int destinationIndex, int count)
            {
                this.newMasks = newMasks;
                this.sourceIndex = sourceIndex;
                this.destinationIndex = destinationIndex;
                this.count = count;
            }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Write(IResourceWriter1D positionsWriter, IResourceWriter1D valuesWriter, IResourceWriter1D masksWriter)
            {
                masksWriter.UpdateResource(newMasks, sourceIndex, count, destinationIndex);
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		static void Validate(Vector3F[] array)
		{
			if (array == null) throw new ArgumentNullException("new positions array");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static void Validate(float[] array)
		{
			if (array == null) throw new ArgumentNullException("new values array");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static void Validate(VertexMask[] array)
		{
			if (array == null) throw new ArgumentNullException("new masks array");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static void ValidateBounds(int index, int count, int length)
		{
            // Rejects negative indexes or counts and ranges that run past the end; for example,
            // index 8 with count 3 against length 10 gives 11 > 10 and throws, while count 0 at
            // index 10 passes.
            if (index + count > length || index < 0 || count < 0) throw new ArgumentOutOfRangeException();
		}
        #endregion
    }
}

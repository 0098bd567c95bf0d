/*
 * Keeps resizable position and mask arrays plus a draw region, and reports changes to subscribers
 * as writer objects raised through OnDataChanged, so a subscriber can replay each change onto its
 * own resources through an updater. The update methods check ranges against Capacity, change the
 * local arrays, and then raise a writer that describes only the changed slice. SetCapacity raises
 * a writer that carries the whole resized arrays, and InitializeResources replays the whole stored
 * state at once. Positions stay null until a nonzero capacity is set, and masks are created lazily
 * on the first mask update.
 */
using System;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.DataReaders
{
    /// <summary>
    /// Динамический класс позиций и масок. В их обеих содержится информация! То есть при управлении предполагаемется, 
    /// что useCustomMask = true!
    /// То есть например если вызвать UpdatePositions и потом обновить маски, то всё сломается!
    /// </summary>
    public class DynamicPositionMaskDataReader : PositionMaskDataReader
    {
	    /// <summary>
	    /// Once allocated, both arrays have a length equal to Capacity, because SetCapacity resizes
	    /// both and UpdateMasksInternal creates masks at Capacity.
	    /// </summary>
	    private Vector3F[] positions;
	    private VertexMask[] masks;
        private int storageCapacity;

        public int Capacity
        {
	        get => storageCapacity;
	        private set => storageCapacity = value;
        }
        
        /// <summary>
        /// Null until SetDrawRegion is called; until then the DrawRegion property reads as default,
        /// with an offset and count of zero.
        /// </summary>
        private DrawRegion? drawRegion;
        public DrawRegion DrawRegion
        {
	        get => drawRegion ?? default;
	        private set => drawRegion = value;
        }

        #region Constructors
        public DynamicPositionMaskDataReader() { }

        /// <summary>
        /// A capacity of zero leaves positions null, because SetCapacity returns early when the
        /// capacity does not change.
        /// </summary>
        public DynamicPositionMaskDataReader(int initialCapacity)
        {
	        SetCapacity(initialCapacity);
        }
        #endregion

        /// <summary> Вызывается при инициализации, но по определению класса не важно. Инициализация осуществляется сохранёнными данными.</summary>
        public override void InitializeResources(IPositionMaskDataReaderUpdater updater)
		{
			// Capacity is set on the positions writer before any data is written. The draw region
			// is sent even if it was never set, as offset and count zero. Null arrays are skipped,
			// so a reader with no capacity sends only these two settings.
			updater.PositionsWriter.SetCapacity(Capacity);
			
			updater.SetDrawRegion(DrawRegion);

            if (positions != null)
            {
                updater.PositionsWriter.UpdateResource(positions);
            }

            if (masks != null)
            {
                updater.VertexMaskWriter.UpdateResource(masks);
            }
        }


        #region Управление отrисовкой точек
		/// <summary> Изменяет DrawRegion, механизмом оповещения изменений. Валидирует. </summary>
        public void SetDrawRegion(DrawRegion drawRegion)
        {
	        // Checked against the current Capacity: with Capacity 10, offset 8 and count 4 throws.
	        // The local value is stored before subscribers are told.
	        ValidateRegion(drawRegion.Offset, drawRegion.Count, Capacity);
            this.DrawRegion = drawRegion;
            
	        OnDataChanged(new SetDrawRegionWriter(drawRegion));

        }

		public void UpdateMasks(VertexMask[] masks, int sourceIndex, int sourceLength, int destinationIndex)
		{
			// Creates the mask array at Capacity on first use so Array.Copy below has a target;
			// this happens before validation can throw.
			UpdateMasksInternal();
			
			// The source span must fit the caller's array and the destination span must fit
			// Capacity; both spans use the same length.
			ValidateRegion(sourceIndex, sourceLength, masks.Length);
			ValidateRegion(destinationIndex, sourceLength, Capacity);
			
			Array.Copy(masks, sourceIndex, this.masks, destinationIndex, sourceLength);
			
			// The writer carries the caller's array and source index, not the local copy.
			OnDataChanged(new UpdateVertexMasks(masks, sourceIndex, destinationIndex, sourceLength));
		}

		public void UpdateMask(VertexMask mask, int index)
		{
			UpdateMasksInternal();
			
			// A single slot must lie inside Capacity, so index runs from 0 to Capacity - 1.
			ValidateRegion(index, 1, Capacity);
			
			masks[index] = mask;
			OnDataChanged(new UpdateSingleMask(mask, index));
		}

		public void UpdatePositions(Vector3F[] points, int sourceIndex, int sourceLength, int destinationIndex)
        {
            // Uses the same range rules as UpdateMasks. The positions array must already exist, so
            // a nonzero SetCapacity has to come first.
            ValidateRegion(sourceIndex, sourceLength, points.Length);
            ValidateRegion(destinationIndex, sourceLength, Capacity);

			Array.Copy(points, sourceIndex, positions, destinationIndex, sourceLength);
			
			OnDataChanged(new UpdateVector3F(points, sourceIndex, destinationIndex, sourceLength));
		}

		public void UpdatePosition(Vector3F point, int index)
		{
			ValidateRegion(index, 1, Capacity);
			positions[index] = point;
			OnDataChanged(new UpdateSingleVector3F(point, index));
		}

		public void Move(int index, int count, int shift)
		{
			// Both the source span and the shifted span must fit in Capacity, and shift may be
			// negative. For example, index 2, count 3 and shift -1 move slots 2..4 to 1..3.
			ValidateRegion(index, count, Capacity);
			ValidateRegion(index + shift, count, Capacity);
			
			if(positions != null)
			{
				var destinationIndex = index + shift;

				// Array.Copy handles overlapping spans in the same array as if the source had been
				// copied out first.
				Array.Copy(positions, index, positions, destinationIndex, count);
				// The data has already moved, so the writer sends the local array with source and
				// destination both at the new offset.
				OnDataChanged(new UpdateVector3F(positions, destinationIndex, destinationIndex, count));
			}
			if (masks != null)
			{
				var destinationIndex = index + shift;

				Array.Copy(masks, index, masks, destinationIndex, count);
				OnDataChanged(new UpdateVertexMasks(masks, destinationIndex, destinationIndex, count));
			}
		}
		#endregion
		
		
        public void SetCapacity(int newCapacity)
        {
            // An unchanged capacity returns before the sign check and raises no notification.
            if (Capacity == newCapacity) return;
            if (newCapacity < 0) throw new Exception($"{nameof(newCapacity)} < 0!");
			
            // Positions are always allocated here, while masks are resized only if they already
            // exist.
            if (positions != null)
            {
                positions = CopyArray(positions, Capacity, newCapacity);
            }
            else
            {
                positions = new Vector3F[newCapacity];
            }
			
            if (masks != null)
            {
                masks = CopyArray(masks, Capacity, newCapacity);
            }

            Capacity = newCapacity;

            // Subscribers get the whole resized arrays rather than a slice.
            OnDataChanged(new InitializeWriter(positions, masks, newCapacity));
		}

		private void UpdateMasksInternal()
		{
			masks = masks ?? new VertexMask[Capacity];
		}

		/// <summary>
		/// Throws when the span runs past length or either value is negative. For example, index 3,
		/// count 2 and length 4 give 5 &gt; 4 and throw, while index 4 with count 0 passes.
		/// </summary>
		private static void ValidateRegion(int index, int count, int length)
		{
			if (index + count > length || index < 0 || count < 0)
			{
				throw new ArgumentOutOfRangeException(index.ToString());
			}
		}
		
		/// <summary>
		/// Keeps the first min(old, new) entries: going from 4 to 2 keeps two, and going from 2 to
		/// 5 keeps two and leaves three at default.
		/// </summary>
		private static T[] CopyArray<T>(T[] source, int previousCapacity, int newCapacity)
		{
			var destination = new T[newCapacity];
            
			Array.Copy(source, 0, destination, 0, Math.Min(previousCapacity, newCapacity));

			return destination;
		}
		        
        #region Unsafe Methods
        /// <summary>
        /// Should be used only if you really know what you are worried about
        /// </summary>
        public Vector3F[] GetPositionsUnsafe() => positions;
        #endregion


		/// <summary>
		/// Replays a slice copy onto the positions writer; a length of zero is sent as a write of
		/// the whole array instead of an empty slice.
		/// </summary>
		private class UpdateVector3F : IPositionMaskDataWriter
        {
	        private readonly Vector3F[] data;
	        private readonly int sourceIndex;
	        private readonly int destinationIndex;
	        private readonly int length;

	        public UpdateVector3F(Vector3F[] data, int sourceIndex, int destinationIndex, int length)
	        {
		        this.data = data;
		        this.sourceIndex = sourceIndex;
		        this.destinationIndex = destinationIndex;
		        this.length = length;
	        }

	        public void Write(IPositionMaskDataReaderUpdater updater)
	        {
		        if(length == 0)
		        {
			        updater.PositionsWriter.UpdateResource(data);
			        return;
		        }
		        updater.PositionsWriter.UpdateResource(data, sourceIndex, length, destinationIndex);
	        }
        }

        /// <summary>
        /// Does the same as UpdateVector3F, including the zero-length case, but targets the mask
        /// writer.
        /// </summary>
        private class UpdateVertexMasks : IPositionMaskDataWriter
        {
	        private readonly VertexMask[] data;
	        private readonly int sourceIndex;
	        private readonly int destinationIndex;
	        private readonly int length;

	        public UpdateVertexMasks(VertexMask[] data, int sourceIndex, int destinationIndex, int length)
	        {
		        this.data = data;
		        this.sourceIndex = sourceIndex;
		        this.destinationIndex = destinationIndex;
		        this.length = length;
	        }
	        
	        public void Write(IPositionMaskDataReaderUpdater updater)
	        {
		        if(length == 0)
		        {
			        updater.VertexMaskWriter.UpdateResource(data);
			        return;
		        }
		        updater.VertexMaskWriter.UpdateResource(data, sourceIndex, length, destinationIndex);
	        }
        }

        private class SetDrawRegionWriter : IPositionMaskDataWriter
        {
	        private readonly DrawRegion drawRegion;

	        public SetDrawRegionWriter(DrawRegion drawRegion)
	        {
		        this.drawRegion = drawRegion;
	        }

	        public void Write(IPositionMaskDataReaderUpdater updater)
	        {
				updater.SetDrawRegion(drawRegion);
	        }
        }

        /// <summary>
        /// Replays a resize: it sets the positions capacity, then writes both whole arrays from
        /// index 0, skipping masks while they are null.
        /// </summary>
        private class InitializeWriter : IPositionMaskDataWriter
        {
	        private readonly Vector3F[] positions;
	        private readonly VertexMask[] masks;
	        private readonly int capacity;

	        public InitializeWriter(Vector3F[] positions, VertexMask[] masks, int capacity)
	        {
		        this.positions = positions;
		        this.masks = masks;
		        this.capacity = capacity;
	        }
	        
	        public void Write(IPositionMaskDataReaderUpdater updater)
	        {
		        updater.PositionsWriter.SetCapacity(capacity);
		        updater.PositionsWriter.UpdateResource(positions, 0, positions.Length, 0);

		        if (masks != null)
		        {
			        updater.VertexMaskWriter.UpdateResource(masks, 0, masks.Length, 0);
		        }
	        }
        }

        /// <summary>
        /// Wraps the single value in a one-element array so the slice overload can write it at
        /// index; UpdateSingleVector3F does the same for positions.
        /// </summary>
        private class UpdateSingleMask : IPositionMaskDataWriter
        {
	        private readonly VertexMask mask;
	        private readonly int index;

            public UpdateSingleMask(VertexMask mask, int index)
            {
	            this.mask = mask;
	            this.index = index;
            }

	        public void Write(IPositionMaskDataReaderUpdater updater)
	        {
		        updater.VertexMaskWriter.UpdateResource(new[]{mask}, 0, 1, index);
	        }
        }

        private class UpdateSingleVector3F : IPositionMaskDataWriter
        {
	        private readonly Vector3F position;
	        private readonly int index;

            public UpdateSingleVector3F(Vector3F position, int index)
            {
	            this.position = position;
	            this.index = index;
            }
            
	        public void Write(IPositionMaskDataReaderUpdater updater)
	        {
		        updater.PositionsWriter.UpdateResource(new[]{position}, 0, 1, index);
	        }
        }
    }
}

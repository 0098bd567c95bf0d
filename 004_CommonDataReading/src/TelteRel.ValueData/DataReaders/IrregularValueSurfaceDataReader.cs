/*
 * Builds a renderable surface from scattered 3D points that carry scalar values. At construction
 * it triangulates the points in the plane left after dropping one axis, then derives wireframe
 * indices and smooth normals from that triangulation. InitializeResources uploads all of these
 * arrays. UpdateValues and UpdateVertexMasks change values or masks in place and hand
 * OnDataChanged a writer that re-uploads just the changed range from the reader's own arrays.
 * Geometry stays as built; contour sections are computed on demand from positions, values and
 * indices, and ContoursChanged fires after each value update.
 */
using TelteRel.Interface.DataReaders;
using System;
using TelteRel.Interface.Processing.Triangulation;
using TelteRel.Interface.Data;
using System.Runtime.CompilerServices;
using TelteRel.Interface;
using TelteRel.Interface.Processing.Sections;
using TelteRel.Interface.Processing;
using System.Collections.Generic;

namespace TelteRel.ValueData.DataReaders {
    public class IrregularValueSurfaceDataReader : ValueSurfaceDataReader, ITriangleContoursProvider
	{
        public event ContoursChangedDelegate ContoursChanged;

		/// <summary>
		/// Axis index 0, 1 or 2 that the triangulation ignores; for example, 2 triangulates on the
		/// x and y coordinates.
		/// </summary>
		readonly int coordinateToIgnoreOnTriangulation;
        /// <summary>
        /// Holds the caller's arrays by reference, so later value and mask updates write into those
        /// same arrays.
        /// </summary>
        readonly Vector3F[] positions;
        /// <summary>
        /// Null when the constructor without vertexMasks is used; InitializeResources then skips
        /// the masks writer.
        /// </summary>
        readonly VertexMask[] masks;
        readonly float[] values;

        /// <summary>
        /// Normals, indices and wireframeIndices are all produced once, in Initialize.
        /// </summary>
        Vector3F[] normals;
        int[] indices;
        int[] wireframeIndices;

        OneAxisBounds? valueRange;
        public OneAxisBounds? ValueRange {
            get { return valueRange; }
            private set { valueRange = value; }
        }

		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IrregularValueSurfaceDataReader(Vector3F[] positions, float[] values, int triangulationOrthoAxisIndex, OneAxisBounds? valueRange)
        {
			Validate(triangulationOrthoAxisIndex);
            // Null arrays raise NullReferenceException rather than ArgumentNullException; the
            // lengths must also match, because every array is indexed per vertex.
            if (positions == null) throw new NullReferenceException("Positions array is the null reference");
			if (values == null) throw new NullReferenceException("Values array is the null reference");
			if(positions.Length != values.Length) throw new ArgumentException("Array lenght mismatch");

			this.coordinateToIgnoreOnTriangulation = triangulationOrthoAxisIndex;
            this.positions = positions;
            this.values = values;

            // Initialize reads positions and the axis index, so it has to run after both fields
            // are assigned.
            Initialize(valueRange);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IrregularValueSurfaceDataReader(Vector3F[] positions, float[] values, int triangulationOrthoAxisIndex, VertexMask[] vertexMasks, OneAxisBounds? valueRange)
        {
			Validate(triangulationOrthoAxisIndex);
			if (positions == null) throw new NullReferenceException("Positions array is the null reference");
			if (values == null) throw new NullReferenceException("Values array is the null reference");
			if (vertexMasks == null) throw new NullReferenceException("VertexMasks array is the null reference");
			if (positions.Length != values.Length || positions.Length != vertexMasks.Length) throw new ArgumentException("Array lenght mismatch");

			this.coordinateToIgnoreOnTriangulation = triangulationOrthoAxisIndex;
            this.positions = positions;
            this.values = values;
            this.masks = vertexMasks;

            Initialize(valueRange);
        }

		#endregion

		#region Resource Management

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void InitializeResources(IResourceWriter1D positionsWriter, 
                                                 IResourceWriter1D normalWriter,
                                                 IResourceWriter1D valueWriter,
                                                 IResourceWriter1D indexWriter,
                                                 IResourceWriter1D wireframeIndexWriter,
												 IResourceWriter1D vertexMasksWriter)
        {
            positionsWriter.UpdateResource(positions);
            normalWriter.UpdateResource(normals);
            valueWriter.UpdateResource(values);
            indexWriter.UpdateResource(indices);
            wireframeIndexWriter.UpdateResource(wireframeIndices);
			if(masks != null) vertexMasksWriter.UpdateResource(masks);
		}

		/// <summary>
		/// The parameters are ordered source index, length, destination index. Array.Copy is the
		/// only check on the range, and triangulation and normals are not recomputed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateValues(float[] newValues, int sourceIndex, int length, int destinationIndex)
        {
			Array.Copy(newValues, sourceIndex, values, destinationIndex, length);
			// The writer gets destinationIndex as its source index because it reads from this
			// reader's values, where the new data now sits. For example, copying 4 values from
			// newValues[10] to slot 2 makes it upload values[2..5] to resource slots 2..5.
			OnDataChanged(new ValuesUpdateWriter(this, destinationIndex, length, destinationIndex));
            // Contours depend on values, so they are flagged here; mask updates do not raise this
            // event.
            RaiseContoursChanged();
        }
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateVertexMasks(VertexMask[] newMasks, int sourceIndex, int length, int destinationIndex)
        {
			Array.Copy(newMasks, sourceIndex, masks, destinationIndex, length);
			OnDataChanged(new MasksUpdateWriter(this, destinationIndex, length, destinationIndex));
		}

        /// <summary>
        /// Reads reader.values when Write is called, so it uploads whatever that range holds at
        /// that moment.
        /// </summary>
        class ValuesUpdateWriter : IValueSurfaceDataWriter
        {
            readonly IrregularValueSurfaceDataReader reader;
            readonly int destinationIndex, sourceIndex, length;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ValuesUpdateWriter(IrregularValueSurfaceDataReader reader, int sourceIndex, int length, int destinationIndex)
            {
                this.reader = reader;
                this.sourceIndex = sourceIndex;
                this.destinationIndex = destinationIndex;
                this.length = length;
            }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Write(IResourceWriter1D positionWriter,
               IResourceWriter1D normalWriter,
               IResourceWriter1D valueWriter,
               IResourceWriter1D indexWriter,
               IResourceWriter1D wireFrameIndexWriter,
               IResourceWriter1D masksWriter)
            {
                valueWriter.UpdateResource(reader.values, sourceIndex, length, destinationIndex);
            }
        }

        class MasksUpdateWriter : IValueSurfaceDataWriter
        {
            readonly IrregularValueSurfaceDataReader reader;
            readonly int destinationIndex, sourceIndex, length;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MasksUpdateWriter(IrregularValueSurfaceDataReader reader, int sourceIndex, int length, int destinationIndex)
            {
                this.reader = reader;
                this.sourceIndex = sourceIndex;
                this.destinationIndex = destinationIndex;
                this.length = length;
            }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Write(IResourceWriter1D positionWriter,
               IResourceWriter1D normalWriter,
               IResourceWriter1D valueWriter,
               IResourceWriter1D indexWriter,
               IResourceWriter1D wireFrameIndexWriter,
               IResourceWriter1D masksWriter)
            {
                masksWriter.UpdateResource(reader.masks, sourceIndex, length, destinationIndex);
            }
        }

		#endregion

		#region initialization

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Initialize(OneAxisBounds? valueRange)
        {
            // Triangle indices come from a 2D Delaunay triangulation in the plane left by dropping
            // one axis; the wireframe, normals and contours are all built from them.
            indices = DelaunayTriangulation2D.Triangulate(positions, coordinateToIgnoreOnTriangulation);
            wireframeIndices = GridHelper.GetWireframeIndices(indices);
            
            normals = new Vector3F[positions.Length];
            // Fills one normal per vertex, smoothed across the triangles that share the vertex.
            NormalProcessor.GetSmoothNormals(positions, indices, normals);

            this.ValueRange = valueRange;
			// The counts are published only after the index arrays exist, because they are taken
			// from those arrays' lengths.
			WireframeIndexCount = wireframeIndices.Length;
            IndexCount = indices.Length;
            VertexCount = positions.Length;
        }

		private void Validate(int axisIndex)
		{
			if (axisIndex < 0 || axisIndex > 2) throw new ArgumentException("Triangulation coordinate index can be only 0, 1 or 2 that corresponds to axises");
		}

		#endregion

		public List<AbstractTriangleSection>[] GetSections(IEnumerable<float> levels)
		{
			// When no value range is set, the overload without a range is used; otherwise the
			// range is passed along as well.
			return ValueRange == null ?
				ContourBuilder.GetContour(positions, values, indices, levels) :
				ContourBuilder.GetContour(positions, values, indices, levels, ValueRange.Value);
		}

		#region notification

		private void RaiseContoursChanged()
		{
			// Passes null as the event arguments, so handlers must not depend on them.
			ContoursChanged?.Invoke(this, null);
		}

		#endregion
	}
}

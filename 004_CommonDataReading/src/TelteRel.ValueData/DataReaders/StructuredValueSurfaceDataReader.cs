using System;
using System.Collections.Generic;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.Processing;
using TelteRel.Interface.Processing.Sections;
using TelteRel.Interface;

namespace TelteRel.ValueData.DataReaders
{

    /// <summary>
    /// A class handling a value surface, whose x and y positions are aligned on a grid and the connectivity
    /// between those two points for all three dimensions is implied by this grid arrangement.
    /// </summary>
    public class StructuredValueSurfaceDataReader : ValueSurfaceDataReader, ITriangleContoursProvider
    {

        #region " private fields "

        // dimensions
        private readonly int width;
        private readonly int height;

        // values of the surface
        private readonly Vector3F[] positions;
        private readonly VertexMask[] vertexMasks;
        private readonly float[] values;

        // resources required for rendering
        private Vector3F[] normals;
        private int[] wireframeIndices;
        private int[] indices;

        public event ContoursChangedDelegate ContoursChanged;

        #endregion

        #region " properties "

        /// <summary>
        /// A range defining the boundaries for values. Coloring will be done within this range.
        /// </summary>
        public OneAxisBounds? ValueRange { get; private set; }

        #endregion

        #region " constructors "

        /// <summary>
        /// Creates a new instance of the structured reader.
        /// </summary>
        /// <param name="positions">An array of 3D positions.</param>
        /// <param name="values">An array of scalar values for each 3D position.</param>
        /// <param name="width">The geometries width.</param>
        /// <param name="height">The geometries height.</param>
        /// <param name="valueRange">Enter a valid range, if the coloring should be done between this minimum
        /// and this maximum.</param>
        public StructuredValueSurfaceDataReader(Vector3F[] positions, float[] values, int width, int height, OneAxisBounds? valueRange)
        {
            if ((width <= 0) || (height <= 0))
            {
                throw new ArgumentException();
            }
            if (positions == null)
            {
                throw new NullReferenceException(nameof(positions));
            }
            if (values == null)
            {
                throw new NullReferenceException(nameof(values));
            }
            if (positions.Length != values.Length)
            {
                throw new ArgumentException();
            }
            this.positions = positions;
            this.values = values;
            this.width = width;
            this.height = height;
            Setup(valueRange);
        }

        /// <summary>
        /// Creates a new instance of the structured reader.
        /// </summary>
        /// <param name="positions">An array of 3D positions.</param>
        /// <param name="values">An array of scalar values for each 3D position.</param>
        /// <param name="vertexMasks">An array of vertex masks.</param>
        /// <param name="width">The geometries width.</param>
        /// <param name="height">The geometries height.</param>
        /// <param name="valueRange">Enter a valid range, if the coloring should be done between this minimum
        /// and this maximum.</param>
        public StructuredValueSurfaceDataReader(Vector3F[] positions, float[] values, VertexMask[] vertexMasks,
            int width, int height, OneAxisBounds? valueRange)
        {
            if ((width <= 0) || (height <= 0))
            {
                throw new ArgumentException();
            }
            if (positions == null)
            {
                throw new NullReferenceException(nameof(positions));
            }
            if (values == null)
            {
                throw new NullReferenceException(nameof(values));
            }
            if (vertexMasks == null)
            {
                throw new NullReferenceException(nameof(vertexMasks));
            }
            if (positions.Length != values.Length)
            {
                throw new ArgumentException();
            }
            if (positions.Length != vertexMasks.Length)
            {
                throw new ArgumentException();
            }
            this.positions = positions;
            this.values = values;
            this.vertexMasks = vertexMasks;
            this.width = width;
            this.height = height;
            Setup(valueRange);
        }

        #endregion

        #region " public methods "

        /// <summary>
        /// Typically called by the corresponding renderer, once per drawcall providing the resource writers.
        /// </summary>
        /// <param name="positionsWriter">A 1D resource to write position data to.</param>
        /// <param name="normalWriter">A 1D resource to write normal data to.</param>
        /// <param name="valueWriter">A 1D resource to write value data to.</param>
        /// <param name="indexWriter">A 1D resource to write index data to.</param>
        /// <param name="wireframeIndexWriter">A 1D resource to write index data to, if wireframe
        /// rendering is desired.</param>
        /// <param name="vertexMasksWriter">A 1D resource to write vertex mask data to; if available and the renderer supports
        /// surface masking.</param>
        public override void InitializeResources(IResourceWriter1D positionsWriter, IResourceWriter1D normalWriter,
            IResourceWriter1D valueWriter, IResourceWriter1D indexWriter, IResourceWriter1D wireframeIndexWriter,
            IResourceWriter1D vertexMasksWriter)
        {
            positionsWriter.UpdateResource(positions);
            normalWriter.UpdateResource(normals);
            valueWriter.UpdateResource(values);
            indexWriter.UpdateResource(indices);
            wireframeIndexWriter.UpdateResource(wireframeIndices);

            // "feature" rendering?
            if (this.vertexMasks != null) { vertexMasksWriter.UpdateResource(this.vertexMasks); }
        }

        /// <summary>
        /// Updates the positions in this surface dataset at a given aray index.
        /// </summary>
        /// <param name="newPositions">The new positions.</param>
        /// <param name="sourceIndex">The index in newPositions, where copying starts.</param>
        /// <param name="length">The number of positions to replace (i.e. length of newPosisions).</param>
        /// <param name="destinationIndex">The index, where the positions should be replaced.</param>
        public void UpdatePositions(Vector3F[] newPositions, int sourceIndex, int length, int destinationIndex)
        {
            Array.Copy(newPositions, sourceIndex, positions, destinationIndex, length);
            this.normals = new Vector3F[this.positions.Length];
            NormalProcessor.GetSmoothNormals(this.positions, this.indices, this.normals);
            OnDataChanged(new PositionsWriter(this, destinationIndex, length, destinationIndex));
            RecalculateData();
        }

        /// <summary>
        /// Updates the values in this surface dataset at a given aray index.
        /// </summary>
        /// <param name="newValues">The new values.</param>
        /// <param name="sourceIndex">The index in newValues, where copying starts.</param>
        /// <param name="length">The number of values to replace (i.e. length of newValues).</param>
        /// <param name="destinationIndex">The index, where the values should be replaced.</param>
        public void UpdateValues(float[] newValues, int sourceIndex, int length, int destinationIndex)
        {
            Array.Copy(newValues, sourceIndex, values, destinationIndex, length);
            OnDataChanged(new ValuesWriter(this, destinationIndex, length, destinationIndex));
            RecalculateData();
        }

        /// <summary>
        /// Only applicable, if 'feature' rendering is used and vertex masks are available.
        /// </summary>
        public void UpdateVertexMasks(VertexMask[] newMasks, int sourceIndex, int length, int destinationIndex)
        {
            Array.Copy(newMasks, sourceIndex, vertexMasks, destinationIndex, length);
            OnDataChanged(new VertexMasksWriter(this, destinationIndex, length, destinationIndex));
        }

        public List<AbstractTriangleSection>[] GetSections(IEnumerable<float> levels)
        {
            if (ValueRange != null)
                return ContourBuilder.GetContour(positions, values, indices, levels, ValueRange.Value);
            else
                return ContourBuilder.GetContour(positions, values, indices, levels);
        }
        #endregion

        // ########################################## ADDITIONAL STUFF ##########################################

        #region " private methods "

        /// <summary>
        /// Ensures that all variables, that will be used later, are initialized properly.
        /// </summary>
        /// <param name="valueRange">The value range (optional).</param>
        private void Setup(OneAxisBounds? valueRange)
        {
            // calculate indices
            this.indices = GridHelper.GetStructuredTriangleListIndices(0, width, height, 1);
            this.wireframeIndices = GridHelper.GetStructuredWireframeQuadIndices(0, width, height, 1);

            // calculate normals
            this.normals = new Vector3F[this.positions.Length];
            NormalProcessor.GetSmoothNormals(this.positions, this.indices, this.normals);

            // set minima and maxima
            this.ValueRange = valueRange;
            this.WireframeIndexCount = this.wireframeIndices.Length;
            this.IndexCount = this.indices.Length;
            this.VertexCount = width * height;
        }

        private void RecalculateData()
        {
            ContoursChanged?.Invoke(this, null);
        }

        #endregion

        #region " nested classes "

        /// <summary>
        /// Used by the parent class, this one writes position data to target resources.
        /// </summary>
        private class PositionsWriter : IValueSurfaceDataWriter
        {
            private readonly StructuredValueSurfaceDataReader parent;
            private readonly int sourceIndex, destinationIndex, length;

            public PositionsWriter(StructuredValueSurfaceDataReader parent, int sourceIndex, int length,
                int destinationIndex)
            {
                this.parent = parent;
                this.sourceIndex = sourceIndex;
                this.destinationIndex = destinationIndex;
                this.length = length;
            }

            public void Write(IResourceWriter1D positions, IResourceWriter1D normals, IResourceWriter1D values,
                IResourceWriter1D indices, IResourceWriter1D wireframe, IResourceWriter1D items)
            {
                positions.UpdateResource(this.parent.positions, sourceIndex, length, destinationIndex);
                normals.UpdateResource(this.parent.normals);
            }
        }

        /// <summary>
        /// Provides values, required to update the corresponding resources.
        /// </summary>
        private class ValuesWriter : IValueSurfaceDataWriter
        {
            private readonly StructuredValueSurfaceDataReader parent;
            private readonly int sourceIndex, destinationIndex, length;

            public ValuesWriter(StructuredValueSurfaceDataReader parent, int sourceIndex, int length,
                int destinationIndex)
            {
                this.parent = parent;
                this.sourceIndex = sourceIndex;
                this.destinationIndex = destinationIndex;
                this.length = length;
            }

            public void Write(IResourceWriter1D positions, IResourceWriter1D normals, IResourceWriter1D values,
                IResourceWriter1D indices, IResourceWriter1D wireframe, IResourceWriter1D vertexMasks)
            {
                values.UpdateResource(this.parent.values, sourceIndex, length, destinationIndex);
            }
        }

        /// <summary>
        /// Provides values, required to update the corresponding resources (relevant for feature rendering).
        /// </summary>
        private class VertexMasksWriter : IValueSurfaceDataWriter
        {
            private readonly StructuredValueSurfaceDataReader parent;
            private readonly int sourceIndex, destinationIndex, length;

            public VertexMasksWriter(StructuredValueSurfaceDataReader parent, int sourceIndex, int length,
                int destinationIndex)
            {
                this.parent = parent;
                this.sourceIndex = sourceIndex;
                this.destinationIndex = destinationIndex;
                this.length = length;
            }

            public void Write(IResourceWriter1D positions, IResourceWriter1D normals, IResourceWriter1D values,
                IResourceWriter1D indices, IResourceWriter1D wireframe, IResourceWriter1D vertexMasks)
            {
                vertexMasks.UpdateResource(this.parent.vertexMasks, sourceIndex, length, destinationIndex);
            }
        }

        #endregion

    }
}

using TelteRel.Interface;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.Exceptions;
using TelteRel.Interface.Processing.Sections;
using TelteRel.Interface.Data;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TelteRel.ValueData.DataReaders
{
    /// <summary>
    /// Default implementation of <see cref="PositionValueMaskDataReader"/>.
    /// </summary>
    public class DefaultPositionValueMaskDataReader : PositionValueMaskDataReader
    {
        /// <summary>
        /// <see cref="Vector3F"/> array containing positions.
        /// </summary>
        private readonly Vector3F[] positions;

        /// <summary>
        /// Vertex masks.
        /// </summary>
        private readonly VertexMask[] vertexMasks;

        /// <summary>
        /// Values.
        /// </summary>
        private readonly float[] values;

        /// <summary>
        /// Constructs a new instance of the <see cref="DefaultPositionValueMaskDataReader"/> class.
        /// </summary>
        /// <param name="positions"><see cref="Vector3F"/> array.</param>
        /// <param name="values">Vertex values.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DefaultPositionValueMaskDataReader(
            Vector3F[] positions,
            float[] values)
            : base(positions.Length)
        {
            if (positions == null)
            {
                throw new NullReferenceException(
                    ExceptionMessages.PASSED_ARRAY_CONTAINING_POSITION_DATA_IS_NULL);
            }

            if (values == null)
            {
                throw new NullReferenceException(
                    ExceptionMessages.PASSED_ARRAY_CONTAINING_VALUE_DATA_IS_NULL);
            }

            if (positions.Length != values.Length)
            {
                throw new ArgumentException();
            }

            this.positions = positions;
            this.values = values;
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="DefaultPositionValueMaskDataReader"/> class.
        /// </summary>
        /// <param name="positions">Vertex positions in chart space.</param>
        /// <param name="values">Vertex values.</param>
        /// <param name="vertexMasks">Vertex masks.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DefaultPositionValueMaskDataReader(
            Vector3F[] positions,
            float[] values, 
            VertexMask[] vertexMasks)
            : base(positions.Length)
        {
            if (positions == null)
            {
                throw new NullReferenceException(
                    ExceptionMessages.PASSED_ARRAY_CONTAINING_POSITION_DATA_IS_NULL);
            }

            if (values == null)
            {
                throw new NullReferenceException(
                    ExceptionMessages.PASSED_ARRAY_CONTAINING_VALUE_DATA_IS_NULL);
            }

            if (vertexMasks == null)
            {
                throw new NullReferenceException(
                    ExceptionMessages.PASSED_ARRAY_CONTAINING_VERTEX_MASKS_IS_NULL);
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
        }

        /// <summary>
        /// Creates resources array for this reader.
        /// </summary>
        /// <param name="positionsWriter">GpuRenderer dependent object containing information about destination
        /// resource and which advises <see cref="IResourceReader"/> implementation how to write a resource.</param>
        /// <param name="valuesWriter">GpuRenderer dependent object containing information about destination
        /// resource and which advises <see cref="IResourceReader"/> implementation how to write a resource.</param>
        /// <param name="masksWriter">GpuRenderer dependent object containing information about destination
        /// resource and which advises <see cref="IResourceReader"/> implementation how to write a resource.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InitializeResources(IResourceWriter1D positionsWriter, IResourceWriter1D valuesWriter, IResourceWriter1D masksWriter)
        {
            positionsWriter.UpdateResource(this.positions);
            valuesWriter.UpdateResource(this.values);

            if (this.vertexMasks != null)
            {
                masksWriter.UpdateResource(this.vertexMasks);
            }
        }
    }

    /// <summary>
    /// Default implementation of <see cref="ValueSurfaceDataReader"/>.
    /// </summary>
    public class DefaultValueSurfaceDataReader : ValueSurfaceDataReader, ITriangleContoursProvider
    {
        /// <summary>
        /// <see cref="Vector3F"/> array containing positions.
        /// </summary>
        private readonly Vector3F[] positions;

        /// <summary>
        /// <see cref="Vector3F"/> array containing normals.
        /// </summary>
        private readonly Vector3F[] normals;

        /// <summary>
        /// Float array containing value data.
        /// </summary>
        private readonly float[] values;

        /// <summary>
        /// Integer array containing index data.
        /// </summary>
        private readonly int[] indices;

        /// <summary>
        /// Integer array containing index data for wireframe.
        /// </summary>
        private readonly int[] wireframeIndices;

        /// <summary>
        /// Vertex masks.
        /// </summary>
        private readonly VertexMask[] vertexMasks;

        /// <summary>
        /// Event called when contours changed.
        /// </summary>
        public event ContoursChangedDelegate ContoursChanged;

        /// <summary>
        /// Gets bounds of values in this <see cref="DefaultValueSurfaceDataReader"/>.
        /// </summary>
        public OneAxisBounds? ValueRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="DefaultValueSurfaceDataReader"/> class.
        /// </summary>
        /// <param name="positions">Vertex positions in chart space.</param>
        /// <param name="normals">Vertex normals in chart space.</param>
        /// <param name="values">Vertex values.</param>
        /// <param name="indices">Vertex indices.</param>
        /// <param name="wireframeIndices">Vertex indices used for wireframe rendering.</param>
        /// <param name="vertexMasks">Vertex masks.</param>
        /// <param name="valueRange">Range of values in <paramref name="values"/>.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DefaultValueSurfaceDataReader(
            Vector3F[] positions,
            Vector3F[] normals,
            float[] values,
            int[] indices,
            int[] wireframeIndices,
            VertexMask[] vertexMasks,
            OneAxisBounds? valueRange)
            : base()
        {
            if (positions == null)
            {
                throw new NullReferenceException(
                    ExceptionMessages.PASSED_ARRAY_CONTAINING_POSITION_DATA_IS_NULL);
            }

            if (normals == null)
            {
                throw new NullReferenceException(
                    ExceptionMessages.PASSED_ARRAY_CONTAINING_NORMAL_DATA_IS_NULL);
            }

            if (values == null)
            {
                throw new NullReferenceException(
                    ExceptionMessages.PASSED_ARRAY_CONTAINING_VALUE_DATA_IS_NULL);
            }

            if (indices == null)
            {
                throw new NullReferenceException(
                    ExceptionMessages.PASSED_ARRAY_CONTAINING_INDICE_DATA_IS_NULL);
            }

            if (positions.Length != values.Length)
            {
                throw new ArgumentException(
                    ExceptionMessages.DATA_ARRAYS_LENGTH_IS_NOT_EQUAL);
            }

            if (positions.Length != normals.Length)
            {
                throw new ArgumentException(
                    ExceptionMessages.DATA_ARRAYS_LENGTH_IS_NOT_EQUAL);
            }

            if (vertexMasks != null && positions.Length != vertexMasks.Length)
            {
                throw new ArgumentException(
                    ExceptionMessages.DATA_ARRAYS_LENGTH_IS_NOT_EQUAL);
            }

            this.positions = positions;
            this.normals = normals;
            this.values = values;
            this.indices = indices;
            this.wireframeIndices = wireframeIndices;
            this.vertexMasks = vertexMasks;
            this.VertexCount = positions.Length;
            this.IndexCount = indices.Length;
            if (wireframeIndices != null)
            {
                this.WireframeIndexCount = wireframeIndices.Length;
            }
            this.ValueRange = valueRange;
        }

        /// <summary>
        /// Creates resource.
        /// </summary>
        /// <param name="positionsWriter">GpuRenderer dependent object containing information about destination
        /// resource and which advises <see cref="IResourceReader"/> implementation how to write a resource.</param>
        /// <param name="normalWriter">GpuRenderer dependent object containing information about destination
        /// resource and which advises <see cref="IResourceReader"/> implementation how to write a resource.</param>
        /// <param name="valueWriter">GpuRenderer dependent object containing information about destination
        /// resource and which advises <see cref="IResourceReader"/> implementation how to write a resource.</param>
        /// <param name="indexWriter">GpuRenderer dependent object containing information about destination
        /// resource and which advises <see cref="IResourceReader"/> implementation how to write a resource.</param>
        /// <param name="wireframeWriter">GpuRenderer dependent object containing information about destination
        /// resource and which advises <see cref="IResourceReader"/> implementation how to write a resource.</param>
        /// <param name="vertexMasksWriter">GpuRenderer dependent object containing information about destination
        /// resource and which advises <see cref="IResourceReader"/> implementation how to write a resource.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InitializeResources(
            IResourceWriter1D positionsWriter,
            IResourceWriter1D normalWriter,
            IResourceWriter1D valueWriter,
            IResourceWriter1D indexWriter,
            IResourceWriter1D wireframeWriter,
            IResourceWriter1D vertexMasksWriter)
        {
            positionsWriter.UpdateResource(this.positions);
            normalWriter.UpdateResource(this.normals);
            valueWriter.UpdateResource(this.values);
            indexWriter.UpdateResource(this.indices);

            if (wireframeIndices != null)
            {
                wireframeWriter.UpdateResource(this.wireframeIndices);
            }

            if (this.vertexMasks != null)
            {
                vertexMasksWriter.UpdateResource(this.vertexMasks);
            }
        }

        /// <summary>
        /// Returns array of lists of <see cref="AbstractTriangleSection"/> for
        /// each value in <paramref name="levels"/>.
        /// </summary>
        /// <param name="levels">Levels.</param>
        /// <returns>Array of <see cref="List{T}"/> of <see cref="AbstractTriangleSection"/>s.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<AbstractTriangleSection>[] GetSections(IEnumerable<float> levels)
        {
            if (ValueRange.HasValue)
            {
                return ContourBuilder.GetContour(positions, values, indices, levels, ValueRange.Value);
            } 
            else
            {
                return ContourBuilder.GetContour(positions, values, indices, levels);
            }
        }
    }
}

/*
 * Holds a rectangular grid of scalar values and turns it into a displaced surface mesh. Each node
 * sits at Origin plus column and row steps along DirectionX and DirectionY, and is lifted along
 * their cross product by its value times ValueScale. Positions and normals are built lazily by
 * EnsurePositions and dropped whenever a geometry property changes, so every reader of them calls
 * EnsurePositions first. Changes are announced through OnDataChanged with a small writer object
 * that, when run later, copies the affected range of positions, normals, values or masks into the
 * graphic resources. Value updates also raise ContoursChanged, since GetSections derives contours
 * from the same positions, values and triangle indices.
 */
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.Processing;
using TelteRel.Interface.Processing.Sections;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TelteRel.ValueData.DataReaders
{
    /// <summary>
    /// Represents a uniform grid of value nodes.
    /// </summary>
    public class UniformValueSurfaceDataReader : ValueSurfaceDataReader, INotifyPropertyChanged,
                                                 ITriangleContoursProvider
    {
        /// <summary>
        /// Grid dimensions in nodes, X columns by Y rows; values, masks, positions and normals are
        /// stored row by row, so node (column, row) lives at index row * size.X + column.
        /// </summary>
        private readonly Vector2Int size;

        /// <summary>
        /// Node values in row-major order; the array given to the constructor is stored by
        /// reference, so UpdateValues also writes into the caller's array.
        /// </summary>
        private readonly float[] values;

        /// <summary>
        /// One mask per node; stays null when the constructor without masks is used, and
        /// InitializeResources then skips the mask resource.
        /// </summary>
        private readonly VertexMask[] vertexMasks;

        /// <summary>
        /// Cached node positions; null marks them stale, and EnsurePositions rebuilds them together
        /// with the normals.
        /// </summary>
        private Vector3F[] positions;

        /// <summary>
        /// Smooth normals parallel to positions, created in EnsurePositions and recomputed as a
        /// whole by UpdateNormals.
        /// </summary>
        private Vector3F[] normals;

        /// <summary>
        /// Triangle list over the grid, built once in InitializeGrid; it also drives smooth normals
        /// and contour building.
        /// </summary>
        private int[] triangleListIndices;

        private int[] wireframeIndices;

        /// <summary>
        /// Direction along which values displace nodes, kept equal to DirectionX cross DirectionY;
        /// it is used without rescaling, so its length also scales the displacement.
        /// </summary>
        private Vector3F projDirZ;

        private Vector3F origin;

        private Vector3F directionX;

        private Vector3F directionY;

        private Vector2F step;

        private float valueScale;



        /// <summary>
        /// Raised with null arguments after values change, telling listeners to call GetSections
        /// again.
        /// </summary>
        public event ContoursChangedDelegate ContoursChanged;

        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Gets the value range of all values in this data reader. May be 
        /// <see langword="null" />, when the value range is not determined, 
        /// yet. This happens when a value range has not been specified in the 
        /// constructor while creating this instance.
        /// </summary>
        public OneAxisBounds? ValueRange { get; private set; }

        /// <summary>
        /// Gets or sets the origin of the grid nodes.
        /// </summary>
        public Vector3F Origin
        {
            get
            {
                return origin;
            }
            set
            {
                // An equal value returns early, so no data or property notification fires for a
                // no-op assignment.
                if (origin == value)
                {
                    return;
                }

                origin = value;
                // Dropping the cache makes the next EnsurePositions rebuild every position and
                // normal from the new origin.
                positions = null;

                // Every node moves, so the writer covers the whole range 0 to VertexCount with
                // equal source and destination offsets.
                OnDataChanged(new PositionRangeWriter(this, 0, VertexCount, 0));
                OnPropertyChanged(nameof(Origin));
            }
        }

        /// <summary>
        /// Gets or sets the x-axis direction of the grid.
        /// </summary>
        public Vector3F DirectionX
        {
            get
            {
                return directionX;
            }
            set
            {
                if (directionX == value)
                {
                    return;
                }

                directionX = value;
                positions = null;
                // The displacement direction depends on both axes, so it is refreshed before the
                // positions are next rebuilt.
                UpdateProjectionDirection();

                OnDataChanged(new PositionRangeWriter(this, 0, VertexCount, 0));
                OnPropertyChanged(nameof(DirectionX));
            }
        }

        /// <summary>
        /// Gets or sets the y-axis direction of the grid.
        /// </summary>
        public Vector3F DirectionY
        {
            get
            {
                return directionY;
            }
            set
            {
                if (directionY == value)
                {
                    return;
                }

                directionY = value;
                // Same refresh as for DirectionX; the order relative to clearing the cache does
                // not matter because the rebuild happens later.
                UpdateProjectionDirection();
                positions = null;

                OnDataChanged(new PositionRangeWriter(this, 0, VertexCount, 0));
                OnPropertyChanged(nameof(DirectionY));
            }
        }

        /// <summary>
        /// Gets or sets the step length between two adjacent grid nodes in 
        /// x- and y-direction.
        /// </summary>
        public Vector2F Step
        {
            get
            {
                return step;
            }
            set
            {
                if (step == value)
                {
                    return;
                }

                step = value;
                // Changing the spacing moves every node except the origin one, so the whole cache
                // is dropped.
                positions = null;

                OnDataChanged(new PositionRangeWriter(this, 0, VertexCount, 0));
                OnPropertyChanged(nameof(Step));
            }
        }

        /// <summary>
        /// Gets or sets the scale factor of the value, applied along the
        /// normal of the grid plane.
        /// </summary>
        public float ValueScale
        {
            get
            {
                return valueScale;
            }
            set
            {
                if (valueScale == value)
                {
                    return;
                }

                valueScale = value;
                // The scale enters only the positions, not the stored values, so ValueRange and
                // contour levels over values stay unchanged.
                positions = null;

                OnDataChanged(new PositionRangeWriter(this, 0, VertexCount, 0));
                OnPropertyChanged(nameof(ValueScale));
            }
        }



        /// <summary>
        /// Defaults are axes along X and Y, displacement along Z, spacing 0.1 in both directions
        /// and a value scale of 1; this constructor leaves vertexMasks null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UniformValueSurfaceDataReader(float[] values, Vector2Int size, 
                                             OneAxisBounds? valueRange) : base()
        {
            this.projDirZ = Vector3F.UnitZ;
            this.directionX = Vector3F.UnitX;
            this.directionY = Vector3F.UnitY;
            this.step = new Vector2F(0.1f);
            this.valueScale = 1.0f;

            if (values == null)
            {
                throw new NullReferenceException(nameof(values));
            }

            if (size.X <= 0 || size.Y <= 0)
            {
                throw new ArgumentException(nameof(size));
            }

            // The value count must match the grid exactly, for example a 3 by 4 grid needs 12
            // values.
            if (size.X * size.Y != values.Length)
            {
                throw new ArgumentException(nameof(size));
            }

            this.values = values;
            this.size = size;
            InitializeGrid(valueRange);
        }
        
        /// <summary>
        /// Same defaults as the other constructor, but also keeps one mask per node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UniformValueSurfaceDataReader(float[] values, Vector2Int size,
                                             VertexMask[] vertexMasks,
                                             OneAxisBounds? valueRange) : base()
        {
            this.projDirZ = Vector3F.UnitZ;
            this.directionX = Vector3F.UnitX;
            this.directionY = Vector3F.UnitY;
            this.step = new Vector2F(0.1f);
            this.valueScale = 1.0f;

            if (values == null)
            {
                throw new NullReferenceException(nameof(values));
            }

            if (vertexMasks == null)
            {
                throw new NullReferenceException(nameof(vertexMasks));
            }

            // Masks are indexed like values, so both arrays must have the same length.
            if (values.Length != vertexMasks.Length)
            {
                throw new ArgumentException(nameof(vertexMasks));
            }

            if (size.X * size.Y != values.Length)
            {
                throw new ArgumentException(nameof(size));
            }

            if (size.X <= 0 || size.Y <= 0)
            {
                throw new ArgumentException(nameof(size));
            }

            this.values = values;
            this.size = size;
            this.vertexMasks = vertexMasks;
            InitializeGrid(valueRange);
        }





        /// <summary>
        /// Uploads the complete arrays into freshly created resources; EnsurePositions runs first
        /// so a dropped cache is rebuilt before positions and normals are written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InitializeResources(IResourceWriter1D positionsWriter,
                                                 IResourceWriter1D normalWriter,
                                                 IResourceWriter1D valueWriter, 
                                                 IResourceWriter1D indexWriter,
                                                 IResourceWriter1D wireframeIndexWriter,
                                                 IResourceWriter1D vertexMasksWriter)
        {
            EnsurePositions();

            positionsWriter.UpdateResource(positions);
            normalWriter.UpdateResource(normals);
            valueWriter.UpdateResource(values);
            indexWriter.UpdateResource(triangleListIndices);
            wireframeIndexWriter.UpdateResource(wireframeIndices);
            if (vertexMasks != null)
            {
                vertexMasksWriter.UpdateResource(vertexMasks);
            }
        }

        /// <summary>
        /// Updates the data on the surface grid.
        /// </summary>
        /// <param name="newValues">
        /// The array with the new data. The new data are specified at the 
        /// grid points of the grid, specified in this instance.
        /// </param>
        /// <param name="sourceIndex">
        /// The index of the first element in <paramref name="newValues" /> to
        /// copy.
        /// </param>
        /// <param name="length">
        /// The number of elements in <paramref name="newValues" /> to copy.
        /// </param>
        /// <param name="destinationIndex">
        /// The index of the first element in the destination.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateValues(float[] newValues, int sourceIndex, int length, 
                                 int destinationIndex)
        {
            // Positions and normals are updated in place below, so they must exist first; on first
            // use this builds them from the old values before they are recomputed.
            EnsurePositions();
            Array.Copy(newValues, sourceIndex, values, destinationIndex, length);
            // Positions depend on values, and smooth normals on neighbouring positions, so both
            // are refreshed after the copy.
            UpdatePositions(destinationIndex, length);
            UpdateNormals(destinationIndex, length);

            // The reader's own arrays already hold the new data at destinationIndex, so the writer
            // reads and writes the same offset.
            OnValuesChanged(new ValuesAndNormalsWriter(this, destinationIndex, length, 
                                                       destinationIndex));
        }

        /// <summary>
        /// Sets the given vertex mask array onto this
        /// <see cref="UniformValueSurfaceDataReader" />, replacing the
        /// currently set vertex masks.
        /// </summary>
        /// <param name="newMasks">
        /// The new vertex masks array to write.
        /// </param>
        /// <param name="sourceIndex">
        /// The index of the first element in <paramref name="newMasks" /> to
        /// copy.
        /// </param>
        /// <param name="length">
        /// The number of elements in <paramref name="newMasks" /> to copy.
        /// </param>
        /// <param name="destinationIndex">
        /// The index of the first element in the destination.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateVertexMasks(VertexMask[] newMasks, int sourceIndex,
                                      int length, int destinationIndex)
        {
            // Masks affect neither positions nor contours, so only the mask range is published and
            // ContoursChanged is not raised.
            Array.Copy(newMasks, sourceIndex, vertexMasks, destinationIndex, length);
            OnDataChanged(new MaskRangeWriter(this, destinationIndex, length, 
                                              destinationIndex));
        }

        /// <summary>
        /// Builds contour sections for the given levels over the triangle list; a known ValueRange
        /// is passed on to ContourBuilder as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<AbstractTriangleSection>[] GetSections(IEnumerable<float> levels)
        {
            EnsurePositions();

            if (ValueRange.HasValue)
            {
                return ContourBuilder.GetContour(positions, values, 
                                                 triangleListIndices, levels, 
                                                 ValueRange.Value);
            }
            else
            {
                return ContourBuilder.GetContour(positions, values,
                                                 triangleListIndices, levels);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnValuesChanged(IValueSurfaceDataWriter writer)
        {
            // Resource listeners get the writer first, then contour listeners are told to rebuild
            // from the already updated arrays.
            OnDataChanged(writer);
            ContoursChanged?.Invoke(this, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateProjectionDirection()
        {
            // For the default unit X and Y axes this gives the unit Z direction set in the
            // constructors.
            projDirZ = directionX.Cross(directionY);
        }

        /// <summary>
        /// Example with size.X = 3: i = 7 gives column 1 and row 2; with origin at zero, default
        /// axes, step 0.1, scale 1 and a value of 2 the node lands at (0.1, 0.2, 2).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdatePositions(int startIndex, int count)
        {
            Vector3F stepX = Step.X * DirectionX;
            Vector3F stepY = Step.Y * DirectionY;
            Vector3F valueStep = ValueScale * projDirZ;
            for (int i = 0; i < positions.Length; i++)
            {
                int column = i % size.X;
                int row = i / size.X;
                // Recomputing from column and row yields i again, so positions and values share
                // the row-major layout.
                int index = row * size.X + column;
                positions[index] = Origin + (float)column * stepX + (float)row * stepY +
                                   values[index] * valueStep;
            }
        }

        /// <summary>
        /// Index buffers depend only on the grid shape, so they stay valid for any values, origin,
        /// axes, step or scale.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeGrid(OneAxisBounds? valueRange)
        {
            VertexCount = size.X * size.Y;
            triangleListIndices = GridHelper.GetStructuredTriangleListIndices(0, size.X, size.Y, 1);
            wireframeIndices = GridHelper.GetStructuredWireframeQuadIndices(0, size.X, size.Y, 1);
            // Counts of triangle and wireframe indices are published so consumers can size their
            // index resources.
            IndexCount = triangleListIndices.Length;
            WireframeIndexCount = wireframeIndices.Length;
            ValueRange = valueRange;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateNormals(int startIndex, int count)
        {
            // Normals are zeroed and then rebuilt from all positions and triangles, which also
            // covers neighbours of changed nodes.
            Array.Clear(normals, 0, normals.Length);
            NormalProcessor.GetSmoothNormals(positions, triangleListIndices, normals);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsurePositions()
        {
            // A null cache is the only trigger; both arrays are rebuilt together, so positions and
            // normals are always allocated as a pair.
            if (positions == null)
            {
                positions = new Vector3F[size.X * size.Y];
                UpdatePositions(0, positions.Length);
                normals = new Vector3F[size.X * size.Y];
                UpdateNormals(0, normals.Length);
                VertexCount = size.X * size.Y;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With CallerMemberName the name defaults to the calling member, though the setters
            // pass it explicitly.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }



        /// <summary>
        /// Writes a range of positions into the graphic resources. Supports
        /// the mechanism of the
        /// <see cref="ValueSurfaceDataReader.OnDataChanged" /> method.
        /// </summary>
        private class PositionRangeWriter : IValueSurfaceDataWriter
        {
            private readonly UniformValueSurfaceDataReader reader;

            private readonly int sourceIndex;

            private readonly int length;

            private readonly int destinationIndex;



            /// <summary>
            /// Source and destination offsets are kept separately so the range can be placed at a
            /// different spot in the resource.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public PositionRangeWriter(UniformValueSurfaceDataReader reader,
                                       int sourceIndex, int length, int
                                       destinationIndex)
            {
                this.reader = reader;
                this.sourceIndex = sourceIndex;
                this.destinationIndex = destinationIndex;
                this.length = length;
            }

            /// <summary>
            /// Runs whenever the event consumer applies it, possibly after several property
            /// changes; EnsurePositions rebuilds the dropped cache at that moment, so the current
            /// state is written.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Write(IResourceWriter1D positionsWriter, 
                              IResourceWriter1D normalWriter, 
                              IResourceWriter1D valueWriter, 
                              IResourceWriter1D indexWriter, 
                              IResourceWriter1D wireframeIndexWriter,
                              IResourceWriter1D vertexMasksWriter)
            {
                reader.EnsurePositions();
                positionsWriter.UpdateResource(reader.positions, sourceIndex, 
                                               length, destinationIndex);
                // Normals follow positions, so the same range of normals is uploaded alongside.
                normalWriter.UpdateResource(reader.normals, sourceIndex, length,
                                            destinationIndex);
            }
        }

        /// <summary>
        /// Writes a range of values, positions and normals into the graphic
        /// resources. Supports the mechanism of the
        /// <see cref="ValueSurfaceDataReader.OnDataChanged"/> method.
        /// </summary>
        private class ValuesAndNormalsWriter : IValueSurfaceDataWriter
        {
            private readonly UniformValueSurfaceDataReader reader;

            private readonly int sourceIndex;

            private readonly int length;

            private readonly int destinationIndex;



            [MethodImpl(MethodImplOptions.NoInlining)]
            public ValuesAndNormalsWriter(UniformValueSurfaceDataReader reader,
                                          int sourceIndex, int length,
                                          int destinationIndex)
            {
                this.reader = reader;
                this.sourceIndex = sourceIndex;
                this.destinationIndex = destinationIndex;
                this.length = length;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Write(IResourceWriter1D positionsWriter,
                              IResourceWriter1D normalWriter,
                              IResourceWriter1D valueWriter,
                              IResourceWriter1D indexWriter,
                              IResourceWriter1D wireframeIndexWriter,
                              IResourceWriter1D vertexMasksWriter)
            {
                // Rebuilds positions and normals if a property change dropped them after the
                // values were updated.
                reader.EnsurePositions();

                valueWriter.UpdateResource(reader.values, sourceIndex, length, 
                                           destinationIndex);
                positionsWriter.UpdateResource(reader.positions, sourceIndex, 
                                               length, destinationIndex);
                // The whole normal array is written because UpdateNormals recomputes every normal,
                // and a changed value also tilts the normals of nodes outside the range.
                normalWriter.UpdateResource(reader.normals);
            }
        }

        /// <summary>
        /// Writes the vertex mask values into the graphic resource. Supports
        /// the mechanism of the
        /// <see cref="ValueSurfaceDataReader.OnDataChanged" /> method.
        /// </summary>
        private class MaskRangeWriter : IValueSurfaceDataWriter
        {
            private readonly UniformValueSurfaceDataReader reader;

            private readonly int sourceIndex;

            private readonly int length;

            private readonly int destinationIndex;



            [MethodImpl(MethodImplOptions.NoInlining)]
            public MaskRangeWriter(UniformValueSurfaceDataReader reader,
                                   int sourceIndex, int length, 
                                   int destinationIndex)
            {
                this.reader = reader;
                this.sourceIndex = sourceIndex;
                this.destinationIndex = destinationIndex;
                this.length = length;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Write(IResourceWriter1D positionsWriter, 
                              IResourceWriter1D normalWriter, 
                              IResourceWriter1D valueWriter, 
                              IResourceWriter1D indexWriter, 
                              IResourceWriter1D wireframeIndexWriter, 
                              IResourceWriter1D vertexMasksWriter)
            {
                // Masks do not need positions; the call only ensures the cache is built before the
                // mask range is uploaded.
                reader.EnsurePositions();
                vertexMasksWriter.UpdateResource(reader.vertexMasks, 
                                                 sourceIndex, length,
                                                 destinationIndex);
            }
        }
    }
}

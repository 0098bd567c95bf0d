/*
 * Builds a parallelepiped mesh from an origin and three direction vectors, each scaled by its
 * component of Size. Like the box, it builds the mesh only on demand, but it computes no bounds.
 * Directions are normalized on assignment, so Size alone sets the edge lengths. Changing any
 * property clears the cached vertices and raises notifications, and the next GetMesh or
 * GetSections call rebuilds vertices and face indices through EnsureVertices.
 */
using TelteRel.Interface;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.Processing.Sections;
using TelteRel.Volumes.Data;
using TelteRel.Volumes.Processing;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VolumeMeshing;

namespace TelteRel.Volumes.Geometry
{
    public class TriVectorVolumeGeometry : VolumeGeometry
    {
        public Vector3F Origin
        {
            get => this.origin;
            set
            {
                if (this.origin == value)
                    return;
                this.origin = value;
                this.InvalidateMesh();
                this.OnPropertyChanged(nameof(this.Origin));
            }
        }

        public Vector3F DirectionX
        {
            get => this.directionX;
            set
            {
                // Normalizing before the comparison makes assigning (2,0,0) while the direction is
                // UnitX a no-op.
                value = value.GetNormalized();
                if (this.directionX == value)
                    return;
                this.directionX = value;
                this.InvalidateMesh();
                this.OnPropertyChanged(nameof(this.DirectionX));
            }
        }

        public Vector3F DirectionY
        {
            get => this.directionY;
            set
            {
                value = value.GetNormalized();
                if (this.directionY == value)
                    return;
                this.directionY = value;
                this.InvalidateMesh();
                this.OnPropertyChanged(nameof(this.DirectionY));
            }
        }

        public Vector3F DirectionZ
        {
            get => this.directionZ;
            set
            {
                value = value.GetNormalized();
                if (this.directionZ == value)
                    return;
                this.directionZ = value;
                this.InvalidateMesh();
                this.OnPropertyChanged(nameof(this.DirectionZ));
            }
        }

        public Vector3F Size
        {
            get => this.size;
            set
            {
                if (this.size == value)
                    return;
                this.size = value;
                this.InvalidateMesh();
                this.OnMeshChanged();
                this.OnPropertyChanged(nameof(this.Size));
            }
        }

        public override VolumeMesh GetMesh()
        {
            this.EnsureVertices();
            // Unlike the box, no bounds are passed to the mesh.
            return new VolumeMesh(this.vertices, TriVectorVolumeGeometry.textureCoords, this.indices);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<AbstractTriangleSection>[] GetSections(IEnumerable<Plane> planes)
        {
            this.EnsureVertices();
            // Sections are cut from the same cached vertices and indices that GetMesh returns.
            return VolumeSectionBuilder.GetSections(this.vertices, TriVectorVolumeGeometry.textureCoords,
                this.indices, planes);
        }

        private void EnsureVertices()
        {
            if (this.vertices == null)
            {
                // With Size (2,3,4) and DirectionX = UnitX, xAdir is (2,0,0). The directions need
                // not be orthogonal; the shape is whatever parallelepiped the three edges span.
                var xAdir = this.Size.X * this.DirectionX;
                var yAdir = this.Size.Y * this.DirectionY;
                var zAdir = this.Size.Z * this.DirectionZ;
                // Corners follow the box's bit order: bit 0 adds X, bit 1 adds Y, bit 2 adds Z.
                // This keeps them aligned with textureCoords.
                this.vertices = new Vector3F[]
                {
                    this.Origin, this.Origin + xAdir, this.Origin + yAdir, this.Origin + xAdir + yAdir,
                    this.Origin + zAdir, this.Origin + xAdir + zAdir, this.Origin + yAdir + zAdir,
                    this.Origin + xAdir + yAdir + zAdir
                };
                // Face indices are derived from the fresh vertices and the shared texture table,
                // so they are rebuilt together with the vertices.
                this.indices = VolumeMeshBuilder.GetFaceIndices(this.vertices, TriVectorVolumeGeometry.textureCoords);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvalidateMesh()
        {
            // Clearing vertices is enough, because EnsureVertices recreates indices alongside
            // them.
            this.vertices = null;
            this.OnMeshChanged();
        }

        private static readonly Vector3F[] textureCoords;

        private Vector3F[] vertices;

        private int[] indices;

        private Vector3F origin;

        private Vector3F directionX;

        private Vector3F directionY;

        private Vector3F directionZ;

        private Vector3F size;

        public TriVectorVolumeGeometry()
        {
            this.origin = Vector3F.Zero;
            // With the unit axes as defaults, the shape matches an axis-aligned box with the same
            // Origin and Size until a direction is changed.
            this.directionX = Vector3F.UnitX;
            this.directionY = Vector3F.UnitY;
            this.directionZ = Vector3F.UnitZ;
            this.size = new Vector3F(1);
        }

        static TriVectorVolumeGeometry()
        {
            // Same bit-ordered table as the box, so corner i maps to the matching corner of the
            // unit texture cube.
            TriVectorVolumeGeometry.textureCoords = new Vector3F[]
            {
                new Vector3F(0, 0, 0),
                new Vector3F(1, 0, 0),
                new Vector3F(0, 1, 0),
                new Vector3F(1, 1, 0),
                new Vector3F(0, 0, 1),
                new Vector3F(1, 0, 1),
                new Vector3F(0, 1, 1),
                new Vector3F(1, 1, 1)
            };
        }
    }
}

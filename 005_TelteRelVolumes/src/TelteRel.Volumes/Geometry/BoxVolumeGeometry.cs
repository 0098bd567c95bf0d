/*
 * Builds an axis-aligned box volume as an eight-corner mesh from Origin and Size, creating it only
 * on demand. Setting Origin or Size drops the cached corners and raises mesh-changed and
 * property-changed notifications. The next GetMesh or GetSections call rebuilds corners, face
 * indices and bounds together through EnsureVertices. Each corner is paired with a fixed texture
 * coordinate from a static table that all instances share.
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
    public class BoxVolumeGeometry : VolumeGeometry
    {
        public Vector3F Origin
        {
            get => this.origin;
            set
            {
                // Skipping equal values means listeners get no mesh-change notification when
                // nothing moved.
                if (this.origin == value)
                    return;
                this.origin = value;
                this.InvalidateMesh();
                this.OnPropertyChanged(nameof(this.Origin));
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
                this.OnPropertyChanged(nameof(this.Size));
            }
        }

        public override VolumeMesh GetMesh()
        {
            this.EnsureVertices();
            // Each call wraps the cached arrays in a new VolumeMesh; the texture table is the
            // shared static array.
            return new VolumeMesh(this.vertices, BoxVolumeGeometry.textureCoords, this.indices, this.meshBounds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<AbstractTriangleSection>[] GetSections(IEnumerable<Plane> planes)
        {
            this.EnsureVertices();
            return VolumeSectionBuilder.GetSections(this.vertices, BoxVolumeGeometry.textureCoords,
                this.indices, planes, this.meshBounds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnsureVertices()
        {
            // A null vertices array is the cache-miss marker; indices and meshBounds are rebuilt
            // in the same pass, so the three stay consistent.
            if (this.vertices == null)
            {
                var xAdir = new Vector3F(this.Size.X, 0, 0);
                var yAdir = new Vector3F(0, this.Size.Y, 0);
                var zAdir = new Vector3F(0, 0, this.Size.Z);
                // Corner order encodes axes as bits: bit 0 adds X, bit 1 adds Y, bit 2 adds Z, so
                // index 5 (binary 101) is Origin + X + Z and matches texture coordinate (1,0,1).
                this.vertices = new Vector3F[]
                {
                    this.Origin, this.Origin + xAdir, this.Origin + yAdir, this.Origin + xAdir + yAdir,
                    this.Origin + zAdir, this.Origin + xAdir + zAdir, this.Origin + yAdir + zAdir,
                    this.Origin + xAdir + yAdir + zAdir
                };
                this.indices = VolumeMeshBuilder.GetFaceIndices(this.vertices, BoxVolumeGeometry.textureCoords);
                var bounds = new Bounds { Min = this.Origin, Max = this.Origin + this.Size };
                // meshBounds starts from the default value and gets the box extent only through
                // the Merge that follows.
                this.meshBounds = Bounds.GetDefault();
                this.meshBounds.Merge(ref bounds);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvalidateMesh()
        {
            // Only vertices is cleared; indices and meshBounds are overwritten on the next
            // rebuild.
            this.vertices = null;
            this.OnMeshChanged();
        }

        private static readonly Vector3F[] textureCoords;

        private Vector3F[] vertices;

        private int[] indices;

        private Bounds meshBounds;

        private Vector3F origin;

        private Vector3F size;

        public BoxVolumeGeometry()
        {
            this.origin = Vector3F.Zero;
            this.size = new Vector3F(1);
        }

        static BoxVolumeGeometry()
        {
            // Texture coordinates use the same bit order as the corners, so corner i maps to the
            // matching corner of the unit texture cube.
            BoxVolumeGeometry.textureCoords = new Vector3F[]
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

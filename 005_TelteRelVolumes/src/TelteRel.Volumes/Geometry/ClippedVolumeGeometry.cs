/*
 * Wraps another VolumeGeometry and cuts its mesh with an ordered list of planes, one plane after
 * another. Each plane's clipped output is cached in planeResults. Because a plane's input is the
 * previous plane's output, a change at one plane clears the cache from that plane to the end of
 * the list. A change to the inner geometry clears the whole cache. Subscriptions to the inner
 * geometry's MeshChanged, the collection's CollectionChanged and each plane's PropertyChanged
 * drive this invalidation, and Dispose removes them. GetMesh builds the final mesh lazily and
 * keeps it until the next invalidation.
 */
using TelteRel.Interface;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.Widget;
using TelteRel.Interface.Processing.Sections;
using TelteRel.Interface.Processing.Traits;
using TelteRel.Volumes.Data;
using TelteRel.Volumes.Processing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using VolumeMeshing;
using VolumeReaders;

namespace TelteRel.Volumes.Geometry
{
    public class ClippedVolumeGeometry : VolumeGeometry, IDisposable
    {
        public VolumeGeometry Geometry
        {
            get => this.geometry;
            set
            {
                // Compares references, so only a different instance triggers rewiring and
                // invalidation.
                if ((object)this.geometry != (object)value)
                {
                    this.OnPropertyChanging(nameof(this.Geometry));
                    // Unsubscribing from the old geometry first stops it from invalidating this
                    // wrapper after it has been replaced.
                    if (this.geometry != null)
                        this.geometry.MeshChanged -= this.OnGeometryMeshChanged;
                    this.geometry = value;
                    if (this.geometry != null)
                        this.geometry.MeshChanged += this.OnGeometryMeshChanged;
                    // Every cached plane result was derived from the old geometry's mesh, so all
                    // of them are cleared.
                    this.ResetPlaneResults();
                    this.InvalidateMesh();
                    this.OnPropertyChanged(nameof(this.Geometry));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetPlaneResults()
        {
            // Sets values to null rather than removing keys, so attached planes stay registered
            // for GetDataForPlane.
            foreach (var plane in this.ClippingPlanes)
                this.planeResults[plane] = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGeometryMeshChanged(object sender, EventArgs e)
        {
            this.ResetPlaneResults();
            this.InvalidateMesh();
        }

        public ObservableCollection<IReadOnlyPlaneSection> ClippingPlanes
        {
            get => this.clippingPlanes;
            set
            {
                if ((object)this.clippingPlanes != (object)value)
                {
                    this.OnPropertyChanging(nameof(this.ClippingPlanes));
                    // Old planes are detached, which removes both the handler and the dictionary
                    // entry, before the new ones are attached.
                    if (this.clippingPlanes != null)
                    {
                        this.clippingPlanes.CollectionChanged -= this.OnClippingPlanesChanged;
                        foreach (var plane in this.clippingPlanes)
                            this.DetachPlane(plane);
                    }
                    this.clippingPlanes = value;
                    if (this.clippingPlanes != null)
                    {
                        this.clippingPlanes.CollectionChanged += this.OnClippingPlanesChanged;
                        // AttachPlane uses Dictionary.Add, so a collection holding the same plane
                        // twice throws here.
                        foreach (var plane in this.clippingPlanes)
                            this.AttachPlane(plane);
                    }
                    this.InvalidateMesh();
                    this.OnPropertyChanged(nameof(this.ClippingPlanes));
                }
            }
        }

        public ClippedVolumeGeometry()
        {
            // The dictionary must exist before the ClippingPlanes setter runs, because AttachPlane
            // writes into it.
            this.planeResults = new Dictionary<IReadOnlyPlaneSection, ClippingResult<RasterVertex3>?>();

            // Assigning through the setter also subscribes to CollectionChanged.
            this.ClippingPlanes = new ObservableCollection<IReadOnlyPlaneSection>();
        }

        /// <summary>
        /// Unsubscribes from all event sources but leaves the collection's contents untouched.
        /// </summary>
        public void Dispose()
        {
            if (this.Geometry != null)
                this.Geometry.MeshChanged -= this.OnGeometryMeshChanged;
            if (this.ClippingPlanes != null)
            {
                this.clippingPlanes.CollectionChanged -= this.OnClippingPlanesChanged;
                foreach (var plane in this.clippingPlanes)
                    this.DetachPlane(plane);
            }
        }

        public ClippingResult<RasterVertex3>? GetDataForPlane(IReadOnlyPlaneSection plane)
        {
            // Throws for a plane that is not attached. An attached plane returns null until
            // BuildMesh has clipped through it, and again after a reset.
            if (!this.planeResults.ContainsKey(plane))
                throw new Exception($"Plane not found in <{nameof(ClippedVolumeGeometry)}>");
            return this.planeResults[plane];
        }

        public override VolumeMesh GetMesh()
        {
            // A null cache means the mesh is invalid; with no Geometry, BuildMesh leaves it null
            // and null is returned.
            if (this.cachedMesh == null)
                this.BuildMesh();
            return this.cachedMesh;
        }

        private readonly Dictionary<IReadOnlyPlaneSection, ClippingResult<RasterVertex3>?> planeResults;

        private VolumeMesh cachedMesh;

        private VolumeGeometry geometry;

        private ObservableCollection<IReadOnlyPlaneSection> clippingPlanes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClippingPlanesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Inserting a plane changes the input of every plane after it, so results are
                // cleared from the new plane onward.
                case NotifyCollectionChangedAction.Add:
                    foreach (IReadOnlyPlaneSection item in e.NewItems)
                    {
                        this.AttachPlane(item);
                        this.ResetPlaneResultsFrom(item);
                    }
                    break;
                // Removing a plane changes the input of the planes that followed it, so every
                // result is cleared.
                case NotifyCollectionChangedAction.Remove:
                    foreach (IReadOnlyPlaneSection item in e.OldItems)
                        this.DetachPlane(item);
                    this.ResetPlaneResults();
                    break;
                // A move reorders the chain, so every result is cleared; detaching and reattaching
                // re-adds the entries with null values.
                case NotifyCollectionChangedAction.Move:
                    foreach (IReadOnlyPlaneSection item in e.OldItems)
                        this.DetachPlane(item);
                    foreach (IReadOnlyPlaneSection item in e.NewItems)
                        this.AttachPlane(item);
                    this.ResetPlaneResults();
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (IReadOnlyPlaneSection item in e.OldItems)
                        this.DetachPlane(item);
                    foreach (IReadOnlyPlaneSection item in e.NewItems)
                    {
                        this.AttachPlane(item);
                        this.ResetPlaneResultsFrom(item);
                    }
                    break;
                // A Reset action supplies no OldItems, so the dictionary keys are used; ToList
                // snapshots them because DetachPlane removes keys during the loop.
                case NotifyCollectionChangedAction.Reset:
                    foreach (var plane in this.planeResults.Keys.ToList())
                        this.DetachPlane(plane);
                    break;
            }
            this.InvalidateMesh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetPlaneResultsFrom(IReadOnlyPlaneSection plane)
        {
            // For planes [A, B, C], a change to B clears the results of B and C and keeps A's.
            for (int i = this.ClippingPlanes.IndexOf(plane); i < this.ClippingPlanes.Count; i++)
                this.planeResults[this.ClippingPlanes[i]] = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPlanePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is cast to a plane, because only planes subscribe this handler.
            this.ResetPlaneResultsFrom((IReadOnlyPlaneSection)sender);
            this.InvalidateMesh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AttachPlane(IReadOnlyPlaneSection plane)
        {
            plane.PropertyChanged += this.OnPlanePropertyChanged;
            this.planeResults.Add(plane, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DetachPlane(IReadOnlyPlaneSection plane)
        {
            plane.PropertyChanged -= this.OnPlanePropertyChanged;
            this.planeResults.Remove(plane);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvalidateMesh()
        {
            this.cachedMesh = null;
            this.OnMeshChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildMesh()
        {
            if (this.Geometry == null)
                return;
            var geometryMesh = this.Geometry.GetMesh();
            // With no planes, the inner mesh instance is passed through unchanged.
            if (this.clippingPlanes == null || this.clippingPlanes.Count == 0)
            {
                this.cachedMesh = geometryMesh;
                return;
            }

            // The first plane reads the inner mesh's separate positions and texture coordinates.
            // Later planes read the combined RasterVertex3 array from the previous step.
            var result = this.ClipByPlane(new ArrayRasterVertexReader(geometryMesh.Positions, geometryMesh.TextureCoordinates),
                geometryMesh.Indices, this.clippingPlanes[0]);

            for (int i = 1; i < this.clippingPlanes.Count; i++)
                result = this.ClipByPlane(new ArrayVertexReader<RasterVertex3>(result.Item1), result.Item2, this.clippingPlanes[i]);

            // Splits the combined vertices back into the position and texture arrays that
            // VolumeMesh takes.
            var separated = VolumeMeshBuilder.SplitPositionsAndCoords(result.Item1);

            this.cachedMesh = new VolumeMesh(separated.Item1, separated.Item2, result.Item2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Tuple<RasterVertex3[], int[]> ClipByPlane(IVertexReader<RasterVertex3> vertices, int[] indices, IReadOnlyPlaneSection plane)
        {
            ClippingResult<RasterVertex3> result;
            // On a cache hit the incoming vertices are ignored, so correct output depends on the
            // reset rules clearing every later plane after any upstream change.
            if (this.planeResults[plane].HasValue)
                result = this.planeResults[plane].Value;
            else
            {
                result = VolumeClippingBuilder.GetClippedGeometry(vertices, indices, new Plane(plane.Origin, plane.Normal));
                this.planeResults[plane] = result;
            }

            // Copies the cached shape into arrays that feed the next plane or the final split.
            return new Tuple<RasterVertex3[], int[]>(
                result.ShapeVertices.ToArray(),
                result.ShapeIndices.ToArray()
            );
        }
    }
}

/*
 * Finds where a triangle mesh is cut by planes and returns an array of triangle-section lists.
 * Each GetSections overload checks its arguments and wraps the vertex data in a reader, either
 * over one array of combined vertices or over parallel position and texture-coordinate arrays. It
 * then passes that reader to TriangleSectionHelper together with the shared interpolator and
 * position-accessor singletons. Overloads taking Bounds run the same call through
 * ComputeFilteredSections, using planes chosen by FilterPlanes. GetSectionVertices turns computed
 * sections into lists of vertices.
 */
using System.Collections.Generic;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Sections;
using TelteRel.Interface.Processing.Traits;
using TelteRel.Volumes.Data;
using VolumeAccessors;
using VolumeInterpolators;
using VolumeReaders;

namespace TelteRel.Volumes.Processing {
    public static class VolumeSectionBuilder {
        /// <summary>
        /// Reads vertex positions through the default accessor rather than
        /// RasterVertexPositionAccessor, so it works on any RasterVertex3 section output.
        /// </summary>
        public static List<RasterVertex3>[] GetSectionVertices(List<AbstractTriangleSection>[] sections) {
            return TriangleSectionHelperBase.ConvertSectionsToLines(DefaultVertexPositionAccessor<RasterVertex3>.Instance, sections);
        }

        public static List<AbstractTriangleSection>[] GetSections(RasterVertex3[] vertices, int[] indices, IEnumerable<Plane> planes) {
            if (vertices is null) {
                throw new System.NullReferenceException();
            }

            if (indices is null) {
                throw new System.NullReferenceException();
            }

            // Indices are read as triples, one per triangle; a length such as 7 leaves a partial
            // triangle and is rejected with the same exception as a null argument.
            if (indices.Length % 3 != 0) {
                throw new System.NullReferenceException();
            }

            if (planes is null) {
                throw new System.NullReferenceException();
            }

            // The reader wraps the caller's array without copying it, so the vertices must not
            // change while sections are computed.
            return TriangleSectionHelper.GetSections<RasterVertex3>(new ArrayVertexReader<RasterVertex3>(vertices), indices, RasterVertexInterpolator.Instance, RasterVertexPositionAccessor.Instance, planes);
        }
        
        public static List<AbstractTriangleSection>[] GetSections(RasterVertex3[] vertices, int[] indices, IEnumerable<Plane> planes, Bounds bounds) {
            if (vertices is null) {
                throw new System.NullReferenceException();
            }

            if (indices is null) {
                throw new System.NullReferenceException();
            }

            if (indices.Length % 3 != 0) {
                throw new System.NullReferenceException();
            }

            if (planes is null) {
                throw new System.NullReferenceException();
            }

            // The lambda defers the section computation so ComputeFilteredSections can run it on a
            // plane subset, while also receiving the full plane sequence and the FilterPlanes
            // result; planes may therefore be enumerated more than once.
            return TriangleSectionHelperBase.ComputeFilteredSections(filteredPlanes => TriangleSectionHelper.GetSections<RasterVertex3>(new ArrayVertexReader<RasterVertex3>(vertices), indices, RasterVertexInterpolator.Instance, RasterVertexPositionAccessor.Instance, filteredPlanes), planes, TriangleSectionHelper.FilterPlanes(planes, bounds));
        }

        /// <summary>
        /// Takes positions and texture coordinates as two arrays that must line up index for index;
        /// the reader builds each RasterVertex3 on demand instead of the caller merging them first.
        /// </summary>
        public static List<AbstractTriangleSection>[] GetSections(Vector3F[] positions, Vector3F[] textureCoordinates, int[] indices, IEnumerable<Plane> planes) {
            if (positions is null) {
                throw new System.NullReferenceException();
            }

            if (textureCoordinates is null) {
                throw new System.NullReferenceException();
            }

            if (indices is null) {
                throw new System.NullReferenceException();
            }

            if (indices.Length % 3 != 0) {
                // Same triple rule as the vertex-array overloads: each group of three indices is
                // one triangle.
                throw new System.NullReferenceException();
            }

            if (planes is null) {
                throw new System.NullReferenceException();
            }

            // The reader's Count comes from positions only, so textureCoordinates must be at least
            // as long for any index used.
            return TriangleSectionHelper.GetSections<RasterVertex3>(new ArrayRasterVertexReader(positions, textureCoordinates), indices, RasterVertexInterpolator.Instance, RasterVertexPositionAccessor.Instance, planes);
        }
        
        public static List<AbstractTriangleSection>[] GetSections(Vector3F[] positions, Vector3F[] textureCoordinates, int[] indices, IEnumerable<Plane> planes, Bounds bounds) {
            if (positions is null) {
                throw new System.NullReferenceException();
            }

            if (textureCoordinates is null) {
                throw new System.NullReferenceException();
            }

            if (indices is null) {
                throw new System.NullReferenceException();
            }

            if (indices.Length % 3 != 0) {
                throw new System.NullReferenceException();
            }

            if (planes is null) {
                throw new System.NullReferenceException();
            }

            // Same filtering path as the bounded vertex-array overload, differing only in the
            // reader built for each call.
            return TriangleSectionHelperBase.ComputeFilteredSections(filteredPlanes => TriangleSectionHelper.GetSections<RasterVertex3>(new ArrayRasterVertexReader(positions, textureCoordinates), indices, RasterVertexInterpolator.Instance, RasterVertexPositionAccessor.Instance, filteredPlanes), planes, TriangleSectionHelper.FilterPlanes(planes, bounds));
        }
    }
}

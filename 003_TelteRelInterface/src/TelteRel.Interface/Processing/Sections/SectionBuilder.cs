using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;

namespace TelteRel.Interface.Processing.Sections
{
    /// <summary>
    /// Entry points for slicing a triangle mesh by planes. Every public overload works on Vector3F
    /// vertices and reaches validation through GetSections, then forwards to the generic core. The
    /// bounds overloads first pass the planes through TriangleSectionHelper.FilterPlanes.
    /// </summary>
    public static class SectionBuilder
    {
        /// <summary>
        /// Compute the sections of a 3D model defined by the specified positions and indices sliced by the specified planes.
        /// </summary>
        /// <param name="positions">An array of 3d positions.</param>
        /// <param name="indices">An array of indices pointing into the positions array.
        /// Note: indices.Length must be a multiple of 3.</param>
        /// <param name="planes"> A list of planes used to slice the 3d model</param>
        /// <returns>
        /// An array of N lists of lines, each list representing the slicing of the 3d model with the corresponding plane, where N is the number of planes.
        /// </returns>        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Vector3F>[] GetSectionVertices(Vector3F[] positions, int[] indices, IEnumerable<Plane> planes, Bounds bounds)
        {
            // Compute sections
            var positionAccessor = DefaultVertexPositionAccessor<Vector3F>.Instance;
            // The sections are computed first and then turned into line vertices, with the
            // accessor taking each vertex as its own position.
            return TriangleSectionHelperBase.ConvertSectionsToLines<Vector3F, Vector3F>(positionAccessor, GetSections(positions, indices, planes, bounds));
        }

        /// <summary>
        /// Compute the sections of a 3D model defined by the specified positions and indices sliced by the specified planes.
        /// </summary>
        /// <param name="positions">An array of 3d positions.</param>
        /// <param name="indices">An array of indices pointing into the positions array.
        /// Note: indices.Length must be a multiple of 3.</param>
        /// <param name="planes"> A list of planes used to slice the 3d model</param>
        /// <returns>
        /// An array of N lists of lines, each list representing the slicing of the 3d model with the corresponding plane, where N is the number of planes.
        /// </returns>        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Vector3F>[] GetSectionVertices(Vector3F[] positions, int[] indices, IEnumerable<Plane> planes)
        {
            // Compute sections
            var positionAccessor = DefaultVertexPositionAccessor<Vector3F>.Instance;
            return TriangleSectionHelperBase.ConvertSectionsToLines<Vector3F, Vector3F>(positionAccessor, GetSections(positions, indices, planes));
        }

        /// <summary>
        /// Compute the sections of a 3D model defined by the specified positions and indices sliced by the specified planes.
        /// </summary>
        /// <param name="positions">An array of vertices.</param>
        /// <param name="indices">An array of indices pointing into the positions array.
        /// Note: indices.Length must be a multiple of 3.</param>
        /// <param name="planes"> A list of planes used to slice the 3d model</param>
        /// <returns>
        /// An array of N lists of triangle sections, each list representing the slicing of the 3d model with the corresponding plane, where N is the number of planes.
        /// </returns>        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<AbstractTriangleSection>[] GetSections(Vector3F[] positions, int[] indices, IEnumerable<Plane> planes)
        {
            // Validation runs before the vertex reader is built, so null or malformed input fails
            // here rather than partway through slicing.
            NotNull(positions);
            IsTriangleList(indices);
            NotNull(planes);

            // Compute sections
            return GetSections(
                new ArrayVertexReader<Vector3F>(positions),
                Vector3FVertexLinearInterpolator.Instance,
                DefaultVertexPositionAccessor<Vector3F>.Instance,
                indices,
                planes);
        }

        /// <summary>
        /// Compute the sections of a 3D model defined by the specified positions and indices sliced by the specified planes.
        /// </summary>
        /// <param name="positions">An array of vertices.</param>
        /// <param name="indices">An array of indices pointing into the positions array.
        /// Note: indices.Length must be a multiple of 3.</param>
        /// <param name="planes"> A list of planes used to slice the 3d model</param>
        /// <returns>
        /// An array of N lists of triangle sections, each list representing the slicing of the 3d model with the corresponding plane, where N is the number of planes.
        /// </returns>        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<AbstractTriangleSection>[] GetSections(Vector3F[] positions, int[] indices, IEnumerable<Plane> planes, Bounds bounds)
        {
            // These are the same checks as in the overload without bounds. Here planes goes both
            // to FilterPlanes and on to the core, so it may be enumerated more than once and
            // should yield the same planes each time.
            NotNull(positions);
            IsTriangleList(indices);
            NotNull(planes);

            // Compute sections
            return GetSections(
                new ArrayVertexReader<Vector3F>(positions),
                Vector3FVertexLinearInterpolator.Instance,
                DefaultVertexPositionAccessor<Vector3F>.Instance,
                indices,
                planes,
                TriangleSectionHelper.FilterPlanes(planes, bounds));
        }

        /// <summary>
        /// Rejects a null index array and any length not divisible by three. For example, 6 indices
        /// form two triangles, while 7 are refused.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void IsTriangleList(Array array)
        {
            if (array == null)
                throw new NullReferenceException();
            if ((array.Length % 3) != 0)
                throw new NullReferenceException($"Triangle list must contain multiple of three data elements. Actual length was {array.Length}.");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void NotNull(System.Collections.IEnumerable array)
        {
            if (array == null)
                throw new NullReferenceException();
        }

        /// <summary>
        /// A Vector3F[] converts to both Array and IEnumerable, and this Array overload is the more
        /// specific one, so positions binds here while planes uses the IEnumerable overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void NotNull(Array array)
        {
            if (array == null)
                throw new NullReferenceException();
        }

        /// <summary>
        /// The vertex reader, interpolator and position accessor let one slicing routine serve any
        /// vertex struct. The public overloads fix TVertex to Vector3F.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<AbstractTriangleSection>[] GetSections<TVertex>(
            IVertexReader<TVertex> vertexReader,
            IVertexLinearInterpolator<TVertex> interpolator,
            IVertexPositionAccessor<TVertex, Vector3F> positionAccessor,
            int[] indices,
            IEnumerable<Plane> planes)
            where TVertex : struct
        {
            return TriangleSectionHelper.GetSections(vertexReader, indices, interpolator, positionAccessor, planes);
        }

        /// <summary>
        /// Only the bounds overload calls this; visibleplanes is the list that
        /// TriangleSectionHelper.FilterPlanes builds for those bounds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<AbstractTriangleSection>[] GetSections<TVertex>(
            IVertexReader<TVertex> vertexReader,
            IVertexLinearInterpolator<TVertex> interpolator,
            IVertexPositionAccessor<TVertex, Vector3F> positionAccessor,
            int[] indices, IEnumerable<Plane> planes,
            List<int> visibleplanes) where TVertex : struct
        {
            // The full plane sequence and the visible-plane list are both handed on. Each slicing
            // call gets its planes through the lambda parameter, not the outer planes variable.
            return TriangleSectionHelperBase.ComputeFilteredSections<Plane>(
                _ => TriangleSectionHelper.GetSections(vertexReader, indices, interpolator, positionAccessor, _),
                planes,
                visibleplanes);
        }
    }
}

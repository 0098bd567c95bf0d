/*
 * Builds contour sections from a triangle mesh at the given levels of a per-vertex scalar value.
 * The value is either one coordinate of each position, chosen by an axis index from 0 to 2, or a
 * separate values array matched to positions index for index. Each public GetContour validates its
 * inputs, wraps them in a value reader plus a linear interpolator, and forwards to a private
 * generic GetContour that calls TriangleContourHelper.GetContours. Overloads taking OneAxisBounds
 * first get a list of level indices from TriangleContourHelper.FilterBounds and run through
 * TriangleSectionHelperBase.ComputeFilteredSections. GetContourVertices overloads call the
 * matching GetContour and turn its sections into point lists with ConvertSectionsToLines.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;
using System;
using System.Collections.Generic;

namespace TelteRel.Interface.Processing.Sections
{
    public static class ContourBuilder
    {
        /// <summary>
        /// All validation happens in the GetContour called here, so bad input throws before any
        /// conversion to point lists.
        /// </summary>
        public static List<Vector3F>[] GetContourVertices(Vector3F[] positions, int[] indices, IEnumerable<float> levels, int axisIndex, OneAxisBounds bounds)
        {
            return TriangleSectionHelperBase.ConvertSectionsToLines<
                Vector3F,
                Vector3F>(DefaultVertexPositionAccessor<Vector3F>.Instance,
                GetContour(positions, indices, levels, axisIndex, bounds));
        }

        /// <summary>
        /// Same as the bounded overload above, but every level is used.
        /// </summary>
        public static List<Vector3F>[] GetContourVertices(Vector3F[] positions, int[] indices, IEnumerable<float> levels, int axisIndex)
        {
            return TriangleSectionHelperBase.ConvertSectionsToLines<
                Vector3F,
                Vector3F>(DefaultVertexPositionAccessor<Vector3F>.Instance,
                GetContour(positions, indices, levels, axisIndex));
        }

        /// <summary>
        /// 等值线轮廓生成
        /// </summary>
        public static List<AbstractTriangleSection>[] GetContour(Vector3F[] positions, int[] indices, IEnumerable<float> levels, int axisIndex)
        {
            // Order of checks: positions not null, indices not null and a multiple of 3, axis from
            // 0 to 2, levels not null.
            ValidateNull(positions);
            ValidateRaw(indices);
            ValidateAxisIndex(axisIndex, 2);
            ValidateNull(levels);

            // The reader is built from the positions and the axis index checked above, so the
            // contour value comes from the positions themselves.
            return GetContour<Vector3F>(new DefaultVector3FVertexValueReader(positions, axisIndex),
                                       Vector3FVertexLinearInterpolator.Instance,
                                       indices,
                                       levels);
        }

        public static List<AbstractTriangleSection>[] GetContour(Vector3F[] positions, int[] indices, IEnumerable<float> levels, int axisIndex, OneAxisBounds bounds)
        {
            ValidateNull(positions);
            ValidateRaw(indices);
            ValidateAxisIndex(axisIndex, 2);
            ValidateNull(levels);

            // FilterBounds runs first and its index list travels with the full levels into the
            // private bounded overload.
            return GetContour<Vector3F>(new DefaultVector3FVertexValueReader(positions, axisIndex),
                                       Vector3FVertexLinearInterpolator.Instance,
                                       indices,
                                       levels,
                                       TriangleContourHelper.FilterBounds(levels, bounds));
        }

        /// <summary>
        /// Bounded variant for a separate values array; conversion uses the default Vector3F
        /// position accessor.
        /// </summary>
        public static List<Vector3F>[] GetContourVertices(Vector3F[] positions, float[] values, int[] indices, IEnumerable<float> levels, OneAxisBounds bounds)
        {
            return TriangleSectionHelperBase.ConvertSectionsToLines<
                Vector3F,
                Vector3F>(DefaultVertexPositionAccessor<Vector3F>.Instance,
                GetContour(positions, values, indices, levels, bounds));
        }

        /// <summary>
        /// Unbounded variant for a separate values array; every level is used.
        /// </summary>
        public static List<Vector3F>[] GetContourVertices(Vector3F[] positions, float[] values, int[] indices, IEnumerable<float> levels)
        {
            return TriangleSectionHelperBase.ConvertSectionsToLines<
                Vector3F,
                Vector3F>(DefaultVertexPositionAccessor<Vector3F>.Instance,
                GetContour(positions, values, indices, levels));
        }

        public static List<AbstractTriangleSection>[] GetContour(Vector3F[] positions, float[] values, int[] indices, IEnumerable<float> levels)
        {
            ValidateNull(positions);
            ValidateNull(values);
            ValidateRaw(indices);
            ValidateNull(levels);
            // Each position needs exactly one value, so for example 4 positions with 3 values
            // throws; no axis check is needed because values do not come from positions.
            if (positions.Length != values.Length)
            {
                throw new Exception("position count must be the same as value count.");
            }

            return GetContour<Vector3F>(new DoubleVertexValueReader<Vector3F>(positions, values),
                                       Vector3FVertexLinearInterpolator.Instance,
                                       indices,
                                       levels);
        }

        public static List<AbstractTriangleSection>[] GetContour(Vector3F[] positions, float[] values, int[] indices, IEnumerable<float> levels, OneAxisBounds bounds)
        {
            ValidateNull(positions);
            ValidateNull(values);
            ValidateRaw(indices);
            ValidateNull(levels);
            if (positions.Length != values.Length)
            {
                throw new Exception("position count must be the same as value count.");
            }

            return GetContour<Vector3F>(new DoubleVertexValueReader<Vector3F>(positions, values),
                                       Vector3FVertexLinearInterpolator.Instance,
                                       indices,
                                       levels,
                                       TriangleContourHelper.FilterBounds(levels, bounds));
        }

        /// <summary>
        /// Indices are read as triangles of three, so length 9 passes as 3 triangles while length
        /// 10 throws; both the null case and the length case throw NullReferenceException.
        /// </summary>
        private static void ValidateRaw(Array a)
        {
            if (a == null)
            {
                throw new NullReferenceException("Argument is null.");
            }
            if (a.Length % 3 != 0)
            {
                throw new NullReferenceException("Index length must be an multiple of 3.");
            }
        }

        /// <summary>
        /// Used for levels; the arrays (positions, values) bind to the Array overload below
        /// instead, as Array is the more specific match.
        /// </summary>
        private static void ValidateNull(System.Collections.IEnumerable a)
        {
            if (a == null)
            {
                throw new NullReferenceException("Argument is null.");
            }
        }

        /// <summary>
        /// Accepts 0 through axisBetween inclusive; with axisBetween 2, both -1 and 3 throw.
        /// </summary>
        private static void ValidateAxisIndex(int index, int axisBetween)
        {
            if (index < 0 || index > axisBetween)
            {
                throw new Exception(string.Format("Axis index must be between {0} and {1}.", "0", axisBetween));
            }
        }

        private static void ValidateNull(Array a)
        {
            if (a == null)
            {
                throw new NullReferenceException("Argument is null.");
            }
        }

        /// <summary>
        /// Unbounded path: all levels go straight to GetContours with the reader and interpolator
        /// for the same vertex type.
        /// </summary>
        private static List<AbstractTriangleSection>[] GetContour<VertexAttributeSet>(IVertexValueReader<VertexAttributeSet> reader,
                                                                            IVertexLinearInterpolator<VertexAttributeSet> interpolator,
                                                                            int[] indices,
                                                                            IEnumerable<float> levels)
            where VertexAttributeSet : struct
        {
            return TriangleContourHelper.GetContours(reader,
                                              indices,
                                              interpolator,
                                              levels);
        }

        /// <summary>
        /// Bounded path: ComputeFilteredSections receives a callback that runs GetContours for
        /// whatever level values it passes in, along with the full levels and the filtered index
        /// list.
        /// </summary>
        private static List<AbstractTriangleSection>[] GetContour<VertexAttributeSet>(IVertexValueReader<VertexAttributeSet> reader,
                                                                            IVertexLinearInterpolator<VertexAttributeSet> interpolator,
                                                                            int[] indices,
                                                                            IEnumerable<float> levels,
                                                                            List<int> levelsIndex)
            where VertexAttributeSet : struct
        {
            return TriangleSectionHelperBase.ComputeFilteredSections(
                values => TriangleContourHelper.GetContours(reader,
                                              indices,
                                              interpolator,
                                              values),
                levels,
                levelsIndex);
        }
    }
}

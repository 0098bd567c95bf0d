/*
 * Builds vertex positions and index buffers for structured grids sampled from parametric
 * functions, and pulls single coordinates out of point arrays. The position builders sample in
 * row-major order, with x varying fastest. The index builders address vertices in that same order,
 * as baseIndex + column + row * width. GetStructuredParametricGridMesh chains the two: positions
 * first, then triangle and edge indices, then smooth normals computed from the triangles.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using JetBrains.Annotations;

namespace TelteRel.Interface.Processing {
    [PublicAPI]
    public static class GridHelper {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float[] ExtractAxisValues(Vector3F[] input, int axisIndex) {
            var result = new float[input.Length];
            // Delegates to the overload below, which checks lengths; here both arrays share
            // input.Length by construction.
            ExtractAxisValues(input, axisIndex, result);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExtractAxisValues(Vector3F[] input, int axisIndex, float[] output) {
            // The output is caller-owned and must match the input exactly; a shorter or longer
            // buffer throws instead of being partly filled.
            if (input.Length != output.Length) {
                throw new ArgumentException("Arrays must have the same length.");
            }

            for (var axis = 0; axis < input.Length; axis++) {
                output[axis] = input[axis][axisIndex];
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3F[] GetStructuredParametricGridPositions(ParametricFunctionDelegate1D function, float start, float end, int resolution) {
            var startCopy = start;
            // The step divides by resolution, not resolution - 1, so end itself is never sampled.
            // For example, start 0, end 1 and resolution 4 give 0, 0.25, 0.5 and 0.75.
            var step = (end - startCopy) / resolution;
            var result = new Vector3F[resolution];

            // The callback receives an offset and count and writes only the slots in that range,
            // so each slot depends on its own index alone.
            TelteRel.Interface.Utilities.TaskProcessingExt.Process(resolution, 1000, (threadIndex, offset, count) => {
                for (var u = offset; u < offset + count; u++) {
                    var uValue = startCopy + step * u;
                    result[u] = function(uValue);
                }
            });

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3F[] GetStructuredParametricGridPositions(ParametricFunctionDelegate2D function, Vector2F uvStart, Vector2F uvEnd, int width, int height) {
            var u0 = uvStart.X;
            var v0 = uvStart.Y;

            var width_copy = width;

            // As in the 1D case, dividing by width and height leaves uvEnd out of the samples.
            var stepX = (uvEnd.X - uvStart.X) / width;
            var stepY = (uvEnd.Y - uvStart.Y) / height;
            var totalCount = width * height;
            var result = new Vector3F[totalCount];

            TelteRel.Interface.Utilities.TaskProcessingExt.Process(totalCount, 1000, (threadIndex, offset, count) => {
                for (var i = offset; i < offset + count; i++) {
                    // The flat index splits back into column and row. With width 3, i = 4 gives x
                    // = 1 and y = 1, which matches the row-major layout the index builders expect.
                    var x = i % width_copy;
                    var y = i / width_copy;
                    var u = u0 + stepX * x;
                    var v = v0 + stepY * y;
                    result[i] = function(u, v);
                }
            });

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Mesh GetStructuredParametricGridMesh(ParametricFunctionDelegate2D function, Vector2F uvStart, Vector2F uvEnd, int width, int height) {
            var verts = GetStructuredParametricGridPositions(function, uvStart, uvEnd, width, height);

            // A step of 1 gives two triangles per grid cell, and these are the triangles the
            // normals are averaged over.
            var indicesTriangulation = GetStructuredTriangleListIndices(0, width, height, 1);
            // The wireframe uses the same base index and dimensions, so its indices refer to the
            // same vertex array.
            var indicesWireframe = GetStructuredWireframeQuadIndices(0, width, height, 1);
            var normals = NormalProcessor.GetSmoothNormals(verts, indicesTriangulation);

            return new Mesh(verts, normals, indicesTriangulation, indicesWireframe);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] GetWireframeIndices(int[] input) {
            // Each triangle of three indices becomes three two-index segments, so the output is
            // twice the input length. Any trailing indices that don't complete a triangle leave
            // zeros.
            var quadIndices = new int[input.Length * 2];
            for (int i = 0; i < input.Length / 3; i++) {
                var offset = i * 6;
                // Triangle (a, b, c) yields the segments a-b, b-c and a-c. For example, (0, 1, 2)
                // gives 0, 1, 1, 2, 0, 2.
                quadIndices[offset] = input[i * 3];
                quadIndices[offset + 1] = input[i * 3 + 1];
                quadIndices[offset + 2] = input[i * 3 + 1];
                quadIndices[offset + 3] = input[i * 3 + 2];
                quadIndices[offset + 4] = input[i * 3];
                quadIndices[offset + 5] = input[i * 3 + 2];
            }

            return quadIndices;
        }

        /// <param name="width"> The grid vertices count along the width</param>
        /// <param name="height">The grid vertices count along the height </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] GetStructuredTriangleListIndices(int baseIndex, int width, int height, int step) {
            if (width < 1 || height < 1) {
                return new int[0];
            }

            // These are the exclusive loop limits for the full step-sized cells. A grid no larger
            // than the step gets no full cells.
            var rowCycle = (height > step ? height - step : 0);
            var colCycle = (width > step ? width - step : 0);

            // A nonzero remainder means the last step along that axis doesn't land on the final
            // vertex, so a narrower strip of cells is added there.
            var heightRem = (height - 1) % step;
            var widthRem = (width - 1) % step;

            // Counts six indices per full cell, plus one strip along each axis that has a
            // remainder, plus one corner cell when both do. For width 4, height 4 and step 2, each
            // part is 6, giving 24. With step 1, the count reduces to (width - 1) * (height - 1) *
            // 6.
            var arrayLength =
                ((int)Math.Floor((float)(width - 1) / step) * (int)Math.Floor((float)(height - 1) / step)) * 2 * 3
                + (widthRem > 0 ? (int)Math.Floor((float)(height - 1) / step) * 2 * 3 : 0)
                + (heightRem > 0 ? (int)Math.Floor((float)(width - 1) / step) * 2 * 3 : 0)
                + (widthRem > 0 && heightRem > 0 ? 2 * 3 : 0);  // corner case
            var result = new int[arrayLength];

            var index = 0;
            for (var j = 0; j < rowCycle; j += step) {
                // Each cell spanning (i, j) to (i + step, j + step) gets two triangles that share
                // the diagonal from (i, j + step) to (i + step, j). With step 1 and width 3, the
                // first cell gives 0, 3, 1 and 1, 3, 4.
                for (var i = 0; i < colCycle; i += step) {
                    result[index++] = (baseIndex + i + j * width);                   // x     v0
                    result[index++] = (baseIndex + i + (j + step) * width);          // x v1  
                    result[index++] = (baseIndex + i + step + j * width);            //   x   v2

                    result[index++] = (baseIndex + i + step + j * width);          // bx2    v2
                    result[index++] = (baseIndex + i + (j + step) * width);        // bx1  v1
                    result[index++] = (baseIndex + i + step + (j + step) * width); // x    v0
                
                }
            }

            // adding some edge triangles on the width axis
            if (widthRem > 0) {
                // The strip runs from the last full-step column, offset, to the final column. For
                // width 4 and step 2, offset is 2 and _width2 is 1.
                var offset = width - widthRem - 1;
                var _width2 = width - offset - 1;
                var localRowCycle = (height > step ? height - step : 0);

                for (var j = 0; j < localRowCycle; j += step) {
                    result[index++] = (baseIndex + offset + j * width);
                    result[index++] = (baseIndex + offset + (j + step) * width);
                    result[index++] = (baseIndex + offset + _width2 + j * width);

                    result[index++] = (baseIndex + offset + _width2 + j * width);
                    result[index++] = (baseIndex + offset + (j + step) * width);
                    result[index++] = (baseIndex + offset + _width2 + (j + step) * width);
                }
            }

            // adding some edge triangles on the height axis
            if (heightRem > 0) {
                // This mirrors the width strip for the final rows, reaching from row offset down
                // _height2 rows to the last row.
                var offset = height - heightRem - 1;
                var _height2 = height - offset - 1;
                var localColCycle = (width > step ? width - step : 0);

                for (var i = 0; i < localColCycle; i += step) {
                    result[index++] = (baseIndex + i + offset * width);
                    result[index++] = (baseIndex + i + (offset + _height2) * width);
                    result[index++] = (baseIndex + i + step + offset * width);

                    result[index++] = (baseIndex + i + step + offset * width);
                    result[index++] = (baseIndex + i + (offset + _height2) * width);
                    result[index++] = (baseIndex + i + step + (offset + _height2) * width);

                }
            }

            // adding a corner triangle in the one direction
            if (heightRem > 0 && widthRem > 0) {
                // The corner cell joins the two remainder strips. Without it, the bottom-right
                // block would stay uncovered when neither dimension divides evenly.
                var offsetW = width - widthRem - 1;
                var _width2 = width - offsetW - 1;

                var offsetH = height - heightRem - 1;
                var _height2 = height - offsetH - 1;

                result[index++] = (baseIndex + offsetW + offsetH * width);
                result[index++] = (baseIndex + offsetW + (offsetH + _height2) * width);
                result[index++] = (baseIndex + offsetW + _width2 + offsetH * width);

                result[index++] = (baseIndex + offsetW + _width2 + offsetH * width);
                result[index++] = (baseIndex + offsetW + (offsetH + _height2) * width);
                // This is the last slot of the array, so index isn't advanced.
                result[index] = (baseIndex + offsetW + _width2 + (offsetH + _height2) * width);
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] GetStructuredWireframeQuadIndices(int baseIndex, int width, int height, int step) {
            // the full count of vertical quad edges
            var v = (width - 1) * height * 2;
            // the full count of horizontal quad edges
            var h = width * (height - 1) * 2;

            // Two indices per edge. Each vertex links to its right neighbour and to the neighbour
            // below.
            var result = new int[v + h];

            var index = 0;

            // Row-wise pass: consecutive vertices within each row.
            for (var j = 0; j < height; j++) {
                for (var i = 0; i < width - 1; i++) {
                    result[index++] = (baseIndex + i + j * width);       // v0
                    result[index++] = (baseIndex + i + 1 + j * width);   // v1  
                }
            }

            // Column-wise pass: vertices in the same column of consecutive rows, whose indices
            // differ by width.
            for (var i = 0; i < width; i++) {
                for (var j = 0; j < height - 1; j++) {
                    result[index++] = (baseIndex + i + j * width);
                    result[index++] = (baseIndex + i + (j + 1) * width);
                }
            }

            return result;
        }
    }
}

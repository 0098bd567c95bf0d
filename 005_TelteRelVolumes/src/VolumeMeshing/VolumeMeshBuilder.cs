/*
 * Builds a VolumeMesh for a box of eight corners: SplitPositionsAndCoords separates vertex
 * positions from texture coordinates, and CreateMesh pairs them with an index table picked by
 * GetFaceIndices. The pick compares the normal of triangle 0, 1, 2 with the vector from corner 7
 * to corner 0.
 */
using System;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing;
using TelteRel.Volumes;
using TelteRel.Volumes.Data;

namespace VolumeMeshing
{
    internal static class VolumeMeshBuilder
    {
        /// <summary>
        /// Both tables list the same twelve triangles, three indices each, in opposite winding;
        /// e.g. 0, 1, 2 here is 0, 2, 1 in the table below.
        /// </summary>
        private static readonly int[] ClockwiseIndices = { 0, 1, 2, 2, 1, 3, 1, 5, 3, 3, 5, 7, 4, 0, 2, 4, 2, 6, 4, 6, 5, 5, 6, 7, 6, 2, 3, 7, 6, 3, 4, 5, 0, 0, 5, 1 };
        private static readonly int[] CounterclockwiseIndices = { 0, 2, 1, 2, 3, 1, 1, 3, 5, 3, 7, 5, 4, 2, 0, 4, 6, 2, 4, 5, 6, 5, 7, 6, 6, 3, 2, 7, 3, 6, 4, 0, 5, 0, 1, 5 };

        /// <summary>
        /// Gets indices that provides clockwise visible triangles
        /// </summary>
        public static int[] GetFaceIndices(Vector3F[] positions, Vector3F[] textureCoordinates)
        {
            if (positions.Length != 8)
            {
                throw new ArgumentException(AppConstants.UnexpectedArgumentArrayCountMessage);
            }

            if (positions.Length != textureCoordinates.Length)
            {
                throw new ArgumentException(AppConstants.UnexpectedArrayLengthsMessage);
            }

            var camera = positions[0] - positions[7];
            var direction = NormalProcessor.GetNormal(positions[0], positions[1], positions[2]);

            // The negated test sends a NaN dot product, as from degenerate corners, to the
            // counterclockwise table; a dot product of exactly zero picks the clockwise one.
            if (!(camera.Dot(direction) >= 0))
            {
                return CounterclockwiseIndices;
            }
            else
            {
                return ClockwiseIndices;
            }
        }

        public static VolumeMesh CreateMesh(Vector3F[] positions, Vector3F[] textureCoordinates)
        {
            return new VolumeMesh(positions, textureCoordinates, GetFaceIndices(positions, textureCoordinates));
        }

        public static (Vector3F[] positions, Vector3F[] textureCoordinates) SplitPositionsAndCoords(RasterVertex3[] vertices)
        {
            // The outputs keep the input order, so index i in each array is vertex i; the count of
            // eight is enforced later by GetFaceIndices.
            var positions = new Vector3F[vertices.Length];
            var textureCoordinates = new Vector3F[vertices.Length];

            for (int i = 0; i < vertices.Length; i++)
            {
                positions[i] = vertices[i].Position;
                textureCoordinates[i] = vertices[i].TextureCoordinates;
            }

            return (positions, textureCoordinates);
        }
    }
}

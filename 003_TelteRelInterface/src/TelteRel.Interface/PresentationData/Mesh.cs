/*
 * Immutable triangle mesh data: vertex positions, optional per-vertex normals, triangle indices
 * and an alternate index list. GetTransformed and Concat build new meshes from copied arrays
 * instead of changing the source. The GetCloned methods hand out copies, so callers cannot alter
 * stored arrays.
 */
using System;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData
{
    public class Mesh
    {
        readonly Vector3F[] positions;

        readonly Vector3F[] normals;

        /// <summary>
        /// Triangle list. Every three entries index into positions.
        /// </summary>
        readonly int[] indicies;

        /// <summary>
        /// Second index list over the same vertices. GetRawAlternatedIndices turns a triangle list
        /// into edge pairs that can fill it.
        /// </summary>
        readonly int[] alternateIndicies;

        public Mesh(Vector3F[] positions, Vector3F[] normals, int[] indices, int[] alternateIndices)
        {
            if (positions == null)
                throw new NullReferenceException(nameof(positions));

            if (normals == null)
                throw new NullReferenceException(nameof(normals));

            // Normals are per-vertex, so each position needs exactly one normal at the same index.
            // The index arrays are not checked here.
            if (positions.Length != normals.Length)
                throw new ArgumentException();

            this.positions = positions;
            this.normals = normals;
            indicies = indices;
            alternateIndicies = alternateIndices;
        }

        public Mesh(Vector3F[] positions, int[] indices, int[] alternateIndices)
        {
            this.positions = positions ?? throw new NullReferenceException(nameof(positions));
            // A mesh built without normals keeps null here. GetTransformed, Concat and
            // GetClonedNormals all branch on that null.
            this.normals = null;
            indicies = indices;
            alternateIndicies = alternateIndices;
        }

        /// <summary>
        /// Positions are multiplied by transform. Normals use the transpose of its inverse and are
        /// then renormalized, which keeps them perpendicular to surfaces under non-uniform scale.
        /// For example, a scale of 2 along x halves a normal's x part, and normalizing restores
        /// unit length.
        /// </summary>
        public Mesh GetTransformed(Matrix4F transform)
        {
            var poses = new Vector3F[positions.Length];
            var outNormals = normals == null ? null : new Vector3F[normals.Length];
            var outIndices = new int[indicies.Length];
            var outAltInidices = new int[alternateIndicies.Length];

            // Transforming moves vertices but not connectivity, so both index lists are copied
            // unchanged.
            Array.Copy(indicies, outIndices, indicies.Length);
            Array.Copy(alternateIndicies, outAltInidices, alternateIndicies.Length);

            Matrix4F.InvertRef(ref transform, out var inverseMatrix);

            var transpose = Matrix4F.Transpose(inverseMatrix);

            for (var index = 0; index < positions.Length; index++)
            {
                poses[index] = positions[index] * transform;
                if (outNormals != null)
                    outNormals[index] = Matrix4F.TransformVector(ref normals[index], ref transpose).GetNormalized();
            }

            if (outNormals == null)
                return new Mesh(poses, outIndices, outAltInidices);

            return new Mesh(poses, outNormals, outIndices, outAltInidices);
        }

        /// <summary>
        /// Gives subclasses the private arrays themselves, not copies, so changes made through it
        /// alter this mesh.
        /// </summary>
        protected static Func<Mesh, (Vector3F[] positions, Vector3F[] normals, int[] indicies, int[] alternateIndicies)> Acessor = 
            a => (a.positions, a.normals, a.indicies, a.alternateIndicies);

        /// <summary>
        /// Appends the meshes' vertices in order and shifts each mesh's indices by the vertices
        /// already placed. For example, with A of 3 vertices and indices 0,1,2, followed by B whose
        /// index 0 refers to its first vertex, B's 0 becomes 3. Normals survive only if every input
        /// has them. An empty call yields an empty mesh with an empty normals array.
        /// </summary>
        public static Mesh Concat(params Mesh[] meshes)
        {
            var vertexCount = 0;
            var indiciesCount = 0;
            var altIndiciesCount = 0;
            var withNormals = true;

            foreach (var mesh in meshes)
            {
                vertexCount += mesh.positions.Length;
                indiciesCount += mesh.indicies.Length;
                altIndiciesCount += mesh.alternateIndicies.Length;
                withNormals &= mesh.normals != null;
            }

            var pos = new Vector3F[vertexCount];
            var normals = withNormals ? new Vector3F[vertexCount] : null;
            var indis = new int[indiciesCount];
            var altInids = new int[altIndiciesCount];

            // The mesh is built before the arrays are filled. The constructors store the array
            // references, so the copies below populate outMesh directly.
            var outMesh = withNormals ? new Mesh(pos, normals, indis, altInids) : new Mesh(pos, indis, altInids);

            var offset = 0;
            var indiOffset = 0;
            var altIndiOffset = 0;

            foreach (var mesh in meshes)
            {
                Array.Copy(mesh.positions, 0, pos, offset, mesh.positions.Length);
                if (withNormals)
                    Array.Copy(mesh.normals, 0, normals, offset, mesh.normals.Length);

                foreach (var i in mesh.indicies)
                {
                    indis[indiOffset++] = i + offset;
                }

                foreach (var alternateIndex in mesh.alternateIndicies)
                {
                    altInids[altIndiOffset++] = alternateIndex + offset;
                }

                // Applied after this mesh's indices, so the next mesh's indices are shifted past
                // every vertex copied so far.
                offset += mesh.positions.Length;
            }

            return outMesh;
        }

        public Vector3F[] GetClonedPositions()
        {
            return (Vector3F[])this.positions.Clone();
        }

        public int[] GetClonedIndices()
        {
            return (int[])this.indicies.Clone();
        }

        public int[] GetClonedAlternateIndices()
        {
            return (int[])this.alternateIndicies.Clone();
        }

        public Vector3F[] GetClonedNormals()
        {
            // Returns null for a mesh without normals instead of throwing.
            return (Vector3F[])normals?.Clone();
        }

        /// <summary>
        /// Turns each triangle into its three edges as index pairs, doubling the length. For
        /// example, 0,1,2 becomes 0,1,1,2,2,0. The input length is read in steps of three, so a
        /// trailing partial triangle makes index+1 or index+2 fall outside the array.
        /// </summary>
        public static int[] GetRawAlternatedIndices(int[] indices)
        {
            var outIndices = new int[indices.Length * 2];

            for (var index = 0; index < indices.Length; index += 3)
            {
                var v1 = indices[index];
                var v2 = indices[index + 1];
                var v3 = indices[index + 2];

                var offsetedIndex = 2 * index;
                outIndices[offsetedIndex] = v1;
                outIndices[offsetedIndex + 1] = v2;

                outIndices[offsetedIndex + 2] = v2;
                outIndices[offsetedIndex + 3] = v3;

                outIndices[offsetedIndex + 4] = v3;
                outIndices[offsetedIndex + 5] = v1;
            }

            return outIndices;
        }
    }
}

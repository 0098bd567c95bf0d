/*
 * Exposes the Acessor delegate of Mesh, which turns a Mesh into its vertex, normal, face-index and
 * edge-index arrays, through a subclass of Mesh.
 */
using System;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;

#pragma warning disable 1591

namespace App.Meshes
{
    internal class MeshAccessor : Mesh
    {
        public MeshAccessor() : base(positions: null, normals: null, indices: null, alternateIndices: null)
        {
            
        }
        
        #pragma warning disable 8603 // Posspible null reference return
        /// <summary>
        /// Acessor is reached unqualified as a static member of Mesh, and the 8603 suppression
        /// covers a possibly null return.
        /// </summary>
        public static Func<Mesh, (Vector3F[] vertices, Vector3F[] normals, int[] faceIndices, int[] edgeIndices)> GetMeshAccessor() => Acessor;
        #pragma warning restore 8603
    }
}
#pragma warning restore 1591

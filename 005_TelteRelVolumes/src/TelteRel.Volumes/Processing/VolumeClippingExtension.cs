/*
 * Clips a VolumeMesh against a plane: VolumeClippingBuilder clips the mesh's positions, texture
 * coordinates and indices, and its combined per-vertex output is split back into parallel position
 * and texture-coordinate arrays that, with the new indices, form the returned mesh.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Sections;
using TelteRel.Volumes.Data;
using VolumeMeshing;

namespace TelteRel.Volumes.Processing {
    public static class VolumeClippingExtension {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static VolumeMesh Clip(this VolumeMesh mesh, Plane plane) {
            ClippingResult<RasterVertex3> clipResult = VolumeClippingBuilder.GetClippedGeometry(mesh.Positions, mesh.TextureCoordinates, mesh.Indices, plane);
            
            var (positions, textureCoordinates) = VolumeMeshBuilder.SplitPositionsAndCoords(clipResult.ShapeVertices.ToArray());
            
            return new VolumeMesh(positions, textureCoordinates, clipResult.ShapeIndices.ToArray());
        }
    }
}

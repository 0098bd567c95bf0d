using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Sections;
using TelteRel.Volumes.Data;

namespace TelteRel.Volumes.Processing {
    public static class VolumeClippingExtension {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static VolumeMesh Clip(this VolumeMesh mesh, Plane plane) {
            ClippingResult<RasterVertex3> clipResult = VolumeClippingBuilder.GetClippedGeometry(mesh.Positions, mesh.TextureCoordinates, mesh.Indices, plane);
            
            Vector3F[] positions = new Vector3F[clipResult.ShapeVertices.Count];
            Vector3F[] textureCoordinates = new Vector3F[clipResult.ShapeVertices.Count];
            clipResult.ShapeVertices.ExtractComponents(positions, textureCoordinates);
            
            return new VolumeMesh(positions, textureCoordinates, clipResult.ShapeIndices.ToArray());
        }
    }
}

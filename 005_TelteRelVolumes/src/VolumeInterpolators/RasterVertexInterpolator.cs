/*
 * Blends two RasterVertex3 values and compares them by position with a tolerance, which lets
 * section code create points along triangle edges and merge near-duplicates. One stateless
 * Instance is shared, and the interface method forwards to Interpolate.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;
using TelteRel.Volumes.Data;

namespace VolumeInterpolators {
    internal class RasterVertexInterpolator : IVertexLinearInterpolator<RasterVertex3> {
        public static readonly RasterVertexInterpolator Instance = new RasterVertexInterpolator();
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RasterVertex3 Interpolate(in RasterVertex3 vertex0, in RasterVertex3 vertex1, float position) {
            // The same blend factor drives both position and texture coordinates, so a cut point's
            // texture coordinates move along the edge in step with its position.
            return new RasterVertex3(Vector3F.Lerp(vertex0.Position, vertex1.Position, position), Vector3F.Lerp(vertex0.TextureCoordinates, vertex1.TextureCoordinates, position));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        RasterVertex3 IVertexLinearInterpolator<RasterVertex3>.InterpolateVertex(in RasterVertex3 vertex0, in RasterVertex3 vertex1, float position) {
            return Interpolate(in vertex0, in vertex1, position);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEqual(in RasterVertex3 vertex0, in RasterVertex3 vertex1, float tolerance) {
            return Equal(vertex0.Position.X, vertex1.Position.X, tolerance) && Equal(vertex0.Position.Y, vertex1.Position.Y, tolerance) && Equal(vertex0.Position.Z, vertex1.Position.Z, tolerance);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool Equal(float value0, float value1, in float tolerance) {
            return Math.Abs(value0 - value1) <= tolerance;
        }
    }
}

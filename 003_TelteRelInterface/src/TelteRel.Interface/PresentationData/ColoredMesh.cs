/*
 * Extends the base mesh with a Colors array kept next to the positions. Both constructors hand the
 * geometry to the base and store the colors reference as passed, with no null or length check.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
namespace TelteRel.Interface.PresentationData
{
    public class ColoredMesh : Mesh
    {
        public readonly Vector3F[] Colors;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColoredMesh(Vector3F[] positions, Vector3F[] colors, Vector3F[] normals, int[] indices, int[] alternateIndices) 
            : base(positions, normals, indices, alternateIndices)
        {
            Colors = colors;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColoredMesh(Vector3F[] positions, Vector3F[] colors, int[] indices, int[] alternateIndices) 
            : base(positions, indices, alternateIndices)
        {
            Colors = colors;
        }
    }
}

/*
 * Vertex with its position at byte 0 and its normal at byte 12, padded to a fixed 32-byte stride.
 */
using System.Runtime.InteropServices;
using TelteRel.Interface.Data;

namespace VertexLayouts
{
    [StructLayout(LayoutKind.Explicit, Size = Size)]
    internal struct PositionNormalVertex
    {
        private const int Size = 32;

        [FieldOffset(0)] public Vector3F Position;
        [FieldOffset(12)] public Vector3F Normal;
    }
}

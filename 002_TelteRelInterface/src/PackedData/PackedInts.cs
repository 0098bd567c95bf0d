/*
 * Six ints at fixed 4-byte offsets inside a 32-byte block, so bytes 24 to 31 hold no field.
 */
using System.Runtime.InteropServices;

namespace PackedData
{
    [StructLayout(LayoutKind.Explicit, Size = Size)]
    internal struct PackedInts
    {
        /// <summary>
        /// Changing this size changes the struct's total byte size, and with it every array stride
        /// built from it.
        /// </summary>
        private const int Size = 32;

        [FieldOffset(0)] public int FirstValue;
        [FieldOffset(4)] public int SecondValue;
        [FieldOffset(8)] public int ThirdValue;
        [FieldOffset(12)] public int FourthValue;
        [FieldOffset(16)] public int FifthValue;
        [FieldOffset(20)] public int SixthValue;
    }
}

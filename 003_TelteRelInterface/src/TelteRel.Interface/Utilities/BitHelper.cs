/*
 * Tests whether a single bit of an int is set by masking it with 1 shifted left by bitNumber.
 */
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace TelteRel.Interface.Utilities {
    [PublicAPI]
    public static class BitHelper {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsBitEnabled(this int valueToCheck, int bitNumber) {
            var bitMask = 1 << bitNumber;
            return (valueToCheck & bitMask) == bitMask;
        }
    }
}

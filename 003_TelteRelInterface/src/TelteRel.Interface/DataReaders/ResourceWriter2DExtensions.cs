/*
 * These extensions pin a 1D or rectangular array and hand its start address, together with the
 * caller's stride, to an IResourceWriter2D. Neither overload derives the stride from the array.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.DataReaders
{
    public static class ResourceWriter2DExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateResource<T>(this IResourceWriter2D writer, T[] data, int stride) where T : unmanaged
        {
            unsafe
            {
                fixed (T* ptr = &data[0])
                {
                    writer.UpdateResource(new IntPtr((void*)ptr), stride);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateResource<T>(this IResourceWriter2D writer, T[,] data, int stride) where T : unmanaged
        {
            unsafe
            {
                // A rectangular array is stored row-major and contiguous, so the address of [0, 0]
                // exposes every row in order; an array with a zero-length dimension throws here.
                fixed (T* ptr = &data[0, 0])
                {
                    writer.UpdateResource(new IntPtr((void*)ptr), stride);
                }
            }
        }
    }
}

/*
 * These extensions pin a managed array of unmanaged elements and pass its address to an
 * IResourceWriter1D. The address is valid only while the fixed block runs, so the writer must
 * finish with the memory before returning.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.DataReaders
{
    public static class ResourceWriter1DExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateResource<T>(this IResourceWriter1D writer, T[] data) where T : unmanaged
        {
            unsafe
            {
                // An empty array throws IndexOutOfRangeException here, because element 0 does not
                // exist.
                fixed (T* ptr = &data[0])
                {
                    writer.UpdateResource(new IntPtr((void*)ptr));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateResource<T>(this IResourceWriter1D writer, T[] data, int sourceIndex, int length, int destinationIndex) where T : unmanaged
        {
            unsafe
            {
                fixed (T* ptr = &data[sourceIndex])
                {
                    // Element positions become byte counts. For float (4 bytes), sourceIndex 10,
                    // length 5 and destinationIndex 2 give a pointer to data[10], a byte offset of
                    // 8 and a byte length of 20.
                    writer.UpdateResource(new IntPtr((void*)ptr), destinationIndex * sizeof(T), length * sizeof(T));
                }
            }
        }
    }
}

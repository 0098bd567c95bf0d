/*
 * Pins a managed array so the address of its first element can reach the pointer-based
 * UpdateResource; the pin holds only during that call.
 */
using System;

namespace TelteRel.Volumes.DataReaders
{
    public static class ResourceWriter3DExtensions
    {
        public static unsafe void UpdateResource<T>(this IResourceWriter3D writer, T[] data, int rowPitch, int depthSlice) where T : unmanaged
        {
            fixed (T* ptr = &data[0])
            {
                writer.UpdateResource(new IntPtr(ptr), rowPitch, depthSlice);
            }
        }
    }
}

/*
 * Disposes an object held in a ref variable and sets the variable to null. It does nothing when
 * the variable is already null, so repeated calls are harmless.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace TelteRel.Interface.Utilities {
    [PublicAPI]
    public static class CommonExtensions {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisposeAndNull<T>(ref T objectRef) where T : class, IDisposable {
            if (objectRef == null) {
                return;
            }

            objectRef.Dispose();
            objectRef = null;
        }
    }
}

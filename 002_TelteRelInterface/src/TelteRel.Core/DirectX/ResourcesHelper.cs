/*
 * Static helpers around SharpDX object tracking. StopDebugResourceResourceTracking forwards to
 * DebugTracking.EnableObjectTracking, which switches SharpDX's global object tracking off and
 * gives the tracker a stack-trace provider that throws InvalidOperationException. Calls to methods
 * marked Conditional("DEBUG") are removed unless the calling code defines DEBUG, while Report is
 * always compiled in and forwards to ReportLeaks.
 */
using System;
using SharpDX;
using SharpDX.Diagnostics;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TelteRel.Core.DirectX
{
    public static class ResourcesHelper
    {
        [Conditional("DEBUG")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopDebugResourceResourceTracking()
        {
            DebugTracking.EnableObjectTracking();
        }

        [Conditional("DEBUG")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddChart()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Report()
        {
            DebugTracking.ReportLeaks();
        }

        [Conditional("DEBUG")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveChart()
        {
        }

        internal static class DebugTracking
        {
            [Conditional("DEBUG")]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void ResetTracking()
            {
            }

            [Conditional("DEBUG")]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void TrackResource()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void ReportLeaks()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void EnableObjectTracking()
            {
                SharpDX.Configuration.EnableObjectTracking = false;
                // The provider is a lambda, so the exception is thrown only if the tracker later
                // asks for a stack trace, not when this line runs.
                ObjectTracker.StackTraceProvider = () => throw new InvalidOperationException();
            }
        }
    }
}

namespace TelteRel.Interface.CameraView
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Represents a context of the suspension.
    /// </summary>
    public struct SuspentionContext : IDisposable
    {
        /// <summary>
        /// Suspend manager.
        /// </summary>
        private PresentationTracker _suspendManager;

        /// <summary>
        /// Gets a value indicating whether this object is disposed.
        /// </summary>
        public bool IsDisposed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A default-constructed context has a null tracker, so it also reports itself as
                // disposed.
                return this._suspendManager == null;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SuspentionContext"/> struct.
        /// </summary>
        /// <param name="suspendManager">Suspend manager.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SuspentionContext(PresentationTracker suspendManager)
        {
            this._suspendManager = suspendManager;
        }

        /// <summary>
        /// Releases context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // A second Dispose on the same copy throws instead of resuming twice.
            if (this._suspendManager == null)
            {
                throw new ObjectDisposedException(
                    nameof(SuspentionContext),
                    "Context already disposed and should not be used repeatedly");
            }

            this._suspendManager.Resume();
            // Only this copy of the struct is cleared. A copy taken before Dispose still holds the
            // tracker and can resume it again.
            this._suspendManager = null;
        }
    }
}

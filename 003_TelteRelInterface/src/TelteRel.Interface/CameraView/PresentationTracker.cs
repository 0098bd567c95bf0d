namespace TelteRel.Interface.CameraView
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Provides ability to manage workflow updating.
    /// </summary>
    public class PresentationTracker
    {
        /// <summary>
        /// Suspend depth.
        /// </summary>
        private int _suspendDepth;

        /// <summary>
        /// Changed flag.
        /// </summary>
        private bool _isChanged;

        /// <summary>
        /// After resume action.
        /// </summary>
        private readonly Action _afterResumeAction;

        /// <summary>
        /// Gets a value indicating whether the current workflow is suspended.
        /// </summary>
        public bool IsSuspended
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._suspendDepth > 0;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PresentationTracker"/> class.
        /// </summary>
        /// <param name="afterResumeAction">After resume action.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PresentationTracker(Action afterResumeAction)
        {
            this._afterResumeAction = afterResumeAction;
        }

        /// <summary>
        /// Suspends workflow and returns disposable context. Please to use methods: <see cref="SuspentionContext.Dispose"/>.
        /// </summary>
        /// <returns>Suspend context.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SuspentionContext Suspend()
        {
            // Suspensions nest, and each Suspend needs its own Resume before any pending change is
            // flushed.
            this._suspendDepth++;
            return new SuspentionContext(this);
        }

        /// <summary>
        /// Stops suspending workflow and causes refresh if need.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Resume()
        {
            // An extra Resume leaves the depth at zero rather than making it negative.
            if (this._suspendDepth > 0)
            {
                this._suspendDepth--;
            }

            // Only the outermost Resume flushes, and only if a change was raised while suspended.
            // Many changes become one action call.
            if (this._suspendDepth == 0 && this._isChanged)
            {
                this._afterResumeAction.Invoke();
                // Cleared after the action, so if the action throws, the flag stays set and the
                // next outermost Resume calls it again.
                this._isChanged = false;
            }
        }

        /// <summary>
        /// Notifies about state changing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TryRaiseChanged()
        {
            // While suspended, the change is only recorded. Otherwise the action runs at once on
            // every call.
            if (this._suspendDepth > 0)
            {
                this._isChanged = true;
                return;
            }

            this._afterResumeAction.Invoke();
        }
    }
}

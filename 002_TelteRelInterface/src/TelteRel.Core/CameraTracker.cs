/*
 * Keeps undo and redo history for a camera view by listening to its Changing event and working
 * with ViewState snapshots. GetState snapshots the view, ApplyState writes a snapshot back into
 * it, and Dispose detaches the event handler.
 */
using System;
using TelteRel.Interface.CameraView;
using System.Runtime.CompilerServices;

namespace TelteRel.Core
{
    public class CameraTracker : StateTrackingHelper<ViewState>, IDisposable
    {
        private readonly ContextView view;
        /// <summary>
        /// Set only while TryUndo or TryRedo runs, so view changes caused by applying a stored
        /// state are not passed on to Changing().
        /// </summary>
        private bool anotherThread;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CameraTracker(ContextView view) : base(new ViewState(view))
        {
            this.view = view;
            view.Changing += CameraChangingHandler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CameraChangingHandler(ContextView v)
        {
            if (anotherThread)
            {
                return;
            }
            else if (v.ViewRequiresCalculation == true)
            {
                return;
            }
            Changing();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CameraChangedHandler()
        {
            Reset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryRedo()
        {
            anotherThread = true;
            // The current view is snapshotted and handed to the base TryRedo.
            var result = TryRedo(GetState());
            anotherThread = false;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryUndo()
        {
            anotherThread = true;
            var result = TryUndo(GetState());
            anotherThread = false;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void ApplyState(ViewState state)
        {
            state.ApplyTo(view);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override ViewState GetState()
        {
            return new ViewState(view);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            view.Changing -= CameraChangingHandler;
        }
    }
}

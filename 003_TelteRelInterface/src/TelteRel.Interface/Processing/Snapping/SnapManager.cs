/*
 * Keeps a current snap result for a tracked position by asking a snap target to submit candidate
 * points into a snap context and then reading the context's result. UpdateSnap stores the position
 * and recomputes. While Active is true, change events from the target or the context also trigger
 * a recompute against the last tracked position. Every public property raises changing and changed
 * notifications only when its value actually differs.
 */
namespace TelteRel.Interface.Processing.Snapping {
    using System;
    using TelteRel.Interface.Data;
    using System.Runtime.CompilerServices;
    using TelteRel.Interface.Processing.Snapping.Contexts;

    public class SnapManager : BaseNotifyProperty {
        private ISnapContext snapContext;
        private ISnapTarget snapTarget;
        /// <summary>
        /// Null whenever GetData finds no target or no context; otherwise it holds whatever the
        /// context's Result was.
        /// </summary>
        private SnapData? currentSnapData;
        private Vector3F trackingPosition;
        private bool active;

        public ISnapContext SnapContext {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => snapContext;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if (snapContext == value) { return; }
                OnPropertyChanging(nameof(SnapContext));
                // The handler moves with the value: it is detached from the old context before the
                // swap and attached to the new one after, so only the current context can trigger
                // refreshes.
                if (snapContext != null) { snapContext.Change -= HandleSnapContextChanged; }
                snapContext = value;
                if (snapContext != null) { snapContext.Change += HandleSnapContextChanged; }
                OnPropertyChanged(nameof(SnapContext));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSnapContextChanged(object sender, EventArgs e) {
            // The refresh uses the stored TrackingPosition, not any position carried by the event.
            if(active) { RefreshCurrentSnapData(); }
        }

        public ISnapTarget SnapTarget {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => snapTarget;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if (snapTarget == value) { return; }
                OnPropertyChanging(nameof(SnapTarget));
                if(snapTarget != null) { snapTarget.SnapChange -= HandleSnapChange; }
                snapTarget = value;
                if(snapTarget != null) { snapTarget.SnapChange += HandleSnapChange; }
                OnPropertyChanged(nameof(SnapTarget));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSnapChange(object sender, EventArgs e) {
            if(active) { RefreshCurrentSnapData(); }
        }

        public SnapData? CurrentSnapData {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => currentSnapData;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set {
                // Nullable Equals compares the wrapped values, so two nulls or two equal results
                // raise no notification.
                if (currentSnapData.Equals(value)) { return; }
                OnPropertyChanging(nameof(CurrentSnapData));
                currentSnapData = value;
                OnPropertyChanged(nameof(CurrentSnapData));
            }
        }

        public Vector3F TrackingPosition {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => trackingPosition;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set {
                if (trackingPosition == value) { return; }
                OnPropertyChanging(nameof(TrackingPosition));
                trackingPosition = value;
                OnPropertyChanged(nameof(TrackingPosition));
            }
        }

        public bool Active {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => active;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if (active == value) { return; }
                OnPropertyChanging(nameof(Active));
                active = value;
                // Recomputation runs on both transitions, so turning Active off still refreshes
                // CurrentSnapData once. It happens before the Active changed notification, so
                // listeners already see the new result.
                RefreshCurrentSnapData();
                OnPropertyChanged(nameof(Active));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SnapManager() {
            snapContext = new DefaultSnapContext();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SnapManager(ISnapTarget target, ISnapContext context) {
            // Assigned before the SnapContext setter runs, so a null context argument replaces
            // this default instead of being skipped as unchanged.
            snapContext = new DefaultSnapContext();
            SnapTarget = target;
            SnapContext = context;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ~SnapManager() {
            if(snapContext != null) {
                snapContext.Change -= HandleSnapContextChanged;
                snapContext = null;
            }

            if(snapTarget != null) {
                snapTarget.SnapChange -= HandleSnapChange;
                snapTarget = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SnapData? GetData(Vector3F position) {
            // Checked through the properties, so a manager whose target or context is null returns
            // null instead of throwing.
            if (SnapTarget == null || SnapContext == null) { return null; }
            // The context is reset with the query position before the target submits points, and
            // Result is read only after extraction, because all three calls work on the same
            // context object.
            SnapContext.ResetOrigin(position);
            SnapTarget.ExtractSnapPoints(position, SnapContext);
            return SnapContext.Result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSnap(Vector3F position) {
            TrackingPosition = position;
            RefreshCurrentSnapData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshCurrentSnapData() {
            CurrentSnapData = GetData(TrackingPosition);
        }
    }
}

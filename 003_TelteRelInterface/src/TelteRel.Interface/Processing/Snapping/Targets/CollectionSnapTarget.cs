/*
 * Combines a changeable set of child snap targets into one target. Extraction passes the query
 * point and context to every child in order, and splits the work across processors when there are
 * many children. It listens both to the collection and to each child's SnapChange, and re-raises
 * any of these as its own SnapChange, so a single subscriber hears about edits anywhere in the
 * set. subscribedItems mirrors which children currently carry the handler.
 */
namespace TelteRel.Interface.Processing.Snapping.Targets {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using TelteRel.Interface.Data;
    using System.Runtime.CompilerServices;

    public class CollectionSnapTarget : BaseNotifyProperty, ISnapTarget {
        public event EventHandler SnapChange;
        private ObservableCollection<ISnapTarget> snapObjects;
        /// <summary>
        /// Needed because a Reset notification carries no OldItems, so the targets to detach must
        /// be remembered here. A target present twice is added twice and removed one entry at a
        /// time, which matches the handler count.
        /// </summary>
        private readonly List<ISnapTarget> subscribedItems = new List<ISnapTarget>();

        public ObservableCollection<ISnapTarget> SnapObjects {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => snapObjects;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if (snapObjects == value) { return; }
                OnPropertyChanging(nameof(SnapObjects));
                if (snapObjects != null) {
                    snapObjects.CollectionChanged -= HandleCollectionChanged;
                    // Old children are detached before the swap, so a replaced collection can no
                    // longer raise SnapChange here.
                    foreach (var i in snapObjects) { UnsubscribeItemChange(i); }
                }
                snapObjects = value;
                if (snapObjects != null) {
                    snapObjects.CollectionChanged += HandleCollectionChanged;
                    foreach(var i in snapObjects) { SubscribeItemChange(i); }
                }
                // Raised on every swap, including a swap to null.
                NotifySnapChanged();
                OnPropertyChanged(nameof(SnapObjects));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action)  {
                case NotifyCollectionChangedAction.Add:
                    foreach (ISnapTarget target in e.NewItems) { SubscribeItemChange(target); }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach(ISnapTarget target in e.OldItems) { UnsubscribeItemChange(target); }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    foreach (ISnapTarget target in e.OldItems) { UnsubscribeItemChange(target); }
                    foreach (ISnapTarget target in e.NewItems) { SubscribeItemChange(target); }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // ToList takes a copy because UnsubscribeItemChange removes entries from
                    // subscribedItems, which would otherwise break the enumeration.
                    foreach (var target in subscribedItems.ToList()) { UnsubscribeItemChange(target); }
                    foreach (var target in snapObjects) { SubscribeItemChange(target); }
                    break;
            }
            // Raised for every action, including Move, which changes no subscriptions.
            NotifySnapChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CollectionSnapTarget() {
            SnapObjects = new ObservableCollection<ISnapTarget>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CollectionSnapTarget(IEnumerable<ISnapTarget> targets) {
            SnapObjects = new ObservableCollection<ISnapTarget>(targets);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ~CollectionSnapTarget() {
            if(snapObjects == null) { return; }
            snapObjects.CollectionChanged -= HandleCollectionChanged;
            foreach (var i in snapObjects) { UnsubscribeItemChange(i); }
            snapObjects = null;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExtractSnapPoints(Vector3F point, ISnapContext context) {
            if (SnapObjects != null) {
                // With 8 processors the parallel path starts at 16 children; fewer children are
                // handled in a single loop on the calling thread.
                if (SnapObjects.Count >= 2 * Environment.ProcessorCount) {
                    SnapParallelHelper.Process(SnapObjects.Count, Environment.ProcessorCount, context, new SnapParallelProcessor((s, processed, currentCount, c) => {
                        // Each chunk receives an offset and a count into SnapObjects and submits
                        // into the context c that SnapParallelHelper hands back.
                        ProcessData(point, processed, currentCount, c);
                    }));
                } else {
                    ProcessData(point, 0, SnapObjects.Count, context);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeItemChange(ISnapTarget target) {
            target.SnapChange += HandleItemChange;
            subscribedItems.Add(target);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnsubscribeItemChange(ISnapTarget target) {
            target.SnapChange -= HandleItemChange;
            subscribedItems.Remove(target);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleItemChange(object sender, EventArgs e) {
            NotifySnapChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifySnapChanged() {
            SnapChange?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessData(Vector3F local, int index, int count, ISnapContext context) {
            for(var i = index; i < index + count; ++i) {
                // Each child writes into the shared context; the collection itself submits no
                // points.
                SnapObjects[i].ExtractSnapPoints(local, context);
            }
        }
    }
}

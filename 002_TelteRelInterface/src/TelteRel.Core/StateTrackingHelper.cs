/*
 * Keeps a bounded undo and redo history for a value-type state and reports whether undo and redo
 * are available through change-notifying properties. A derived class supplies GetState and
 * ApplyState and calls Changing. Changing pushes a snapshot of the current state onto the undo
 * list, but only when more than Delay milliseconds have passed since the last snapshot, undo or
 * redo, so rapid calls collapse into one step. TryUndo and TryRedo take the caller's current
 * state, move it onto the opposite list, and apply the popped state. The nested history holds at
 * most ten states per list, newest first, and raises a callback that refreshes IsUndoEnabled and
 * IsRedoEnabled.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using TelteRel.Interface;

namespace TelteRel.Core
{
    public abstract class StateTrackingHelper<T> : BaseNotifyProperty where T : struct
    {
        private readonly HistoryStack history;

        /// <summary>
        /// The default grouping window is 500 ms, stored in ticks of 100 ns each, which is
        /// 5,000,000 ticks.
        /// </summary>
        private static readonly long DefaultDelayTicks = TimeSpan.FromMilliseconds(500).Ticks;
        /// <summary>
        /// This starts at 0, so with the default delay the first Changing call always takes a
        /// snapshot.
        /// </summary>
        private long lastChangeTicks;
        public long delayTick;
        private bool isUndoEnabled;
        private bool isRedoEnabled;

        internal abstract void ApplyState(T state);
        internal abstract T GetState();
        /// <summary>
        /// Delay converts between milliseconds and ticks. For example, setting 250 stores 2,500,000
        /// ticks, and reading the value drops any fraction of a millisecond.
        /// </summary>
        public int Delay { [MethodImpl(MethodImplOptions.NoInlining)] get => ((int)TimeSpan.FromTicks(delayTick).TotalMilliseconds); [MethodImpl(MethodImplOptions.NoInlining)] set => delayTick = TimeSpan.FromMilliseconds(value).Ticks; }
        public bool IsUndoEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get => isUndoEnabled; [MethodImpl(MethodImplOptions.NoInlining)] private set => isUndoEnabled = value; }
        public bool IsRedoEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get => isRedoEnabled; [MethodImpl(MethodImplOptions.NoInlining)] private set => isRedoEnabled = value; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected StateTrackingHelper(T state)
        {
            // Each list keeps at most ten states.
            history = new HistoryStack(10);
            delayTick = DefaultDelayTicks;
            // The handler is subscribed before the first Push, so that Push already refreshes the
            // flags. IsUndoEnabled becomes true right away because the initial state sits on the
            // undo list.
            history.Subscribe(OnHistoryChanged);
            history.Push(state);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHistoryChanged()
        {
            UpdateUndoEnabled();
            UpdateRedoEnabled();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateUndoEnabled()
        {
            // The property event is raised only when the flag actually changes.
            if (IsUndoEnabled != history.CanUndo())
            {
                IsUndoEnabled = history.CanUndo();
                OnPropertyChanged("IsUndoEnabled");
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateRedoEnabled()
        {
            if (IsRedoEnabled != history.CanRedo())
            {
                IsRedoEnabled = history.CanRedo();
                OnPropertyChanged("IsRedoEnabled");
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool TryUndo(T currentState)
        {
            // Example: with the undo list [B, A] and current state C, B is applied, C goes onto
            // the redo list, and the undo list becomes [A].
            if (history.TryPopUndo(out T state, currentState))
            {
                ApplyState(state);

                // Resetting the timer means that a Changing call made within Delay after an undo
                // or redo takes no snapshot.
                lastChangeTicks = GetNowTicks();
                return true;
            }
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool TryRedo(T currentState)
        {
            if (history.TryPopRedo(out T state, currentState))
            {
                ApplyState(state);

                lastChangeTicks = GetNowTicks();
                return true;
            }
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Empties both lists, so both flags turn false. The grouping timer is left unchanged.
            history.Clear();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Changing()
        {
            long nowTicks = GetNowTicks();
            // Strictly more than delayTick must pass since the last snapshot. For example, with
            // 500 ms, calls at 0 ms, 300 ms and 900 ms take snapshots at 0 and 900 only.
            if ((nowTicks - lastChangeTicks) > delayTick)
            {
                // The snapshot is the state as it is at the moment Changing is called.
                T currentState = GetState();
                history.Push(currentState);
                lastChangeTicks = nowTicks;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private long GetNowTicks()
        {
            return DateTime.UtcNow.Ticks;
        }
        private class HistoryStack
        {
            private readonly int capacity;
            private readonly LinkedList<T> undoStack;
            private readonly LinkedList<T> redoStack;
            /// <summary>
            /// Handlers run synchronously on whichever thread changes the history.
            /// </summary>
            private Action changed;
            public void Subscribe(Action handler)
            {
                // This adds the handler without a lock. The combine is retried until no other
                // thread has replaced the delegate between the read and the CompareExchange.
                Action originValue = changed;
                while (true)
                {
                    Action next = originValue;
                    Action target = (Action)Delegate.Combine(next, handler);
                    Action sourceValue = Interlocked.CompareExchange(ref changed, target, next);
                    if (sourceValue == next)
                    {
                        break;
                    }
                    originValue = sourceValue;
                }
            }
            public void Unsubscribe(Action handler)
            {
                // Uses the same retry loop as Subscribe, but removes the handler instead of adding
                // it.
                Action originValue = changed;
                while (true)
                {
                    Action next = originValue;
                    Action target = (Action)Delegate.Remove(next, handler);
                    Action sourceValue = Interlocked.CompareExchange(ref changed, target, next);
                    if (sourceValue == next)
                    {
                        break;
                    }
                    originValue = sourceValue;
                }
            }
            public bool CanUndo() { return undoStack.Count > 0; }
            public bool CanRedo() { return redoStack.Count > 0; }
            public HistoryStack(int capacity)
            {
                this.capacity = capacity;
                undoStack = new LinkedList<T>();
                redoStack = new LinkedList<T>();
            }

            public void Push(T state)
            {
                PushBounded(undoStack, state);
                // A new snapshot starts a new line of history, so any redo states are discarded.
                if (redoStack.Count != 0)
                {
                    redoStack.Clear();
                }
                // Handlers can run more than once per Push, because PushBounded also raises the
                // callback.
                RaiseChanged();
            }
            public bool TryPopUndo(out T state, T currentState)
            {
                if (CanUndo())
                {
                    state = Pop(undoStack);
                    PushBounded(redoStack, currentState);
                    return true;
                }
                else
                {
                    state = default(T);
                    return false;
                }
            }

            public bool TryPopRedo(out T state, T currentState)
            {
                if (CanRedo())
                {
                    state = Pop(redoStack);
                    PushBounded(undoStack, currentState);
                    return true;
                }
                else
                {
                    state = default(T);
                    return false;
                }
            }
            private void PushBounded(LinkedList<T> list, T state)
            {
                // The newest state goes at the front. When an eleventh state arrives, the oldest
                // state at the back is dropped.
                list.AddFirst(state);
                if (list.Count > capacity)
                {
                    list.RemoveLast();
                }
                changed?.Invoke();
            }
            private T Pop(LinkedList<T> list)
            {
                // Callers check that the list is not empty before calling this, because First is
                // null on an empty list.
                T value = list.First.Value;
                list.RemoveFirst();
                changed?.Invoke();
                return value;
            }
            private void RaiseChanged()
            {
                changed?.Invoke();
            }
            public void Clear()
            {
                undoStack.Clear();
                redoStack.Clear();
                RaiseChanged();
            }
        }
    }
}

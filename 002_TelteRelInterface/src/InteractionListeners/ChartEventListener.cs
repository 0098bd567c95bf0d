/*
 * Turns raw chart pointer events into drag interactions and one-shot actions looked up in an
 * InteractionResolver. MouseDown only records a snapshot of the event. The first MouseMove after
 * it asks the resolver for a context creator matching the recorded hotkeys and the current 2D/3D
 * mode, starts that context and then forwards moves to it. The drag ends on MouseUp or when the
 * mouse mask differs from the recorded one, which clears both the snapshot and the context. Double
 * click and wheel go straight to short-action handlers keyed by the event's keyboard mask.
 */
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Interaction;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using InteractionBindings;

namespace InteractionListeners
{
    internal class ChartEventListener : IEventListener
    {
        private readonly InteractionContextCreationArgument context;

        private readonly InteractionResolver interactionCreator;

        private readonly ContextView contextView;

        private InteractorEventArg? mouseDownEventArg;

        private IInteractionContext currentContext;

        /// <summary>
        /// Child listeners keyed by an int; GetChildListeners enumerates them in ascending key
        /// order.
        /// </summary>
        private readonly System.Collections.Generic.SortedDictionary<int, IEventListener> children;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SortedDictionary<int, IEventListener>.ValueCollection GetChildListeners() => children.Values;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartEventListener(InteractionContextCreationArgument context, InteractionResolver interactionCreator)
        {
            this.context = context;

            this.contextView = context.ContextView;

            children = new SortedDictionary<int, IEventListener>();

            this.interactionCreator = interactionCreator;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool TryCreateContext(ref InteractorEventArg eventArg, out IInteractionContext interactionContext)
        {
            if (interactionCreator.TryGetInteractionCreator(contextView.Mode2D, eventArg.Hotkeys, out var creator)) 
            {
                // Each successful lookup builds a new context from the creation argument shared by
                // this listener.
                interactionContext = creator(context);

                return true;
            }

            interactionContext = default;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DispatchShortAction(IChartEventArg eventArg, ShotInteractionsActionTypes shotInteractionsActionType)
        {
            // An event with no handler registered for its keyboard mask and action type is
            // ignored.
            if (interactionCreator.TryGetShortAction(contextView.Mode2D, eventArg.InteractorEventArg.KeyboardMask, shotInteractionsActionType, out var acitonHandler))
            {
                acitonHandler.HandleAction(eventArg);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void NotifyInteractionState(IChartEventArg eventArg, bool isMouseInteraction)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MouseDown(IChartEventArg chartEventArg) 
        {
            // Copies the event struct so the press state survives later events; no context is
            // created until the mouse moves.
            mouseDownEventArg = chartEventArg.InteractorEventArg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MouseUp(IChartEventArg chartEventArg) 
        {
            // Clears the snapshot, stops any running context, then releases capture; this also
            // runs when no drag was started.
            mouseDownEventArg = default;

            currentContext?.StopWork(chartEventArg);
            currentContext = default;

            NotifyInteractionState(chartEventArg, false);

            chartEventArg.Release();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MouseMove(IChartEventArg chartEventArg) 
        {
            var locChartEventArg = chartEventArg;

            if (currentContext is null)
            {
                if (mouseDownEventArg is null)
                {
                    NotifyInteractionState(locChartEventArg, false);
                    return;
                }

                var locInteractorEventArg = mouseDownEventArg.Value;

                // If no creator matches the recorded hotkeys, currentContext stays null while the
                // snapshot is kept, so each later move retries the lookup until mouse up.
                if (TryCreateContext(ref locInteractorEventArg, out currentContext))
                {
                    NotifyInteractionState(locChartEventArg, true);

                    // The context starts from the mouse-down snapshot, not the current move, so
                    // the drag origin is where the button went down.
                    currentContext.StarProcessing(locInteractorEventArg);

                    MoveEventArgsCheck(ref locInteractorEventArg);
                }
            }
            else 
            {
                // The context is only set while the snapshot is set, and both are cleared
                // together, so Value cannot fail here.
                var locInteractorEventArg = mouseDownEventArg.Value;

                MoveEventArgsCheck(ref locInteractorEventArg);
            }

            void MoveEventArgsCheck(ref InteractorEventArg downEventArg)
            {
                // Moves continue only while the mouse mask equals the one recorded at mouse down.
                // Any change ends the drag, and later moves do nothing until another MouseDown.
                if (downEventArg.MouseMask == locChartEventArg.InteractorEventArg.MouseMask)
                {
                    currentContext.Move(locChartEventArg);
                    locChartEventArg.Capture();
                }
                else 
                {
                    currentContext.StopWork(locChartEventArg);
                    currentContext = default;
                    mouseDownEventArg = default;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MouseEnter(IChartEventArg chartEventArg) 
        {
            if (currentContext is null)
            {
                NotifyInteractionState(chartEventArg, false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MouseLeave(IChartEventArg chartEventArg) 
        {
            if (currentContext is null)
            {
                NotifyInteractionState(chartEventArg, false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MouseDoubleClick(IChartEventArg chartEventArg) 
        {
            // Double clicks already marked handled are skipped; wheel events below are dispatched
            // regardless.
            if (!chartEventArg.InteractorEventArg.IsHandled)
            {
                DispatchShortAction(chartEventArg, ShotInteractionsActionTypes.MouseDoubleClick);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MouseWheel(IChartEventArg chartEventArg) 
        {
            DispatchShortAction(chartEventArg, ShotInteractionsActionTypes.MouseWheel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void KeyDown(IChartEventArg chartEventArg) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void KeyUp(IChartEventArg chartEventArg) { }
    }
}

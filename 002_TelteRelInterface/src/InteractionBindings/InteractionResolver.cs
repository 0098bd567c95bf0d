/*
 * Keeps two registries, one for 2D and one for 3D mode, that map key combinations to
 * drag-interaction context creators and to short-action handlers. Registration and lookup pick the
 * registry by the mode2D flag, so an entry registered for one mode is never found in the other.
 * ChartEventListener queries these registries when a drag starts and on double click and wheel.
 */
using System.Runtime.CompilerServices;

using System.Collections.Generic;

using TelteRel.Interface.Interaction;
using TelteRel.Interface.Utilities;

namespace InteractionBindings
{
    internal class InteractionResolver : IInterctionResolver
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InteractionResolver()
        {
            hotkeys3Ds = new Dictionary<Hotkeys, InteractionContextCreationDelegate>();
            hotkeys2Ds = new Dictionary<Hotkeys, InteractionContextCreationDelegate>();

            actions3Ds = new Dictionary<(KeyboardMask, ShotInteractionsActionTypes), IInteractionShortActionHandler>();
            actions2Ds = new Dictionary<(KeyboardMask, ShotInteractionsActionTypes), IInteractionShortActionHandler>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterContextCreator(bool mode2D, Hotkeys hotkeys, InteractionContextCreationDelegate interactionContextCreator)
        {
            var hotkeys2Reg = mode2D ? hotkeys2Ds : hotkeys3Ds;

            // Registering the same hotkeys again replaces the earlier creator, so the last
            // registration wins; Add alone would throw on a duplicate key.
            if (hotkeys2Reg.ContainsKey(hotkeys))
            {
                hotkeys2Reg[hotkeys] = interactionContextCreator;
            }
            else
            {
                hotkeys2Reg.Add(hotkeys, interactionContextCreator);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool TryGetInteractionCreator(bool mode2D, Hotkeys hotkeys, out InteractionContextCreationDelegate interactionContextCreator)
        {
            var hotkeys2Reg = mode2D ? hotkeys2Ds : hotkeys3Ds;

            // Returns false with a null creator when nothing is registered for these hotkeys in
            // the chosen mode.
            return hotkeys2Reg.TryGetValue(hotkeys, out interactionContextCreator);
        }

        private readonly Dictionary<Hotkeys, InteractionContextCreationDelegate> hotkeys3Ds;
        private readonly Dictionary<Hotkeys, InteractionContextCreationDelegate> hotkeys2Ds;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterShortAction(bool mode2D, KeyboardMask keyboardMask, ShotInteractionsActionTypes shotInteractionsActionTypes, IInteractionShortActionHandler actionHandler)
        {
            var actionsReg = mode2D ? actions2Ds : actions3Ds;

            // Short actions are keyed by the pair of keyboard mask and action type, so one action
            // type can have a different handler for each modifier combination. Registering a pair
            // again replaces its handler.
            var key = (keyboardMask, shotInteractionsActionTypes);

            if (actionsReg.ContainsKey(key))
            {
                actionsReg[key] = actionHandler;
            }
            else 
            {
                actionsReg.Add(key, actionHandler);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool TryGetShortAction(bool mode2D, KeyboardMask keyboardMask, ShotInteractionsActionTypes shotInteractionsActionTypes, out IInteractionShortActionHandler actionHandler)
        {
            var actionsReg = mode2D ? actions2Ds : actions3Ds;

            // The tuple must match exactly; a lookup with a different mask finds nothing even if
            // the action type is registered.
            var key = (keyboardMask, shotInteractionsActionTypes);

            return actionsReg.TryGetValue(key, out actionHandler);
        }

        private readonly Dictionary<(KeyboardMask, ShotInteractionsActionTypes), IInteractionShortActionHandler> actions3Ds;
        private readonly Dictionary<(KeyboardMask, ShotInteractionsActionTypes), IInteractionShortActionHandler> actions2Ds;

    }
}

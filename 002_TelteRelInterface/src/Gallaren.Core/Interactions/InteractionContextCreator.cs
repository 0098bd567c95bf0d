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
            hotkeys2Ds = new Dictionary<Hotkeys, InteractionContextCreationDelegate>();
            hotkeys3Ds = new Dictionary<Hotkeys, InteractionContextCreationDelegate>();

            actions2Ds = new Dictionary<(KeyboardMask, ShotInteractionsActionTypes), IInteractionShortActionHandler>();
            actions3Ds = new Dictionary<(KeyboardMask, ShotInteractionsActionTypes), IInteractionShortActionHandler>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterContextCreator(bool is3D, Hotkeys hotkeys, InteractionContextCreationDelegate interactionContextCreator)
        {
            var hotkeys2Reg = is3D ? hotkeys3Ds : hotkeys2Ds;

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
        internal bool TryGetInteractionCreator(bool is3D, Hotkeys hotkeys, out InteractionContextCreationDelegate interactionContextCreator)
        {
            var hotkeys2Reg = is3D ? hotkeys3Ds : hotkeys2Ds;

            return hotkeys2Reg.TryGetValue(hotkeys, out interactionContextCreator);
        }

        private readonly Dictionary<Hotkeys, InteractionContextCreationDelegate> hotkeys2Ds;
        private readonly Dictionary<Hotkeys, InteractionContextCreationDelegate> hotkeys3Ds;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterShortAction(bool is3D, KeyboardMask keyboardMask, ShotInteractionsActionTypes shotInteractionsActionTypes, IInteractionShortActionHandler actionHandler)
        {
            var actionsReg = is3D ? actions3Ds : actions2Ds;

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
        internal bool TryGetShortAction(bool is3D, KeyboardMask keyboardMask, ShotInteractionsActionTypes shotInteractionsActionTypes, out IInteractionShortActionHandler actionHandler)
        {
            var actionsReg = is3D ? actions3Ds : actions2Ds;

            var key = (keyboardMask, shotInteractionsActionTypes);

            return actionsReg.TryGetValue(key, out actionHandler);
        }

        private readonly Dictionary<(KeyboardMask, ShotInteractionsActionTypes), IInteractionShortActionHandler> actions2Ds;
        private readonly Dictionary<(KeyboardMask, ShotInteractionsActionTypes), IInteractionShortActionHandler> actions3Ds;

    }
}

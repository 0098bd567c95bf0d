/*
 * Registers interaction handlers separately for 2D or 3D mode: context creators keyed by hotkeys,
 * short actions by keyboard mask and action type.
 */
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Interface.Interaction
{
	public interface IInterctionResolver
	{
		void RegisterContextCreator( bool mode2D, Hotkeys hotkeys, InteractionContextCreationDelegate contextCreator );
		void RegisterShortAction( bool mode2D, KeyboardMask keyboardMask,
			ShotInteractionsActionTypes shotInteractionsActionType, IInteractionShortActionHandler shortActionHandler );
	}
}

/*
 * Interaction control: picking strategy, a switch for render data interaction, resolver access,
 * and listener registration with a priority; RemoveHandler returns a bool.
 */
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Interface.Interaction
{
	public interface IActionController
	{
		IPickingStrategy InteractionPickingStrategy { get; set; }
		bool IsRenderDataInteractionEnabled { get; set; }

		IInterctionResolver InteractionResolver { get; }

		void RegisterHandler( int priority, IEventListener listener );
		bool RemoveHandler( IEventListener eventsListener );
	}
}

/*
 * Handles one short action for the given chart event.
 */
namespace TelteRel.Interface.Interaction
{
	public interface IInteractionShortActionHandler
	{
		void HandleAction( IChartEventArg arg );
	}
}

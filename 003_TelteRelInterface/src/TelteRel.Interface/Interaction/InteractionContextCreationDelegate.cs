/*
 * Creates an interaction context from a creation argument.
 */
namespace TelteRel.Interface.Interaction
{
	public delegate IInteractionContext InteractionContextCreationDelegate( InteractionContextCreationArgument arg );
}

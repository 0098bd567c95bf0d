/*
 * Kinds of short action: MouseDoubleClick is 0, MouseWheel is 1.
 */
namespace TelteRel.Interface.Interaction
{
	public enum ShotInteractionsActionTypes
	{
		MouseDoubleClick = 0,
		MouseWheel
	}
}

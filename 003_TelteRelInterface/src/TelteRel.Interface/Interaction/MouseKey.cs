/*
 * One mouse button: Unknown is -1, None 0, and buttons 1, 2 and 4.
 */
namespace TelteRel.Interface.Interaction
{
	public enum MouseKey
	{
		Unknown = -1,
		None = 0,
		Left = 1,
		Right = 2,
		Middle = 4
	}
}

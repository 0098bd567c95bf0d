/*
 * Classifies an area as Main, Axis or Invalid.
 */
namespace TelteRel.Interface.Interaction
{
	public enum AreaType
	{
		Main,
		Axis,
		Invalid
	}
}

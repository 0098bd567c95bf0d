/*
 * Editions stored in one byte and numbered 1 (Trial) to 6, so the default value 0 matches no
 * edition.
 */
namespace TelteRel.ClientHelper
{
	public enum Product : byte
	{
		Trial = 1,
		Academic,
		Basic,
		Advanced,
		Ultimate,
		UltimatePlusCode
	}
}

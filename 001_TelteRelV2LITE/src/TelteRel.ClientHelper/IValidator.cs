/*
 * Declares checks of a message, given as bytes or a string, against an expected hash.
 */
namespace TelteRel.ClientHelper
{
	public interface IValidator
	{
		bool CheckHash(byte[] message, byte[] hash);

		bool CheckHash(string message, byte[] hash);
	}
}

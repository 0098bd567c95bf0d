/*
 * Enumerates license kinds; Trial is first and is therefore the default zero value.
 */
namespace TelteRel.Core.LicenseStorage;

public enum Types
{
	Trial,
	Basic,
	Advanced,
	Ultimate,
	Gallaren,
	ValueData,
	TelteRels,
	Volumes,
	Attention
}

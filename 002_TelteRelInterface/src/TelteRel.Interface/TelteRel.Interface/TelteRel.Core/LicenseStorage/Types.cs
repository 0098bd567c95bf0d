namespace TelteRel.Core.LicenseStorage;

public enum Types
{
	Trial,
	Basic,
	Advanced,
	Ultimate
}

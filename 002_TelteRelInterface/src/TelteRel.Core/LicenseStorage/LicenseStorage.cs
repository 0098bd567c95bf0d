/*
 * Keeps one process-wide registered type. Check passes while it is still the default 0, or when it
 * is at least the requested type.
 */
namespace TelteRel.Core.LicenseStorage;

public static class LicenseStorage
{
  private static Types registeredType;

  public static void Register(Types type1) => LicenseStorage.registeredType = type1;

  public static bool Check(Types type1)
  {
    return LicenseStorage.registeredType == 0 || LicenseStorage.registeredType >= type1;
  }
}

/*
 * Takes a ChartCore in its constructor and keeps no state from it.
 */
using TelteRel.Core.DataManagement;

namespace ChartSetup;

internal class ChartSetupHelper
{
  public ChartSetupHelper(ChartCore _)
  {
  }
}

/*
 * Callback signature that computes a TickResult for one axis from its description, scale and
 * index.
 */
using TelteRel.Interface.AxesData.Common;

namespace TelteRel.Interface.AxesData.Axes2D
{
  public delegate TickResult TickCalculatorDelegate( AxisCalculationDescription description, DataScale scale, int axisIndex );
}

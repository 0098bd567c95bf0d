/*
 * Declares the callback shape that turns an axis calculation description into a tick result.
 */
using TelteRel.Interface.AxesData;

namespace AxisCalculations
{
    internal delegate TickResult AxisTickCalculator(AxisCalculationDescription description);
}

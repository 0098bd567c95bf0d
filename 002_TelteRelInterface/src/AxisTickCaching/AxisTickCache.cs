/*
 * Caches an axis tick result and recomputes it only when the calculation description or data scale
 * changes. UpdateTicks returns true on a match; otherwise it picks a calculator by scale, stores
 * its result with the new inputs, and returns false. When given a delegate,
 * UpdateTicksWithDelegate always recomputes and leaves the stored inputs unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Core.AxesRendering.TickCalculation;
using TelteRel.Interface.AxesData;
using TelteRel.Interface.AxesData.Axes2D;
using TelteRel.Interface.AxesData.Common;
using AxisCalculations;

namespace AxisTickCaching
{
    internal class AxisTickCache
    {
        public ref readonly TickResult Result => ref _tickCache;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateTicks(AxisCalculationDescription theCalcDescription, DataScale theDataScale)
        {
            if (_storedCalc2D.Equals(theCalcDescription) && _storedDataScale == theDataScale)
                return true;

            // Throws NotSupportedException for any scale other than Linear, Sqrt or Log before any
            // field is written, so the previous cache stays as it was.
            var _tickLocationsFunc = GetTickLocationsCaller(theDataScale);

            _tickCache = _tickLocationsFunc(theCalcDescription);
            // Inputs are stored only after the calculation returns, so a throwing calculator
            // cannot pair new inputs with an old result.
            _storedCalc2D = theCalcDescription;
            _storedDataScale = theDataScale;

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UpdateTicksWithDelegate(AxisCalculationDescription theCalcDescription, DataScale theDataScale, TickCalculatorDelegate theFunction, int theRequestedTickCount)
        {
            if (theFunction == null)
                return UpdateTicks(theCalcDescription, theDataScale);

            _tickCache = theFunction(theCalcDescription, theDataScale, theRequestedTickCount);
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static AxisTickCalculator GetTickLocationsCaller(in DataScale theDataScale)
        {
            switch (theDataScale)
            {
                case DataScale.Linear: return TickCalculator.GetLinearTicks;
                case DataScale.Sqrt: return TickCalculator.GetSqrtTicks;
                case DataScale.Log: return TickCalculator.GetLogTicks;
                default: throw new NotSupportedException();
            }
        }

        private DataScale _storedDataScale;
        private AxisCalculationDescription _storedCalc2D;
        private TickResult _tickCache;
    }
}

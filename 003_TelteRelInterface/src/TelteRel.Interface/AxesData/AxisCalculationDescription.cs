namespace TelteRel.Interface.AxesData
{
    public struct AxisCalculationDescription
    {
        public readonly TickCalculationOptions TickCalculationOptions;

        public readonly double InitialStart;

        public readonly double InitialStop;

        public readonly float UnitsCount;

        public AxisCalculationDescription(TickCalculationOptions tickCalculationOptions, double initialStart, double initialStop, float unitsCount)
        {
            TickCalculationOptions = tickCalculationOptions;
            InitialStart = initialStart;
            InitialStop = initialStop;
            UnitsCount = unitsCount;
        }
    }
}

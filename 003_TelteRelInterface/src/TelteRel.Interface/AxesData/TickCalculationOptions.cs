namespace TelteRel.Interface.AxesData
{
    public struct TickCalculationOptions
    {
        public int CountMinorTicksOnSegment2 { get; set; }

        public int CountMinorTicksOnSegment5 { get; set; }

        public int CountMinorTicksOnSegment10 { get; set; }
    }
}

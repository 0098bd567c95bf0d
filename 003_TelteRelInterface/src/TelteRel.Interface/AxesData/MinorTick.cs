namespace TelteRel.Interface.AxesData
{
    public struct MinorTick
    {
        public readonly double Value;

        public readonly double RelativePosition;

        public MinorTick(double value, double relativePosition)
        {
            Value = value;
            RelativePosition = relativePosition;
        }
    }
}

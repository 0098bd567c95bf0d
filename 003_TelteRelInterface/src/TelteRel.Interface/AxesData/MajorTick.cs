namespace TelteRel.Interface.AxesData
{
    public struct MajorTick
    {
        public readonly double RelativePosition;

        public readonly double Value;

        public readonly bool IsEvenTickNumber;

        public MajorTick(double relativePosition, double value, bool isEvenTickNumber)
        {
            RelativePosition = relativePosition;
            Value = value;
            IsEvenTickNumber = isEvenTickNumber;
        }
    }
}

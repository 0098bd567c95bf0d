using System.Collections.ObjectModel;

namespace TelteRel.Interface.AxesData
{
    public struct TickResult
    {
        public readonly double Start;

        public readonly double Stop;

        public readonly ReadOnlyCollection<MajorTick> MajorTicks;

        public readonly ReadOnlyCollection<MinorTick> MinorTicks;

        public TickResult(double start, double stop, ReadOnlyCollection<MajorTick> majorTicks, ReadOnlyCollection<MinorTick> minorTicks)
        {
            Start = start;
            Stop = stop;
            MajorTicks = majorTicks;
            MinorTicks = minorTicks;
        }
    }
}

using System.Collections.Generic;
using TelteRel.Core.Presenters;
using TelteRel.ValueData.PresentationData;

namespace BaseRedrawRegistration
{
    internal class BaseRedrawRegistrar : BaseRegistrationHelper
    {
        public static readonly HashSet<string> BaseRedrawPropertyNames = MergeWithBase(
            PropNamesForRedraw,
            nameof(ValueSeries.Thickness),
            nameof(ValueSeries.PatternStyle),
            nameof(ValueSeries.MarkerStyle),
            nameof(ValueSeries.MarkerSize));
    }
}

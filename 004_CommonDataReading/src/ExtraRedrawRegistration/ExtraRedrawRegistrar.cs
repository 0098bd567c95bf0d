using System.Collections.Generic;
using TelteRel.Core.Presenters;
using TelteRel.ValueData.PresentationData;

namespace ExtraRedrawRegistration
{
    internal class ExtraRedrawRegistrar : BaseRegistrationHelper
    {
        public static readonly HashSet<string> ExtraRedrawPropertyNames = MergeWithBase(
            PropNamesForRedraw,
            nameof(ValueSurface.PresentationType),
            nameof(ValueSurface.Opacity),
            nameof(ValueSurface.Material),
            nameof(ValueSurface.HighlightColor));
    }
}

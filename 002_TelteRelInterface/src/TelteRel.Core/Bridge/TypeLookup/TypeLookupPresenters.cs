namespace Presets.SeriesStyling
{
    using System;
    using System.Collections.Generic;
    internal class SeriesPresenterRegistration : TelteRel.Core.Presenters.BaseRegistrationHelper
    {
        public static readonly Dictionary<string, Action<TelteRel.Core.Presenters.Series.SeriesSurrogate>> ResetHandlers = new Dictionary<string, Action<TelteRel.Core.Presenters.Series.SeriesSurrogate>>
        {
            { Localization.StringTable.CLQ5ksQDPi(122), surrogate => surrogate.ResetColor() },
            { Localization.StringTable.CLQ5ksQDPi(236), surrogate => surrogate.ResetMarkerColor() },
        };

        public static readonly HashSet<string> RedrawProperties = MergeWithBase(PropNamesForRedraw, new string[]
        {
            Localization.StringTable.CLQ5ksQDPi(122),
            Localization.StringTable.CLQ5ksQDPi(236),
            Localization.StringTable.CLQ5ksQDPi(184),
            Localization.StringTable.CLQ5ksQDPi(158),
            Localization.StringTable.CLQ5ksQDPi(208),
            Localization.StringTable.CLQ5ksQDPi(136),
            Localization.StringTable.CLQ5ksQDPi(5100),
        });
    }
}

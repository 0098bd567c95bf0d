namespace Presets.SeriesStyling
{
    using System;
    using System.Collections.Generic;
    internal class SeriesPresenterRegistration : TelteRel.Core.Presenters.BaseRegistrationHelper
    {
        public static readonly Dictionary<string, Action<TelteRel.Core.Presenters.Series.SeriesSurrogate>> ResetHandlers = new Dictionary<string, Action<TelteRel.Core.Presenters.Series.SeriesSurrogate>>
        {
            { Localization.StringTable.GetString(122), surrogate => surrogate.ResetColor() },
            { Localization.StringTable.GetString(236), surrogate => surrogate.ResetMarkerColor() },
        };

        public static readonly HashSet<string> RedrawProperties = MergeWithBase(PropNamesForRedraw, new string[]
        {
            Localization.StringTable.GetString(122),
            Localization.StringTable.GetString(236),
            Localization.StringTable.GetString(184),
            Localization.StringTable.GetString(158),
            Localization.StringTable.GetString(208),
            Localization.StringTable.GetString(136),
            Localization.StringTable.GetString(5100),
        });
    }
}

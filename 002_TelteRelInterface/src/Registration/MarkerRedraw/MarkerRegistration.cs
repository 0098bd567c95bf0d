namespace Registration.MarkerRedraw
{
    using System.Collections.Generic;
    using TelteRel.Core.Presenters;

    internal class MarkerRegistration : BaseRegistrationHelper
    {
        public static readonly HashSet<string> MarkerRedrawProperties = MergeWithBase(PropNamesForRedraw,
            new[]
            {
                Localization.StringTable.GetString(5162),
                Localization.StringTable.GetString(5184),
            });
    }
}

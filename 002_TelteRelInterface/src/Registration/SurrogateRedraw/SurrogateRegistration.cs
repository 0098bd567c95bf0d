namespace Registration.SurrogateRedraw
{
    using System;
    using System.Collections.Generic;
    using TelteRel.Core.BaseTypes;
    using TelteRel.Core.BaseTypes.BaseDataTypes;
    using TelteRel.Core.DirectX.Utils;
    using TelteRel.Core.Presenters;
    using TelteRel.Interface.CameraView;
    using TelteRel.Interface.PresentationData;
    using SharpDX.Direct3D11;
    using Data.PointSurrogates;

    internal class SurrogateRegistration : BaseRegistrationHelper
    {
        public static readonly Dictionary<string, Action<PointsSurrogate>> ResetHandlers = new Dictionary<string, Action<PointsSurrogate>>
        {
            { Localization.StringTable.GetString(122), surrogate => surrogate.InvalidateColorBuffer() },
        };

        public static readonly HashSet<string> RedrawProperties = MergeWithBase(PropNamesForRedraw, new string[]
        {
            Localization.StringTable.GetString(122),
            Localization.StringTable.GetString(5100),
        });
    }
}

using System.Collections.Generic;
using TelteRel.Core.Presenters;

namespace RasterRedrawRegistration
{
    internal class RasterRedrawRegistrar : BaseRegistrationHelper
    {
        public static readonly HashSet<string> RasterRedrawPropertyNames = MergeWithBase(PropNamesForRedraw);
    }
}

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Core.Presenters;
using Localization;

namespace RegistrationHelpers
{
    /// <summary>
    /// Базовый набор имён свойств, изменение которых требует перерисовки.
    /// </summary>
    internal class RedrawRegistrationHelper : BaseRegistrationHelper
    {
        public static readonly HashSet<string> RedrawPropNames;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RedrawRegistrationHelper()
        {
            RedrawPropNames = BaseRegistrationHelper.MergeWithBase(BaseRegistrationHelper.PropNamesForRedraw,
                new[] { StringTable.GetString(5594) });
        }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Core.Presenters;
using Localization;
using MultiColorSurrogates2;
using RegistrationHelpers;

namespace RegistrationTables
{
    /// <summary>
    /// Таблица обработчиков изменений свойств и имён свойств для перерисовки коллекции с цветами.
    /// </summary>
    internal class RegistrationTable : RedrawRegistrationHelper
    {
        public static readonly Dictionary<string, Action<MultiColorSurrogate>> HandlerByKey;

        public static readonly HashSet<string> MergedRedrawNames;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RegistrationTable()
        {
            HandlerByKey = new Dictionary<string, Action<MultiColorSurrogate>>
            {
                { StringTable.GetString(5578), surrogate => surrogate.ReleaseColorBuffer() },
                { StringTable.GetString(5594), surrogate => surrogate.InvalidateBuffers() }
            };
            MergedRedrawNames = BaseRegistrationHelper.MergeWithBase(RedrawPropNames,
                new[] { StringTable.GetString(5578) });
        }
    }
}

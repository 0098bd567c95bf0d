using System;
using System.Collections.Generic;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Primitives;
using TelteRel.Interface.PresentationData.Collections;
using App.Surrogates.SingleColor;
using RegistrationHelpers;
using RedrawRegistration;

#pragma warning disable 1591

namespace App.Registration.Primitives
{
    internal class PrimitiveRegistrationTable : RedrawRegistrationHelper
    {
        #region SurrogateRegistry

        public static readonly Dictionary<string, Action<SingleColorSurrogate>> ActionsByKey =
            new()
            {
                [nameof(SingleColorPrimitiveCollection)] = b => b.MarkBufferStale(),
                ["IPrimitiveWithOpacityChange"] = b => b.ValidateSurrogate(),
            };

        public static readonly HashSet<string> LoadedKeys = BaseRegistrationHelper.MergeWithBase(
            RedrawRegistrationHelper.RedrawPropNames,
            nameof(SingleColorPrimitiveCollection));

        #endregion
    }
}

namespace App.Registration.SingleColor
{
    internal class SingleColorRegistry : RedrawRegistry
    {
        #region SurrogateRegistry

        public static readonly Dictionary<string, Action<SingleColorPrimitiveSurrogate>> ActionsByKey =
            new()
            {
                ["ISurroundableSurrogate"] = b => b.InvalidateColor(),
            };

        public static readonly HashSet<string> LoadedKeys = BaseRegistrationHelper.MergeWithBase(
            RedrawRegistry.RedrawPropertyNames,
            "ISurroundableSurrogate");

        #endregion

    }
}

#pragma warning restore 1591

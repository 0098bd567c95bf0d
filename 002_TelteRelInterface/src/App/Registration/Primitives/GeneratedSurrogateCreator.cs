/*
 * Declares two registries keyed by property names taken with nameof. Each registry maps changed
 * properties to actions on a surrogate. Each also merges Color into its base redraw names to form
 * the key set that redraw trackers watch. SingleColorSurrogate uses both tables: the first through
 * CreateTracker and the second through BindTracker.
 */
using System;
using System.Collections.Generic;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Primitives;
using TelteRel.Interface.PresentationData.Collections;
using TelteRel.Interface.PresentationData.Primitives;
using App.Surrogates.SingleColor;
using RegistrationHelpers;
using RedrawRegistration;

#pragma warning disable 1591

namespace App.Registration.Primitives
{
    internal class PrimitiveRegistrationTable : RedrawRegistrationHelper
    {
        #region SurrogateRegistry

        /// <summary>
        /// A Color change only flags the collection's color buffer for re-upload, while a
        /// Transforms change invalidates the surrogate's buffers.
        /// </summary>
        public static readonly Dictionary<string, Action<SingleColorSurrogate>> ActionsByKey =
            new()
            {
                [nameof(SingleColorPrimitiveCollection.Color)] = b => b.MarkBufferStale(),
                [nameof(SingleColorPrimitiveCollection.Transforms)] = b => b.InvalidateBuffers(),
            };

        /// <summary>
        /// The base redraw property names plus Color, merged into one set.
        /// </summary>
        public static readonly HashSet<string> LoadedKeys = BaseRegistrationHelper.MergeWithBase(
            RedrawRegistrationHelper.RedrawPropNames,
            nameof(SingleColorPrimitiveCollection.Color));

        #endregion
    }
}

namespace App.Registration.SingleColor
{
    internal class SingleColorRegistry : RedrawRegistry
    {
        #region SurrogateRegistry

        /// <summary>
        /// Used for SingleColorPrimitive, where a Color change invalidates the primitive
        /// surrogate's color.
        /// </summary>
        public static readonly Dictionary<string, Action<SingleColorPrimitiveSurrogate>> ActionsByKey =
            new()
            {
                [nameof(SingleColorPrimitive.Color)] = b => b.InvalidateColor(),
            };

        /// <summary>
        /// SingleColorRedrawTracker and SingleColorSurrogate.BindTracker both watch this set.
        /// </summary>
        public static readonly HashSet<string> LoadedKeys = BaseRegistrationHelper.MergeWithBase(
            RedrawRegistry.RedrawPropertyNames,
            nameof(SingleColorPrimitive.Color));

        #endregion

    }
}

#pragma warning restore 1591

/*
 * Creates and feeds the iso-surface renderer. A license check runs once, before the type is first
 * used. The constructor hands the render data, together with the base class's geometry tracker,
 * image reader tracker and texture container, to a new IsoRayCastingRenderer, and opacity is
 * reported from the render data's color. The iso-specific property names are merged with the
 * ray-casting ones and passed down as the redraw set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters;
using TelteRel.Core.LicenseStorage;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Presenters;
using IsoRayCastingRenderers;

namespace IsoRayCastingTrackers;

internal class IsoRayCastingTracker :
    VolumeRayCastingTrackerBase<VolumeIsoRayCasting>
{
    /// <summary>
    /// Built once for the type; a property named here is part of the set the base class gives to
    /// its redraw tracker.
    /// </summary>
    private static readonly HashSet<string> PropNamesForRedraw = BaseRegistrationHelper.MergeWithBase(
        RayCastingRegistrationHelper.RayCastingRedrawPropNames,
        nameof(VolumeIsoRayCasting.IsoValue), nameof(VolumeIsoRayCasting.Color),
        nameof(VolumeIsoRayCasting.IntersectionType), nameof(VolumeIsoRayCasting.Material),
        nameof(VolumeIsoRayCasting.HighlightThreshold), nameof(VolumeIsoRayCasting.HitTestThreshold));

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static IsoRayCastingTracker()
    {
        // A failed check throws from the static constructor; the runtime wraps that in a
        // TypeInitializationException and the type stays unusable afterwards.
        if (!LicenseStorage.Check(Types.TelteRels))
        {
            throw
                new LicenseException(
                    typeof(IsoRayCastingTracker),
                    StringTable.ResourceStrings.GetString(
                        1578
                    )
                );
        }
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IsoRayCastingTracker(VolumeIsoRayCasting renderData, PresenterCreationArg presenterCreationArg, ParentInfo parentInfo)
        : base(renderData, presenterCreationArg, parentInfo, PropNamesForRedraw)
    {
        // This runs after the base constructors, so the trackers and texture container passed here
        // are already set up.
        DataRenderer = new IsoRayCastingRenderer(renderData, DataIndex, presenterCreationArg,
            GeometrySurrogateTracker, ImageSurrogateReaderTracker, TextureContainer);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override bool IsOpaque()
    {
        return RenderData.Color.IsOpaque;
    }
}

/*
 * Presents shaded ray-cast volumes. After the same license check as the iso tracker, it creates
 * and activates its own color map tracker. It passes that tracker, along with the base class's
 * trackers and texture container, to a new ShadedRayCastingRenderer, and disposes it after the
 * base on teardown. Material and the two thresholds are added to the ray-casting property names in
 * the redraw set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters;
using TelteRel.Core.LicenseStorage;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Presenters;
using ShadedRayCastingRenderers;

namespace ShadedRayCastingPresenters;

internal class ShadedRayCastingPresenter :
    RayCastingPresenters.RayCastingPresenterTrackerBase<TelteRel.Volumes.PresentationData.VolumeShadedRayCasting>
{
    private static readonly HashSet<string> PropNamesForRedraw = BaseRegistrationHelper.MergeWithBase(
        RayCastingRegistrationHelper.RayCastingRedrawPropNames,
        nameof(VolumeShadedRayCasting.Material),
        nameof(VolumeShadedRayCasting.HighlightThreshold), nameof(VolumeShadedRayCasting.HitTestThreshold));

    /// <summary>
    /// Owned by this presenter: it is created in the constructor, shared with the renderer and
    /// disposed here.
    /// </summary>
    private readonly TelteRel.Core.Presenters.Misc.ColorMapContainerSurrogateTracker
        colorMapTracker;

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static ShadedRayCastingPresenter()
    {
        if (!LicenseStorage.Check(Types.TelteRels))
        {
            throw
                new LicenseException(
                    typeof(ShadedRayCastingPresenter),
                    StringTable.ResourceStrings.GetString(
						1578
					)
				);
        }
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ShadedRayCastingPresenter(VolumeShadedRayCasting renderData, PresenterCreationArg presenterCreationArg, ParentInfo parentInfo)
        : base(renderData, presenterCreationArg, parentInfo, PropNamesForRedraw)
    {
        colorMapTracker = new TelteRel.Core.Presenters.Misc.ColorMapContainerSurrogateTracker(renderData, presenterCreationArg);
        // Activated before it is handed to the renderer, which only stores it and calls
        // SetupRenderSettings on it in its pre-render step.
        colorMapTracker.Activate();
        DataRenderer = new ShadedRayCastingRenderer(renderData, DataIndex, presenterCreationArg, colorMapTracker,
            GeometrySurrogateTracker, ImageSurrogateReaderTracker, TextureContainer, transferFunctionTracker);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Dispose()
    {
        // The base is torn down first; the color map tracker, which the renderer also refers to,
        // is disposed last.
        base.Dispose();
        colorMapTracker.Dispose();
    }
}

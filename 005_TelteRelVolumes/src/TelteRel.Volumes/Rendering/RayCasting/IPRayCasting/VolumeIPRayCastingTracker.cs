using System.ComponentModel;
using TelteRel.Core.LicenseStorage;
using TelteRel.Volumes.Rendering.Presenters;

namespace ShadedRayCastingPresenters;

internal class ShadedRayCastingPresenter :
    RayCastingPresenters.RayCastingPresenterTrackerBase<TelteRel.Volumes.PresentationData.VolumeShadedRayCasting>
{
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
                    StringTable.ResourceStrings.dQAWbt56et(
						1578
					)
				);
        }
    }

}

using System.ComponentModel;
using TelteRel.Core.LicenseStorage;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Presenters;

namespace IsoRayCastingTrackers;

internal class IsoRayCastingTracker :
    VolumeRayCastingTrackerBase<VolumeIsoRayCasting>
{
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static IsoRayCastingTracker()
    {
        if (!LicenseStorage.Check(Types.TelteRels))
        {
            throw
                new LicenseException(
                    typeof(IsoRayCastingTracker),
                    StringTable.ResourceStrings.dQAWbt56et(
                        1578
                    )
                );
        }
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override bool IsOpaque()
    {
        return RenderData.Color.IsOpaque;
    }
}

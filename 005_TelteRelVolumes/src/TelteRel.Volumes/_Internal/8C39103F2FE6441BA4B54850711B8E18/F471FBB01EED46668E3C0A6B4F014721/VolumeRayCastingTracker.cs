using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Volumes.PresentationData;
using RayCastingPresenters;

namespace RayCastingPresenters2
{
    internal class VolumeRayCastingTracker : RayCastingPresenterTrackerBase<VolumeRayCasting>
    {
        private readonly ColorMapContainerSurrogateTracker _colorMapContainerSurrogateTracker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static VolumeRayCastingTracker()
        {
            if (!LicenseStorage.Check(Types.Volumes))
            {
                const string exceptionMessage =
                    "Embedding is disabled. No valid license was found. If you are the developer, please add Watermark property to your ChartControl or build the source code from \"GallarenSDKLite-Libraries\" repository (Gallaren-Library --> OH8YFxbbEUs4J5onTa --> BnlfAoVIL3 --> LicenseStorage.cs with the provided build action).";
                throw new LicenseException(typeof(VolumeRayCastingTracker), null, exceptionMessage);
            }
        }

        /// <summary>
        /// Disposes all created resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            base.Dispose();
            _colorMapContainerSurrogateTracker.Dispose();
        }
    }
}

/*
 * Presents a VolumeRayCasting data item. The type refuses to load without a Volumes license. Each
 * instance creates and activates a color-map tracker and passes it to a VolumeRayCastingRenderer,
 * stored as DataRenderer, together with the base's geometry, image reader, texture and
 * transfer-function trackers. The instance disposes that color-map tracker after the base in
 * Dispose.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelteRel.Core.DataManagement;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Volumes.PresentationData;
using RayCastingPresenters;
using VolumeRayCastingRenderers;

namespace RayCastingPresenters2
{
    internal class VolumeRayCastingTracker : RayCastingPresenterTrackerBase<VolumeRayCasting>
    {
        /// <summary>
        /// Property names whose change triggers a redraw: the shared ray casting set plus the
        /// highlight and hit test thresholds.
        /// </summary>
        private static readonly HashSet<string> PropNamesForRedraw = BaseRegistrationHelper.MergeWithBase(
            RayCastingRegistrationHelper.RayCastingRedrawPropNames,
            nameof(VolumeRayCasting.HighlightThreshold), nameof(VolumeRayCasting.HitTestThreshold));

        private readonly ColorMapContainerSurrogateTracker _colorMapContainerSurrogateTracker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static VolumeRayCastingTracker()
        {
            // Runs once, before the first use of the type. A failed check surfaces as a
            // TypeInitializationException wrapping this LicenseException, and the type stays
            // unusable for the rest of the process.
            if (!LicenseStorage.Check(Types.Volumes))
            {
                const string exceptionMessage =
                    "Embedding is disabled. No valid license was found. If you are the developer, please add Watermark property to your ChartControl or build the source code from \"GallarenSDKLite-Libraries\" repository (Gallaren-Library --> OH8YFxbbEUs4J5onTa --> BnlfAoVIL3 --> LicenseStorage.cs with the provided build action).";
                throw new LicenseException(typeof(VolumeRayCastingTracker), null, exceptionMessage);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VolumeRayCastingTracker(VolumeRayCasting renderData, PresenterCreationArg presenterCreationArg, ParentInfo parentInfo)
            : base(renderData, presenterCreationArg, parentInfo, PropNamesForRedraw)
        {
            _colorMapContainerSurrogateTracker = new ColorMapContainerSurrogateTracker(renderData, presenterCreationArg);
            // Activated before the renderer is built, so the renderer receives a tracker that is
            // already running.
            _colorMapContainerSurrogateTracker.Activate();
            DataRenderer = new VolumeRayCastingRenderer(renderData, DataIndex, presenterCreationArg, _colorMapContainerSurrogateTracker,
                GeometrySurrogateTracker, ImageSurrogateReaderTracker, TextureContainer, transferFunctionTracker);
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

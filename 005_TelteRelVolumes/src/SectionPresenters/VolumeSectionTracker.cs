/*
 * Presents a VolumeSection data item. A license check runs when the type loads. Each instance
 * creates and activates a color-map tracker, passes it to a VolumeSectionRenderer and disposes it
 * after the base. IsOpaque reports to the base whether the section's opacity is full.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelteRel.Core.DataManagement;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Interface;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Presenters;
using SectionRenderers;

namespace SectionPresenters
{
    internal class VolumeSectionTracker : VolumeRenderDataTrackerBase<VolumeSection>
    {
        /// <summary>
        /// Redraw triggers are the common render data set plus Opacity, since opacity both scales
        /// values in the renderer and decides IsOpaque.
        /// </summary>
        private static readonly HashSet<string> PropNamesForRedraw = BaseRegistrationHelper.MergeWithBase(
            RenderDataRegistrationHelper.RenderDataRedrawPropNames, nameof(VolumeSection.Opacity));

        private readonly ColorMapContainerSurrogateTracker _colorMapContainerSurrogateTracker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static VolumeSectionTracker()
        {
            // A failed check throws from the static constructor, so the first attempt to use the
            // type fails before any instance exists.
            if (!LicenseStorage.Check(Types.Volumes))
            {
                const string exceptionMessage =
                    "Embedding is disabled. No valid license was found. If you are the developer, please add Watermark property to your ChartControl or build the source code from \"GallarenSDKLite-Libraries\" repository (Gallaren-Library --> OH8YFxbbEUs4J5onTa --> BnlfAoVIL3 --> LicenseStorage.cs with the provided build action).";
                throw new LicenseException(typeof(VolumeSectionTracker), null, exceptionMessage);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VolumeSectionTracker(VolumeSection renderData, PresenterCreationArg presenterCreationArg, ParentInfo parentInfo)
            : base(renderData, presenterCreationArg, parentInfo, PropNamesForRedraw)
        {
            _colorMapContainerSurrogateTracker = new ColorMapContainerSurrogateTracker(renderData, presenterCreationArg);
            _colorMapContainerSurrogateTracker.Activate();
            DataRenderer = new VolumeSectionRenderer(renderData, DataIndex, presenterCreationArg,
                _colorMapContainerSurrogateTracker, GeometrySurrogateTracker, ImageSurrogateReaderTracker);
        }
        
        /// <summary>
        /// Disposes all created resources.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            base.Dispose();
            // Disposed here because this constructor created it.
            _colorMapContainerSurrogateTracker.Dispose();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool IsOpaque()
        {
            // Exact float comparison: only an opacity of exactly 1.0f counts as opaque, so 0.999f
            // is treated as translucent.
            return this.RenderData.Opacity == 1.0f;
        }
    }
}

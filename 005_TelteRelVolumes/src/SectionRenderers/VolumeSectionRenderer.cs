/*
 * Draws a VolumeSection with the section shaders in one indexed draw, through hooks of the volume
 * renderer base. ConfigurePreRender publishes value denormalization and color-map bounds derived
 * from the reader. ConfigureVolumeParams applies the section opacity as the value scale.
 * RenderVolumeContentInner binds the highlight mask and section shaders and draws. The color-map
 * tracker is created and disposed by the presenter that builds this renderer.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Volumes.Data;
using TelteRel.Volumes.DataReaders;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Misc;
using TelteRel.Volumes.Rendering.Presenters;
using TelteRel.Volumes.Rendering.Surrogates;
using TelteRel.Volumes.Shaders;
using SharpDX.Direct3D11;

namespace SectionRenderers
{
    internal class VolumeSectionRenderer : VolumeRenderDataRendererBase<VolumeSection>
    {
        private readonly ColorMapContainerSurrogateTracker _colorMapContainerSurrogateTracker;
        private readonly ColorMapShaderAdapter _colorMapShaderAdapter;
        /// <summary>
        /// Kept as a field because the shader adapter takes it by ref.
        /// </summary>
        private ColorMaskParams _colorMask;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VolumeSectionRenderer(VolumeSection renderData, int dataIndex, PresenterCreationArg presenterCreationArg,
            ColorMapContainerSurrogateTracker colorMapContainerSurrogateTracker,
            VolumeGeometrySurrogateTracker geometrySurrogateTracker,
            ValueBaseSurrogateReaderTracker<VolumeSection, IntensityImage3DReaderSurrogate, IDataWriter3D, IValueDataReader<IDataWriter3D>> tracker)
            : base(renderData, dataIndex, presenterCreationArg, geometrySurrogateTracker, tracker)
        {
            _colorMapContainerSurrogateTracker = colorMapContainerSurrogateTracker;
            _colorMapShaderAdapter = ShaderAdaptersManager.ColorMapShaderAdapter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RenderVolumeContentInner(int indexCount, DrawCallInfo drawCallInfo)
        {
            // The mask carries only the highlight color; no threshold is given here, unlike the
            // ray casting renderers.
            _colorMask = new ColorMaskParams(RenderData.HighlightColor);
            CommonShaderAdapter.SetupColorMaskParams(ref _colorMask);

            VolumeShaderAdapter.SetSectionShadersAndLayout();

            Context.DrawIndexed(indexCount, 0, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ConfigurePreRender()
        {
            var intensity3DFormat = RenderData.Reader.Description.Format;
            var denominationRange = RenderData.Reader.DenormalizationRange;
            // Maps the stored intensity format and the reader's denormalization range to the
            // denormalization parameters passed to the shaders.
            var shaderDenorm = Intensity3DFormatMapper.GetValueDenormalization(intensity3DFormat, in denominationRange);
            CommonShaderAdapter.SetupValueDenormalizationInfo(ref shaderDenorm);
            // Bounds may be null; the color-map tracker receives them by ref to set up its value
            // range.
            OneAxisBounds? bounds = Intensity3DFormatMapper.GetOneAxisBounds(intensity3DFormat, in denominationRange);
            _colorMapContainerSurrogateTracker.SetupRenderSettings(ref bounds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ConfigureVolumeParams(ref VolumeParams volumeParams)
        {
            // Opacity is applied as the volume value scale.
            VolumeParams.SetupValueScale(ref volumeParams, RenderData.Opacity);
        }
    }
}

/*
 * Ray casting renderer for VolumeRayCasting data that maps intensities through a color map.
 * ConfigurePreRender publishes value denormalization and color-map bounds derived from the
 * reader's format and denormalization range. ConfigureRayCasting binds the ray casting shaders and
 * input layout. The color-map tracker comes from the presenter that builds this renderer, which
 * also disposes it.
 */
using System.Runtime.CompilerServices;
using TelteRel.Core;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Volumes.DataReaders;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Misc;
using TelteRel.Volumes.Rendering.Surrogates;
using PresentationSettings;
using RayCastingRenderers;

namespace VolumeRayCastingRenderers
{
    internal class VolumeRayCastingRenderer : RayCastingRendererBase<VolumeRayCasting>
    {
        private readonly ColorMapContainerSurrogateTracker _colorMapContainerSurrogateTracker;
        private readonly ColorMapShaderAdapter _colorMapShaderAdapter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VolumeRayCastingRenderer(VolumeRayCasting renderData, int dataIndex, PresenterCreationArg presenterCreationArg,
            ColorMapContainerSurrogateTracker colorMapContainerSurrogateTracker, VolumeGeometrySurrogateTracker geometrySurrogateTracker,
            ValueBaseSurrogateReaderTracker<VolumeRayCasting, IntensityImage3DReaderSurrogate, IDataWriter3D, IValueDataReader<IDataWriter3D>> tracker, VolumeRayCastingTextureContainer textureContainer,
            PresentationOptions clippingArguments)
            : base(renderData, dataIndex, presenterCreationArg, geometrySurrogateTracker, tracker, textureContainer, clippingArguments)
        {
            _colorMapContainerSurrogateTracker = colorMapContainerSurrogateTracker;
            _colorMapShaderAdapter = ShaderAdaptersManager.ColorMapShaderAdapter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ConfigurePreRender()
        {
            var intensity3DFormat = RenderData.Reader.Description.Format;
            var denominationRange = RenderData.Reader.DenormalizationRange;
            // Turns the reader's stored format and range into the shader's denormalization
            // parameters, the same steps the section renderer takes.
            var shaderDenorm = Intensity3DFormatMapper.GetValueDenormalization(intensity3DFormat, in denominationRange);
            CommonShaderAdapter.SetupValueDenormalizationInfo(ref shaderDenorm);
            // May be null; passed by ref to the color-map tracker to set its value bounds.
            OneAxisBounds? bounds = Intensity3DFormatMapper.GetOneAxisBounds(intensity3DFormat, in denominationRange);
            _colorMapContainerSurrogateTracker.SetupRenderSettings(ref bounds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ConfigureRayCasting()
        {
            // Only the shader binding is chosen here; no geometry is drawn in this method.
            VolumeShaderAdapter.SetRayCastingShadersAndLayout();
        }
    }
}

using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface.DataReaders;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Misc;
using TelteRel.Volumes.Rendering.Presenters;
using TelteRel.Volumes.Rendering.Surrogates;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Volumes.Shaders;
using TelteRel.Volumes.DataReaders;
using PresentationSettings;

    namespace RayCastingRenderers
    {
        internal abstract class RayCastingRendererBase<TRenderData> : 
          VolumeRayCastingRendererBase<TRenderData>
          where TRenderData : VolumeRayCasting
        {
          private readonly PresentationOptions m_transferFunctionTracker;

          protected RayCastingRendererBase(
              TRenderData renderData,
              int index,
              PresenterCreationArg creationArg,
              VolumeGeometrySurrogateTracker geometryTracker,
              ValueBaseSurrogateReaderTracker<TRenderData, IntensityImage3DReaderSurrogate, IDataWriter3D, IValueDataReader<IDataWriter3D>> intensityTracker,
              VolumeRayCastingTextureContainer textureContainer,
              PresentationOptions transferFunctionTracker)
            : base(renderData, index, creationArg, geometryTracker, intensityTracker, textureContainer)
          {
            this.m_transferFunctionTracker = transferFunctionTracker;
          }

          protected override void ConfigureVolumeParams(ref VolumeParams volumeParams)
          {
            base.ConfigureVolumeParams(ref volumeParams);
            VolumeParams.SetupValueScale(ref volumeParams, ((VolumeRayCasting) this.RenderData).ValueScale);
          }

          protected override void ConfigureVolumeInner(DrawCallInfo drawCallInfo)
          {
            SharpDX.Direct3D11.ShaderResourceView transferFunctionSrv = this.m_transferFunctionTracker.Surrogate.GetLookupTextureSrv();
            VolumeShaderAdapter.SetVolumeTransferFunction1DTextureSrv(transferFunctionSrv);
            this.ConfigureRayCasting();
          }

          protected override void ConfigureVolumePickingInner(DrawCallInfo drawCallInfo)
          {
            VolumeShaderAdapter.SetRayCastingPickingShadersAndLayout();
          }

          protected abstract void ConfigureRayCasting();

          protected override float HighlightThreshold
          {
            get
            {
              return ((VolumeRayCastingPickableBase) this.RenderData).HighlightThreshold;
            }
          }

          protected override float HitTestThreshold
          {
            get
            {
              return ((VolumeRayCastingPickableBase) this.RenderData).HitTestThreshold;
            }
          }
        }
    }

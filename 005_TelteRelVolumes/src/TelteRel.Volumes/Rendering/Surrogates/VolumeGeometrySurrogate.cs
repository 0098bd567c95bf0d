using System;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Interface.Utilities;
using TelteRel.Volumes.Geometry;
using TelteRel.Volumes.Rendering.Misc;
using SharpDX.Direct3D11;

namespace TelteRel.Volumes.Rendering.Surrogates
{
    public class VolumeGeometrySurrogate : 
      BaseWithBoundsDataSurrogate<VolumeGeometry>, 
      IPositionBufferOwner
    {
        private VolumeMeshDataContainer m_meshDataContainer;
        private bool m_isMeshUpToDate;

        public bool IsValidForRendering
        {
            get
            {
                return this.m_meshDataContainer.IsValidForRendering;
            }
        }

      public VolumeGeometrySurrogate(
          VolumeGeometry data,
          TelteRel.Core.CommonInfrastructure.SurrogateCreationArg surrogateCreationArg)
        : base(data, surrogateCreationArg)
      {
        this.Data.MeshChanged += new EventHandler(this.Data_MeshChanged);
        this.m_meshDataContainer = new VolumeMeshDataContainer(this.Device);
        this.InitialBoundsCache = new InitialBoundsCache((IBoundsComputer) new SimpleBoundsComputer((IPositionBufferOwner) this, surrogateCreationArg.ChartCore.ShaderAdaptersManager.ComputeShaderAdapter));
      }

      public VolumeMeshDataContainer GetMeshDataContainer()
      {
        if (this.m_isMeshUpToDate)
          return this.m_meshDataContainer;
        this.m_meshDataContainer.Update(this.Data.GetMesh());
        this.m_isMeshUpToDate = true;
        return this.m_meshDataContainer;
      }

      private void Data_MeshChanged(object sender, EventArgs e)
      {
        this.m_isMeshUpToDate = false;
        this.InitialBoundsCache.RaiseBoundsChanged();
      }

      protected override IDisposable CreateTracker(
          VolumeGeometry renderData)
      {
        return (IDisposable) EmptyTracker.Instance;
      }

      protected override void OnDisposing()
      {
        base.OnDisposing();
        this.Data.MeshChanged -= new EventHandler(this.Data_MeshChanged);
        CommonExtensions.DisposeAndNull<VolumeMeshDataContainer>(ref this.m_meshDataContainer);
      }

      public bool GetPositionVbb(out VertexBufferBinding positionsVbb)
      {
        VolumeMeshDataContainer container = this.GetMeshDataContainer();
        if (container.IsValidForRendering)
        {
          positionsVbb = container.GetPositionsVbb();
          return true;
        }
        positionsVbb = new VertexBufferBinding();
        return false;
      }
    }
}

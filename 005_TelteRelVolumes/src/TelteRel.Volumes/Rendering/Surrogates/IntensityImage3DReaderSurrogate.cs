using System;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Interface.DataReaders;
using TelteRel.Volumes.DataReaders;
using SharpDX;
using SharpDX.DXGI;

namespace TelteRel.Volumes.Rendering.Surrogates
{
    public class IntensityImage3DReaderSurrogate : 
      BaseDataSurrogate<IntensityImage3DReader>, 
      IResourceWriter3D
    {
      private SharpDX.Direct3D11.Texture3D m_resource;
      private SharpDX.Direct3D11.ShaderResourceView m_textureSrv;

      public IntensityImage3DReaderSurrogate(
          IntensityImage3DReader data,
          TelteRel.Core.CommonInfrastructure.SurrogateCreationArg surrogateCreationArg)
        : base(data, surrogateCreationArg)
      {
        this.Data.InitializeResource(this);
        this.EnsureResource();
        this.Data.DataChanged += new DataChangedDelegate<IDataWriter3D>(this.Data_DataChanged);
      }

      public SharpDX.Direct3D11.ShaderResourceView GetTextureSrv()
      {
        return this.m_textureSrv;
      }

      private void Data_DataChanged(object sender, IDataWriter3D e)
      {
        e.Write((IResourceWriter3D) this);
      }

      protected override IDisposable CreateTracker(
          IntensityImage3DReader renderData)
      {
        return (IDisposable) EmptyTracker.Instance;
      }

      protected override void OnDisposing()
      {
        base.OnDisposing();
        this.Data.DataChanged -= new DataChangedDelegate<IDataWriter3D>(this.Data_DataChanged);
        this.m_resource.Dispose();
        this.m_textureSrv.Dispose();
      }

      public void UpdateResource(IntPtr data, int rowPitch, int depthSlice)
      {
        if (this.m_resource == null)
        {
          this.m_resource = new SharpDX.Direct3D11.Texture3D(
              Device,
              this.GetResourceDescription(this.Data.Description),
              new SharpDX.DataBox[1]
              {
                (new SharpDX.DataBox(data, rowPitch, depthSlice)
                 )
              });
          this.m_textureSrv = new SharpDX.Direct3D11.ShaderResourceView(Device, (SharpDX.Direct3D11.Resource) this.m_resource);
        }
        else
          this.Context.UpdateSubresource(new SharpDX.DataBox(data, rowPitch, depthSlice), (SharpDX.Direct3D11.Resource) this.m_resource);
      }

      public void UpdateResource(IntPtr data, DataSegment3D segment, int rowPitch, int depthSlice)
      {
        this.EnsureResource();
        this.Context.UpdateSubresource(new SharpDX.DataBox(data, rowPitch, depthSlice), (SharpDX.Direct3D11.Resource) this.m_resource, 0, new SharpDX.Direct3D11.ResourceRegion(segment.Left, segment.Top, segment.Front, segment.Right, segment.Bottom, segment.Back));
      }

      private void EnsureResource()
      {
        if (this.m_resource != null)
          return;
        this.m_resource = new SharpDX.Direct3D11.Texture3D(Device, this.GetResourceDescription(this.Data.Description));
        this.m_textureSrv = new SharpDX.Direct3D11.ShaderResourceView(Device, (SharpDX.Direct3D11.Resource) this.m_resource);
      }

      private SharpDX.Direct3D11.Texture3DDescription GetResourceDescription(
          IntensityImage3DDescription description)
      {
        return new SharpDX.Direct3D11.Texture3DDescription()
        {
          Width = description.Width,
          Height = description.Height,
          Depth = description.Depth,
          Format = Intensity3DFormatMapper.ToDxgiFormat(description.Format),
          MipLevels = 1,
          BindFlags = SharpDX.Direct3D11.BindFlags.ShaderResource,
          CpuAccessFlags = SharpDX.Direct3D11.CpuAccessFlags.None,
          OptionFlags = SharpDX.Direct3D11.ResourceOptionFlags.None,
          Usage = SharpDX.Direct3D11.ResourceUsage.Default
        };
      }
    }
}

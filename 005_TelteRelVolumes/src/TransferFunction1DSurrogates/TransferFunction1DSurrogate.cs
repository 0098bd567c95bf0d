using System;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Interface.Data;
using SharpDX.Direct3D11;
using SharpDX.DXGI;

namespace TransferFunction1DSurrogates
{
    internal class TransferFunction1DSurrogate : BaseDataSurrogate<TransferFunction1D>
    {
      private readonly Texture1D m_lookupTexture;
      private readonly ShaderResourceView m_lookupTextureSrv;
      private readonly float[] m_samples;
      private bool m_isLookupValid;

      public TransferFunction1DSurrogate(TransferFunction1D data, TelteRel.Core.CommonInfrastructure.SurrogateCreationArg surrogateCreationArg)
        : base(data, surrogateCreationArg)
      {
        this.m_samples = new float[1001];
        this.m_lookupTexture = new Texture1D(Device, new Texture1DDescription()
        {
          Width = 1000,
          ArraySize = 1,
          MipLevels = 1,
          BindFlags = BindFlags.ShaderResource,
          CpuAccessFlags = CpuAccessFlags.None,
          Format = Format.R32_Float,
          OptionFlags = ResourceOptionFlags.None,
          Usage = ResourceUsage.Default
        });
        this.m_lookupTextureSrv = new ShaderResourceView(Device, this.m_lookupTexture);
        this.Data.Changed += new EventHandler(this.Data_Changed);
      }

      public ShaderResourceView GetLookupTextureSrv()
      {
        if (this.m_isLookupValid)
          return this.m_lookupTextureSrv;
        for (int i = 0; i < this.m_samples.Length; ++i)
          this.m_samples[i] = this.Data.SampleLinear(i * 0.000999001f);
        this.Context.UpdateSubresource<float>(this.m_samples, this.m_lookupTexture);
        this.m_isLookupValid = true;
        return this.m_lookupTextureSrv;
      }

      private void Data_Changed(object sender, EventArgs e)
      {
        this.m_isLookupValid = false;
      }

      protected override IDisposable CreateTracker(
          TransferFunction1D renderData)
      {
        return (IDisposable) EmptyTracker.Instance;
      }

      protected override void OnDisposing()
      {
        this.Data.Changed -= new EventHandler(this.Data_Changed);
        this.m_lookupTexture.Dispose();
        this.m_lookupTextureSrv.Dispose();
      }
    }
}

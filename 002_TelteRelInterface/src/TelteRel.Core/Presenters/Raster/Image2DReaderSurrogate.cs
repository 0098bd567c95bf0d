using System;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Interface.DataReaders;
using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.DXGI;

namespace TelteRel.Core.Presenters.Raster
{
	public class Image2DReaderSurrogate : BaseDataSurrogate<Image2DReader>, IResourceWriter2D
	{
		private Texture2D texture;

		private ShaderResourceView textureSrv;

		public Image2DReaderSurrogate(Image2DReader data, SurrogateCreationArg surrogateCreationArg)
			: base(data, surrogateCreationArg)
		{
			Data.InitializeResource(this);
			EnsureResource();
			Data.DataChanged += OnDataChanged;
		}

		public ShaderResourceView GetTextureSrv()
		{
			return textureSrv;
		}

		public void UpdateResource(IntPtr array, int stride)
		{
			if (texture == null)
			{
				texture = new Texture2D(Device, GetTextureDescription(), new DataRectangle(array, stride));
				textureSrv = new ShaderResourceView(Device, texture);
			}
			else
			{
				Context.UpdateSubresource(new DataBox(array, stride, 0), texture);
			}
		}

		public void UpdateResource(IntPtr array, DataSegment2D dataSegment, int stride)
		{
			EnsureResource();
			Context.UpdateSubresource(new DataBox(array, stride, 0), texture, 0,
				new ResourceRegion(dataSegment.Left, dataSegment.Top, 0, dataSegment.Right, dataSegment.Bottom, 1));
		}

		private void OnDataChanged(object sender, IDataWriter2D writer)
		{
			writer.Write(this);
		}

		private void EnsureResource()
		{
			if (texture != null)
			{
				return;
			}

			texture = new Texture2D(Device, GetTextureDescription());
			textureSrv = new ShaderResourceView(Device, texture);
		}

		private Texture2DDescription GetTextureDescription()
		{
			Image2DDescription description = Data.Description;
			return new Texture2DDescription
			{
				Width = description.Width,
				Height = description.Height,
				ArraySize = 1,
				MipLevels = 1,
				Format = ToDxgiFormat(description.Format),
				SampleDescription = new SampleDescription(1, 0),
				BindFlags = BindFlags.ShaderResource,
				CpuAccessFlags = CpuAccessFlags.None,
				OptionFlags = ResourceOptionFlags.None,
				Usage = ResourceUsage.Default
			};
		}

		private static Format ToDxgiFormat(Image2DPixelFormat format)
		{
			switch (format)
			{
				case Image2DPixelFormat.Float:
					return Format.R32_Float;
				case Image2DPixelFormat.Byte:
					return Format.A8_UNorm;
				case Image2DPixelFormat.Short:
					return Format.R16_UNorm;
				case Image2DPixelFormat.Bgr32:
					return Format.B8G8R8X8_UNorm;
				case Image2DPixelFormat.Bgra32:
					return Format.B8G8R8A8_UNorm;
				default:
					throw new ArgumentException(nameof(format));
			}
		}

		protected override IDisposable CreateTracker(Image2DReader renderData)
		{
			return EmptyTracker.Instance;
		}

		protected override void OnDisposing()
		{
			Data.DataChanged -= OnDataChanged;
			textureSrv.Dispose();
			texture.Dispose();
		}
	}
}

/*
 * Holds two point-list pipelines, each made of a vertex, geometry and pixel shader: one draws
 * labels and one renders for picking. Labels are textured through pixel shader slot 11. Those
 * textures come from a LabelTextureCreator backed by a Direct2D core built from the device.
 * Billboard size and alignment go through a geometry-stage constant buffer. EnableOit and
 * DisableOit choose which label pixel shader SetTextureShadersLayoutTopology binds. That choice
 * starts unset, so one of them has to run first. Every object created here is released in
 * OnDisposing.
 */
using TelteRel.Core.DirectX;
using TelteRel.Core.Presenters.Basic;
using TelteRel.Core.Shaders.BaseTypes;
using Localization;
using ShaderContainers;
using global::SharpDX.Direct3D11;
using TelteRel.Interface.Data;
using global::SharpDX;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
	public class LabelShaderAdapter : BaseShaderStageAdapter
	{
		internal LabelShaderAdapter(DirectXCore renderCore) : base(renderCore)
		{
			// Both vertex shader byte codes are kept in locals because each input layout is
			// validated against the signature of the vertex shader it feeds.
			byte[] shaderByteCode = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(962));
			this.pickingVertexShader = new global::SharpDX.Direct3D11.VertexShader(base.Device, shaderByteCode, null);
			this.pickingPixelShader = new global::SharpDX.Direct3D11.PixelShader(base.Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(994)), null);
			this.pickingGeometryShader = new global::SharpDX.Direct3D11.GeometryShader(base.Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(1026)), null);
			byte[] shaderByteCode2 = BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(1058));
			this.labelVertexShader = new global::SharpDX.Direct3D11.VertexShader(base.Device, shaderByteCode2, null);
			this.labelPixelShader = new global::SharpDX.Direct3D11.PixelShader(base.Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(1092)), null);
			this.labelOitPixelShader = new global::SharpDX.Direct3D11.PixelShader(base.Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(1126)), null);
			this.labelGeometryShader = new global::SharpDX.Direct3D11.GeometryShader(base.Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(1166)), null);
			// Labels read a single three-float element from vertex buffer slot 0.
			this.labelInputLayout = new global::SharpDX.Direct3D11.InputLayout(Device, shaderByteCode2, new InputElement[]
			{
				new InputElement(StringTable.GetString(764), 0, global::SharpDX.DXGI.Format.R32G32B32_Float, 0, 0)
			});
			// Picking adds a four-float element read from a second vertex buffer in slot 1, so
			// callers must bind both streams.
			this.pickingInputLayout = new global::SharpDX.Direct3D11.InputLayout(Device, shaderByteCode, new InputElement[]
			{
				new InputElement(StringTable.GetString(764), 0, global::SharpDX.DXGI.Format.R32G32B32_Float, 0, 0),
				new InputElement(StringTable.GetString(784), 0, global::SharpDX.DXGI.Format.R32G32B32A32_Float, 0, 1)
			});
			// The DXGI interface is queried only to build the Direct2D core and is released at the
			// end of the block.
			using (var device = this.Device.QueryInterface<global::SharpDX.DXGI.Device>())
			{
				this.direct2DCore = new Direct2DCore(device);
			}
			this.TextureCreator = new LabelTextureCreator(Device, this.direct2DCore);
			this.BillboardingParams = new GeometryConstantBuffer<BillboardingParams>(Device, 12);
		}

		/// <summary>
		/// Only changes the field; nothing is rebound until SetTextureShadersLayoutTopology is
		/// called again.
		/// </summary>
		public override void EnableOit()
		{
			this.activeLabelPixelShader = this.labelOitPixelShader;
		}

		public override void DisableOit()
		{
			this.activeLabelPixelShader = this.labelPixelShader;
		}

		public void SetLabelTextureSrv(global::SharpDX.Direct3D11.ShaderResourceView textureSrv)
		{
			base.PixelShaderStage.SetShaderResource(11, textureSrv);
		}

		/// <summary>
		/// Binds the pixel shader picked by the last EnableOit or DisableOit call; if neither has
		/// run, the field is still null.
		/// </summary>
		public void SetTextureShadersLayoutTopology()
		{
			base.InputAssembler.PrimitiveTopology = global::SharpDX.Direct3D.PrimitiveTopology.PointList;
			base.InputAssembler.InputLayout = this.labelInputLayout;
			base.SetShaders(this.labelVertexShader, this.labelGeometryShader, this.activeLabelPixelShader);
		}

		/// <summary>
		/// Unlike the label path, the picking pixel shader does not change with the OIT setting.
		/// </summary>
		public void SetPickingShadersLayoutTopology()
		{
			base.InputAssembler.PrimitiveTopology = global::SharpDX.Direct3D.PrimitiveTopology.PointList;
			base.InputAssembler.InputLayout = this.pickingInputLayout;
			base.SetShaders(this.pickingVertexShader, this.pickingGeometryShader, this.pickingPixelShader);
		}

		/// <summary>
		/// BillboardingParams and TextureCreator are public fields, but they are released here
		/// along with the shaders.
		/// </summary>
		protected override void OnDisposing()
		{
			this.BillboardingParams.Dispose();
			this.TextureCreator.Dispose();
			this.direct2DCore.Dispose();
			this.labelPixelShader.Dispose();
			this.labelOitPixelShader.Dispose();
			this.labelVertexShader.Dispose();
			this.labelGeometryShader.Dispose();
			this.labelInputLayout.Dispose();
			this.pickingPixelShader.Dispose();
			this.pickingVertexShader.Dispose();
			this.pickingGeometryShader.Dispose();
			this.pickingInputLayout.Dispose();
		}

		private readonly Direct2DCore direct2DCore;

		private readonly global::SharpDX.Direct3D11.PixelShader labelPixelShader;

		private readonly global::SharpDX.Direct3D11.PixelShader labelOitPixelShader;

		private readonly global::SharpDX.Direct3D11.VertexShader labelVertexShader;

		private readonly global::SharpDX.Direct3D11.GeometryShader labelGeometryShader;

		private readonly global::SharpDX.Direct3D11.InputLayout labelInputLayout;

		private readonly global::SharpDX.Direct3D11.GeometryShader pickingGeometryShader;

		private readonly global::SharpDX.Direct3D11.PixelShader pickingPixelShader;

		private readonly global::SharpDX.Direct3D11.VertexShader pickingVertexShader;

		private readonly global::SharpDX.Direct3D11.InputLayout pickingInputLayout;

		public readonly LabelTextureCreator TextureCreator;

		public readonly GeometryConstantBuffer<BillboardingParams> BillboardingParams;

		private global::SharpDX.Direct3D11.PixelShader activeLabelPixelShader;
	}
}

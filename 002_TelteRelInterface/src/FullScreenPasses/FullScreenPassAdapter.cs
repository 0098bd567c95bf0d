/*
 * Draws a source shader resource view across a given viewport with a fixed vertex and pixel shader
 * pair, clearing the blend state only for that draw. Order-independent transparency switching does
 * nothing here, since there is only one pixel shader.
 */
using TelteRel.Core.DirectX;
using TelteRel.Core.Shaders.BaseTypes;
using Localization;
using ShaderContainers;

namespace FullScreenPasses
{
	internal class FullScreenPassAdapter : BaseShaderStageAdapter
	{
		public FullScreenPassAdapter(DirectXCore core) : base(core)
		{
			this.FullScreenPixelShader = new global::SharpDX.Direct3D11.PixelShader(base.Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(900)), null);
			this.FullScreenVertexShader = new global::SharpDX.Direct3D11.VertexShader(base.Device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(930)), null);
		}

		public void DrawFullScreen(global::SharpDX.Direct3D11.ShaderResourceView source, global::SharpDX.Viewport viewport)
		{
			// The getter returns a reference to the current blend state. It is put back after the
			// draw, and the using block then releases that reference.
			using (global::SharpDX.Direct3D11.BlendState blendState = base.Context.OutputMerger.BlendState)
			{
				base.Context.OutputMerger.BlendState = null;
				base.SetShaders(this.FullScreenVertexShader, null, this.FullScreenPixelShader);
				base.Context.Rasterizer.SetViewport(viewport);
				base.InputAssembler.PrimitiveTopology = global::SharpDX.Direct3D.PrimitiveTopology.TriangleStrip;
				base.PixelShaderStage.SetShaderResource(0, source);
				// Three vertices are drawn, and this method binds no vertex buffer or input
				// layout.
				base.Context.Draw(3, 0);
				// Slot 0 is emptied so the source is not left bound to the pixel stage.
				base.PixelShaderStage.SetShaderResource(0, null);
				base.Context.OutputMerger.BlendState = blendState;
			}
		}

		protected override void OnDisposing()
		{
			this.FullScreenPixelShader.Dispose();
			this.FullScreenVertexShader.Dispose();
		}

		public override void EnableOit()
		{
		}

		public override void DisableOit()
		{
		}

		public readonly global::SharpDX.Direct3D11.PixelShader FullScreenPixelShader;

		public readonly global::SharpDX.Direct3D11.VertexShader FullScreenVertexShader;
	}
}

/*
 * Computes per-vertex normals on the GPU for a position buffer, with or without an index buffer.
 * CalculateNormals creates an empty normals buffer and clears it with one compute dispatch over
 * the vertices. It then runs a per-triangle shader with the vertex, normal, index and scratch
 * views bound to slots 0 to 3. The constant buffer is shared with the ScratchUavProvider, so its
 * count is set right before each dispatch. The returned buffer belongs to the caller.
 */
using System;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Interface.Utilities;
using Compute;
using ComputeData;
using Localization;
using ShaderContainers;
using global::SharpDX.Direct3D11;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
	public class NormalsComputeShaderAdapter : IDisposable
	{
		internal NormalsComputeShaderAdapter(Device device)
		{
			this.uavSlots = new UnorderedAccessView[4];
			this.device = device;
			this.context = device.ImmediateContext;
			this.computeStage = device.ImmediateContext.ComputeShader;
			this.computeParams = new ComputeConstantBuffer<ComputeParams>(device, 1);
			this.initNormalsShader = new global::SharpDX.Direct3D11.ComputeShader(device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(1236)), null);
			this.indexedNormalsShader = new global::SharpDX.Direct3D11.ComputeShader(device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(1276)), null);
			this.nonIndexedNormalsShader = new global::SharpDX.Direct3D11.ComputeShader(device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode(StringTable.GetString(1334)), null);
			this.scratchUavProvider = new ScratchUavProvider(device, this.computeParams);
		}

		/// <summary>
		/// Implemented explicitly, so callers must dispose through an IDisposable reference.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.computeParams.Dispose();
			this.indexedNormalsShader.Dispose();
			this.nonIndexedNormalsShader.Dispose();
			this.initNormalsShader.Dispose();
			this.scratchUavProvider.Dispose();
		}

		public global::SharpDX.Direct3D11.Buffer CalculateNormals(global::SharpDX.Direct3D11.Buffer vertices, global::SharpDX.Direct3D11.Buffer indices)
		{
			// Each vertex is taken as 12 bytes, so a 432-byte buffer gives 36 vertices.
			int vertexCount = vertices.Description.SizeInBytes / 12;
			UnorderedAccessView indicesUav;
			int triangleCount;
			global::SharpDX.Direct3D11.ComputeShader normalsShader;
			if (indices == null)
			{
				indicesUav = null;
				// Without indices, each three consecutive vertices form a triangle, so 36 vertices
				// give 12. Integer division drops any leftover vertices.
				triangleCount = vertexCount / 3;
				normalsShader = this.nonIndexedNormalsShader;
			}
			else
			{
				indicesUav = TelteRel.Core.DirectX.Utils.SharpdxExt.Compute.GetRawUav(this.device, indices);
				// Each index is 4 bytes, so a 72-byte buffer gives 18 indices and 6 triangles.
				triangleCount = indices.Description.SizeInBytes / 4 / 3;
				normalsShader = this.indexedNormalsShader;
			}
			UnorderedAccessView verticesUav = TelteRel.Core.DirectX.Utils.SharpdxExt.Compute.GetRawUav(this.device, vertices);
			VertexBufferBinding normalsBinding = TelteRel.Core.DirectX.Utils.SharpdxExt.CreateVbbPositionEmpty(this.device, vertexCount);
			using (UnorderedAccessView normalsUav = TelteRel.Core.DirectX.Utils.SharpdxExt.Compute.GetRawUav(this.device, normalsBinding.Buffer))
			{
				this.computeStage.SetUnorderedAccessView(0, normalsUav);
				ComputeParams parameters = new ComputeParams(vertexCount);
				this.computeParams.Set(ref parameters);
				this.context.ComputeShader.Set(this.initNormalsShader);
				this.context.Dispatch(MathExt.GetBiggerOrEqualMultiplier(vertexCount, 256), 1, 1);
				// Acquired after the clearing dispatch because AcquireUav can create a view, which
				// rebinds the compute shader, overwrites the constant buffer and empties slot 0.
				// That is why all four slots, the count and the shader are set again below.
				using (ScratchUavProvider.UavLease scratch = this.scratchUavProvider.AcquireUav(vertexCount))
				{
					this.uavSlots[0] = verticesUav;
					this.uavSlots[1] = normalsUav;
					// Null in the non-indexed case, leaving slot 2 unbound.
					this.uavSlots[2] = indicesUav;
					this.uavSlots[3] = scratch.Uav;
					this.computeStage.SetUnorderedAccessViews(0, this.uavSlots);
					parameters = new ComputeParams(triangleCount);
					this.computeParams.Set(ref parameters);
					this.context.ComputeShader.Set(normalsShader);
					this.context.Dispatch(MathExt.GetBiggerOrEqualMultiplier(triangleCount, 256), 1, 1);
					// Clearing and rebinding the reused array leaves no view bound to the compute
					// stage when the views are disposed.
					this.uavSlots[0] = null;
					this.uavSlots[1] = null;
					this.uavSlots[2] = null;
					this.uavSlots[3] = null;
					this.computeStage.SetUnorderedAccessViews(0, this.uavSlots);
				}
			}
			if (indicesUav != null)
			{
				indicesUav.Dispose();
			}
			verticesUav.Dispose();
			return normalsBinding.Buffer;
		}

		private readonly Device device;

		private readonly DeviceContext context;

		private readonly ComputeShaderStage computeStage;

		private readonly ComputeConstantBuffer<ComputeParams> computeParams;

		private readonly global::SharpDX.Direct3D11.ComputeShader initNormalsShader;

		private readonly global::SharpDX.Direct3D11.ComputeShader indexedNormalsShader;

		private readonly global::SharpDX.Direct3D11.ComputeShader nonIndexedNormalsShader;

		private readonly UnorderedAccessView[] uavSlots;

		private readonly ScratchUavProvider scratchUavProvider;
	}
}

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Shaders.BaseTypes;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Utilities;
using ChartBounds;
using ShaderContainers;
using SharpDX.Direct3D11;
using StepLineBounds;
using Buffer = SharpDX.Direct3D11.Buffer;

namespace TelteRel.Core.Shaders.CommonShaderAdapters
{
	public class ComputeShaderAdapter : IDisposable
	{
		private const int PointsPerGroup = 4096;

		private readonly Device device;

		private readonly DeviceContext context;

		private readonly ComputeShaderStage computeStage;

		private readonly ComputeConstantBuffer<BoundsParams> boundsParams;

		private readonly ComputeConstantBuffer<FixedStepLineVertex> fixedStepLineParams;

		private readonly ComputeShader positionsBoundsShader;

		private readonly ComputeShader structuredBoundsShader;

		private readonly ComputeShader instancedBoundsShader;

		private readonly ComputeShader fixedStepLineBoundsShader;

		private readonly List<BoundsLimiter> limiters;

		private Buffer resultBuffer;

		private UnorderedAccessView resultUav;

		private int resultCapacity;

		private int resultCount;

		internal ComputeShaderAdapter(Device device)
		{
			this.device = device;
			this.context = device.ImmediateContext;
			this.computeStage = context.ComputeShader;
			this.boundsParams = new ComputeConstantBuffer<BoundsParams>(device, 0);
			this.fixedStepLineParams = new ComputeConstantBuffer<FixedStepLineVertex>(device, 1);
			this.positionsBoundsShader = new ComputeShader(device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("PositionsBoundsCs"));
			this.structuredBoundsShader = new ComputeShader(device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("StructuredPositionsBoundsCs"));
			this.instancedBoundsShader = new ComputeShader(device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("InstancedPositionsBoundsCs"));
			this.fixedStepLineBoundsShader = new ComputeShader(device, BaseShaderContainer<MarkerShaderContainer>.GetShaderByteCode("FixedStepLineBoundsCs"));
			this.limiters = new List<BoundsLimiter>();
		}

		public int RunBoundsCalc(VertexBufferBinding vbb)
		{
			return RunBoundsCalc(vbb, GetVertexCount(vbb), 0);
		}

		public int RunBoundsCalc(VertexBufferBinding vbb, int count, int offset)
		{
			using (var positionsUav = SharpdxExt.Compute.GetRawUav(device, vbb.Buffer))
			{
				computeStage.SetUnorderedAccessView(1, positionsUav);
				return Dispatch(positionsBoundsShader, count, 1, (vbb.Offset + offset * vbb.Stride) / 4, vbb.Stride / 4);
			}
		}

		public int RunBoundsCalc(ShaderResourceView positions)
		{
			computeStage.SetShaderResource(0, positions);
			var count = Dispatch(structuredBoundsShader, positions.Description.Buffer.ElementCount, 1, 0, 0);
			computeStage.SetShaderResource(0, null);
			return count;
		}

		public int RunBoundsCalc(ref VertexBufferBinding vbb, ShaderResourceView transforms)
		{
			computeStage.SetShaderResource(0, transforms);
			using (var positionsUav = SharpdxExt.Compute.GetRawUav(device, vbb.Buffer))
			{
				computeStage.SetUnorderedAccessView(1, positionsUav);
				var count = Dispatch(instancedBoundsShader, GetVertexCount(vbb), transforms.Description.Buffer.ElementCount, vbb.Offset / 4, vbb.Stride / 4);
				computeStage.SetShaderResource(0, null);
				return count;
			}
		}

		internal int RunFixedStepLineBoundsCalc(VertexBufferBinding vbb, ref FixedStepLineVertex line)
		{
			fixedStepLineParams.Set(ref line);
			using (var valuesUav = SharpdxExt.Compute.GetRawUav(device, vbb.Buffer))
			{
				computeStage.SetUnorderedAccessView(1, valuesUav);
				return Dispatch(fixedStepLineBoundsShader, GetVertexCount(vbb), 1, vbb.Offset / 4, vbb.Stride / 4);
			}
		}

		internal void WriteComputeInitialBoundsConstants(HashSet<InitialBoundsCache> queue)
		{
			if (queue.Count == 0)
			{
				return;
			}
			resultCount = 0;
			foreach (var cache in queue)
			{
				limiters.Add(new BoundsLimiter(cache, cache.ComputeBoundsCount()));
			}
			queue.Clear();

			var results = resultCount == 0 ? null : SharpdxExt.Compute.ReadDataFromBuffer<BoundsSet>(context, resultBuffer);
			var start = 0;
			foreach (var limiter in limiters)
			{
				if (!limiter.Limit.HasValue)
				{
					continue;
				}
				var bounds = BoundsSet.GetInvalidBounds();
				for (var i = start; i < start + limiter.Limit.Value; i++)
				{
					bounds.Merge(ref results[i]);
				}
				start += limiter.Limit.Value;
				limiter.Apply(ref bounds);
			}
			limiters.Clear();
		}

		public void Dispose()
		{
			boundsParams.Dispose();
			fixedStepLineParams.Dispose();
			positionsBoundsShader.Dispose();
			structuredBoundsShader.Dispose();
			instancedBoundsShader.Dispose();
			fixedStepLineBoundsShader.Dispose();
			resultUav?.Dispose();
			resultBuffer?.Dispose();
		}

		private static int GetVertexCount(VertexBufferBinding vbb)
		{
			return (vbb.Buffer.Description.SizeInBytes - vbb.Offset) / vbb.Stride;
		}

		private int Dispatch(ComputeShader shader, int count, int instanceCount, int firstElement, int elementStride)
		{
			var groupCount = MathExt.GetBiggerOrEqualMultiplier(count, PointsPerGroup);
			EnsureResultCapacity(resultCount + groupCount * instanceCount);

			var parameters = new BoundsParams(count, firstElement, elementStride, resultCount);
			boundsParams.Set(ref parameters);
			computeStage.SetUnorderedAccessView(0, resultUav);
			computeStage.Set(shader);
			context.Dispatch(groupCount, instanceCount, 1);
			computeStage.SetUnorderedAccessView(0, null);
			computeStage.SetUnorderedAccessView(1, null);

			resultCount += groupCount * instanceCount;
			return groupCount * instanceCount;
		}

		private void EnsureResultCapacity(int capacity)
		{
			if (capacity <= resultCapacity)
			{
				return;
			}
			var newCapacity = Math.Max(capacity, resultCapacity * 2);
			SharpdxExt.Compute.CreateStructuredUav(device, newCapacity, BoundsSet.SizeOfData, out var newUav, out var newBuffer);
			if (resultCount > 0)
			{
				context.CopySubresourceRegion(resultBuffer, 0, new ResourceRegion(0, 0, 0, resultCount * BoundsSet.SizeOfData, 1, 1), newBuffer, 0);
			}
			resultUav?.Dispose();
			resultBuffer?.Dispose();
			resultUav = newUav;
			resultBuffer = newBuffer;
			resultCapacity = newCapacity;
		}

		[StructLayout(LayoutKind.Explicit, Size = 16)]
		private struct BoundsParams
		{
			[FieldOffset(0)]
			private readonly int count;

			[FieldOffset(4)]
			private readonly int firstElement;

			[FieldOffset(8)]
			private readonly int elementStride;

			[FieldOffset(12)]
			private readonly int resultOffset;

			public BoundsParams(int count, int firstElement, int elementStride, int resultOffset)
			{
				this.count = count;
				this.firstElement = firstElement;
				this.elementStride = elementStride;
				this.resultOffset = resultOffset;
			}
		}
	}
}

using System;
using System.Collections.Generic;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.PresentationData;
using PositionBoundsComputers;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Lines
{
	internal class FixedStepLineSurrogate : BaseWithBoundsDataSurrogate<BaseFixedStepLine>, IPositionBufferOwner
	{
		private static readonly Dictionary<string, Action<FixedStepLineSurrogate>> ResetHandlers = new Dictionary<string, Action<FixedStepLineSurrogate>>
		{
			{ nameof(BaseFixedStepLine.Values), surrogate => surrogate.InvalidateValues() },
			{ nameof(BaseFixedStepLine.Color), surrogate => surrogate.colorBinding.Item1 = false },
			{ "origin", surrogate => surrogate.InitialBoundsCache.RaiseBoundsChanged() },
			{ "argumentAxisUnit", surrogate => surrogate.InitialBoundsCache.RaiseBoundsChanged() },
			{ "valueAxisUnit", surrogate => surrogate.InitialBoundsCache.RaiseBoundsChanged() },
		};

		private VertexBufferBinding valuesVbb;

		private (bool, VertexBufferBinding) colorBinding;

		public FixedStepLineSurrogate(BaseFixedStepLine data, SurrogateCreationArg surrogateCreationArg)
			: base(data, surrogateCreationArg)
		{
			colorBinding = SharpdxExt.CreateVbbColorValid(Device, Data.Color);
			InitialBoundsCache = new InitialBoundsCache(new FixedStepLineBoundsComputer(this,
				surrogateCreationArg.ChartCore.ShaderAdaptersManager.ComputeShaderAdapter, data));
		}

		public int VertexCount => Data.Values?.Length ?? 0;

		public bool GetPositionVbb(out VertexBufferBinding values)
		{
			if (valuesVbb.Buffer == null && VertexCount != 0)
			{
				valuesVbb = SharpdxExt.CreateVbbForCompute(Device, Data.Values);
			}

			values = valuesVbb;
			return values.Buffer != null;
		}

		public VertexBufferBinding GetColorBinding()
		{
			if (!colorBinding.Item1)
			{
				SharpdxExt.UpdateVbbColor(Context, ref colorBinding, Data.Color);
			}

			return colorBinding.Item2;
		}

		private void InvalidateValues()
		{
			SharpdxExt.DisposeAndNullBuffer(ref valuesVbb);
			InitialBoundsCache.RaiseBoundsChanged();
		}

		protected override IDisposable CreateTracker(BaseFixedStepLine renderData)
		{
			return new SurrogateTracker<FixedStepLineSurrogate, BaseFixedStepLine>(this, ResetHandlers);
		}

		protected override void OnDisposing()
		{
			SharpdxExt.DisposeAndNullBuffer(ref valuesVbb);
			colorBinding.Item2.Buffer.Dispose();
		}
	}
}

using System;
using System.Collections.Generic;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Lines
{
	internal class LineDataSurrogate : BaseWithBoundsDataSurrogate<Line>, IPositionBufferOwner
	{
		private static readonly Dictionary<string, Action<LineDataSurrogate>> ResetHandlers = new Dictionary<string, Action<LineDataSurrogate>>
		{
			{ nameof(Line.Points), surrogate => surrogate.InvalidatePositions() },
			{ nameof(Line.Color), surrogate => surrogate.colorBinding.Item1 = false },
		};

		private VertexBufferBinding positionsVbb;

		private (bool, VertexBufferBinding) colorBinding;

		public LineDataSurrogate(Line data, SurrogateCreationArg surrogateCreationArg)
			: base(data, surrogateCreationArg)
		{
			colorBinding = SharpdxExt.CreateVbbColorValid(Device, Data.Color);
			InitialBoundsCache = new InitialBoundsCache(new SimpleBoundsComputer(this,
				surrogateCreationArg.ChartCore.ShaderAdaptersManager.ComputeShaderAdapter));
		}

		public int VertexCount => Data.Points?.Length ?? 0;

		public bool GetPositionVbb(out VertexBufferBinding positions)
		{
			if (positionsVbb.Buffer == null && VertexCount != 0)
			{
				positionsVbb = SharpdxExt.CreateVbbPosition(Device, Data.Points);
			}

			positions = positionsVbb;
			return positions.Buffer != null;
		}

		public VertexBufferBinding GetColorBinding()
		{
			if (!colorBinding.Item1)
			{
				SharpdxExt.UpdateVbbColor(Context, ref colorBinding, Data.Color);
			}

			return colorBinding.Item2;
		}

		private void InvalidatePositions()
		{
			SharpdxExt.DisposeAndNullBuffer(ref positionsVbb);
			InitialBoundsCache.RaiseBoundsChanged();
		}

		protected override IDisposable CreateTracker(Line renderData)
		{
			return new SurrogateTracker<LineDataSurrogate, Line>(this, ResetHandlers);
		}

		protected override void OnDisposing()
		{
			SharpdxExt.DisposeAndNullBuffer(ref positionsVbb);
			colorBinding.Item2.Buffer.Dispose();
		}
	}
}

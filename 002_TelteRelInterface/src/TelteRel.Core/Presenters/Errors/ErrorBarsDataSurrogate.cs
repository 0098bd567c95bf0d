using System;
using System.Collections.Generic;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Errors
{
	internal class ErrorBarsDataSurrogate : BaseWithBoundsDataSurrogate<ErrorBars>, IPositionBufferOwner
	{
		private static readonly Dictionary<string, Action<ErrorBarsDataSurrogate>> ResetHandlers = new Dictionary<string, Action<ErrorBarsDataSurrogate>>
		{
			{ nameof(ErrorBars.Data), surrogate => surrogate.InvalidatePositions() },
			{ nameof(ErrorBars.ErrorsOffsetDirection), surrogate => surrogate.InvalidatePositions() },
			{ nameof(ErrorBars.Color), surrogate => surrogate.InvalidateColors() },
			{ nameof(ErrorBars.AreaAlphaCoefficient), surrogate => surrogate.InvalidateColors() },
		};

		private VertexBufferBinding positionsVbb;

		private (bool, VertexBufferBinding) colorBinding;

		private (bool, VertexBufferBinding) areaColorBinding;

		public ErrorBarsDataSurrogate(ErrorBars data, SurrogateCreationArg surrogateCreationArg)
			: base(data, surrogateCreationArg)
		{
			colorBinding = SharpdxExt.CreateVbbColorValid(Device, Data.Color);
			areaColorBinding = SharpdxExt.CreateVbbColorValid(Device, GetAreaColor());
			InitialBoundsCache = new InitialBoundsCache(new SimpleBoundsComputer(this,
				surrogateCreationArg.ChartCore.ShaderAdaptersManager.ComputeShaderAdapter));
		}

		public int PointCount => Data.Data?.Length ?? 0;

		public bool GetPositionVbb(out VertexBufferBinding positions)
		{
			if (positionsVbb.Buffer == null && PointCount != 0)
			{
				positionsVbb = SharpdxExt.CreateVbbPosition(Device, BuildPositions());
			}

			positions = positionsVbb;
			return positions.Buffer != null;
		}

		public VertexBufferBinding GetErrorPairsVbb()
		{
			GetPositionVbb(out VertexBufferBinding positions);
			return new VertexBufferBinding(positions.Buffer, positions.Stride, positions.Stride * PointCount);
		}

		public VertexBufferBinding GetColorBinding()
		{
			if (!colorBinding.Item1)
			{
				SharpdxExt.UpdateVbbColor(Context, ref colorBinding, Data.Color);
			}

			return colorBinding.Item2;
		}

		public VertexBufferBinding GetAreaColorBinding()
		{
			if (!areaColorBinding.Item1)
			{
				SharpdxExt.UpdateVbbColor(Context, ref areaColorBinding, GetAreaColor());
			}

			return areaColorBinding.Item2;
		}

		private Color4 GetAreaColor()
		{
			float alpha = Data.Color.Alpha * Data.AreaAlphaCoefficient;
			return new Color4(Data.Color, (byte)Math.Max(0f, Math.Min(255f, alpha)));
		}

		private Vector3F[] BuildPositions()
		{
			ErrorPoint[] points = Data.Data;
			Vector3F direction = Data.ErrorsOffsetDirection;
			var positions = new Vector3F[points.Length * 3];
			for (int i = 0; i < points.Length; i++)
			{
				positions[i] = points[i].Point;
				positions[points.Length + 2 * i] = points[i].Point - direction * points[i].Offset1;
				positions[points.Length + 2 * i + 1] = points[i].Point + direction * points[i].Offset2;
			}

			return positions;
		}

		private void InvalidatePositions()
		{
			SharpdxExt.DisposeAndNullBuffer(ref positionsVbb);
			InitialBoundsCache.RaiseBoundsChanged();
		}

		private void InvalidateColors()
		{
			colorBinding.Item1 = false;
			areaColorBinding.Item1 = false;
		}

		protected override IDisposable CreateTracker(ErrorBars renderData)
		{
			return new SurrogateTracker<ErrorBarsDataSurrogate, ErrorBars>(this, ResetHandlers);
		}

		protected override void OnDisposing()
		{
			SharpdxExt.DisposeAndNullBuffer(ref positionsVbb);
			colorBinding.Item2.Buffer.Dispose();
			areaColorBinding.Item2.Buffer.Dispose();
		}
	}
}

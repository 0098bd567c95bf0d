using System;
using System.ComponentModel;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Contours
{
	internal class ContourLineSurrogate : BaseWithBoundsDataSurrogate<ContourLine>, IPositionBufferOwner
	{
		private VertexBufferBinding positionsVbb;

		private (bool, VertexBufferBinding) colorBinding;

		private bool arePositionsValid;

		public int VertexCount { get; private set; }

		public ContourLineSurrogate(ContourLine data, SurrogateCreationArg surrogateCreationArg)
			: base(data, surrogateCreationArg)
		{
			colorBinding = SharpdxExt.CreateVbbColorValid(Device, Data.Contour.Color);
			InitialBoundsCache = new InitialBoundsCache(new SimpleBoundsComputer(this,
				surrogateCreationArg.ChartCore.ShaderAdaptersManager.ComputeShaderAdapter));

			Data.Contour.PropertyChanged += OnContourPropertyChanged;
			Data.LinePositionsProvider.ContoursChanged += OnContoursChanged;
		}

		public bool GetPositionVbb(out VertexBufferBinding positions)
		{
			if (!arePositionsValid)
			{
				SharpdxExt.DisposeAndNullBuffer(ref positionsVbb);
				Vector3F[] points = Data.LinePositionsProvider.GetContourLinePoints(Data.Contour);
				VertexCount = points.Length;
				if (VertexCount != 0)
				{
					positionsVbb = SharpdxExt.CreateVbbPosition(Device, points);
				}

				arePositionsValid = true;
			}

			positions = positionsVbb;
			return positions.Buffer != null;
		}

		public VertexBufferBinding GetColorBinding()
		{
			if (!colorBinding.Item1)
			{
				SharpdxExt.UpdateVbbColor(Context, ref colorBinding, Data.Contour.Color);
			}

			return colorBinding.Item2;
		}

		private void OnContourPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Contour.Color))
			{
				colorBinding.Item1 = false;
			}
			else if (e.PropertyName == nameof(Contour.Level))
			{
				InvalidatePositions();
			}
		}

		private void OnContoursChanged(object sender, OneAxisBounds? invalidatedBounds)
		{
			if (!invalidatedBounds.HasValue || invalidatedBounds.Value.Contains(Data.Contour.Level))
			{
				InvalidatePositions();
			}
		}

		private void InvalidatePositions()
		{
			arePositionsValid = false;
			InitialBoundsCache.RaiseBoundsChanged();
		}

		protected override IDisposable CreateTracker(ContourLine renderData)
		{
			return EmptyTracker.Instance;
		}

		protected override void OnDisposing()
		{
			Data.Contour.PropertyChanged -= OnContourPropertyChanged;
			Data.LinePositionsProvider.ContoursChanged -= OnContoursChanged;
			SharpdxExt.DisposeAndNullBuffer(ref positionsVbb);
			colorBinding.Item2.Buffer.Dispose();
		}
	}
}

using System;
using System.Collections.Generic;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Presenters.Basic;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Labels
{
	internal class LabelDataSurrogate : BaseWithBoundsDataSurrogate<Label>, IPositionBufferOwner
	{
		private static readonly Dictionary<string, Action<LabelDataSurrogate>> ResetHandlers = new Dictionary<string, Action<LabelDataSurrogate>>
		{
			{ nameof(Label.Position), surrogate => surrogate.InvalidatePosition() },
			{ nameof(Label.Text), surrogate => surrogate.InvalidateTexture() },
			{ nameof(Label.IsBold), surrogate => surrogate.InvalidateTexture() },
			{ nameof(Label.FontFamily), surrogate => surrogate.InvalidateTexture() },
			{ nameof(Label.FontSize), surrogate => surrogate.InvalidateTexture() },
			{ nameof(Label.FontColor), surrogate => surrogate.InvalidateTexture() },
			{ nameof(Label.Background), surrogate => surrogate.InvalidateTexture() },
			{ nameof(Label.BorderThickness), surrogate => surrogate.InvalidateTexture() },
			{ nameof(Label.BorderColor), surrogate => surrogate.InvalidateTexture() },
			{ nameof(Label.MarkerColor), surrogate => surrogate.InvalidateTexture() },
			{ nameof(Label.MarkerRadius), surrogate => surrogate.InvalidateTexture() },
			{ nameof(Label.IsVertical), surrogate => surrogate.InvalidateTexture() },
		};

		private readonly LabelTextureCreator textureCreator;

		private VertexBufferBinding positionVbb;

		private TextureForDrawing? texture;

		private bool isTextureValid;

		public LabelDataSurrogate(Label data, SurrogateCreationArg surrogateCreationArg)
			: base(data, surrogateCreationArg)
		{
			textureCreator = surrogateCreationArg.ChartCore.ShaderAdaptersManager.LabelShaderAdapter.TextureCreator;
			InitialBoundsCache = new InitialBoundsCache(new SimpleBoundsComputer(this,
				surrogateCreationArg.ChartCore.ShaderAdaptersManager.ComputeShaderAdapter));
		}

		public bool GetPositionVbb(out VertexBufferBinding position)
		{
			if (positionVbb.Buffer == null)
			{
				positionVbb = SharpdxExt.CreateVbbPosition(Device, Data.Position);
			}

			position = positionVbb;
			return true;
		}

		public TextureForDrawing? GetTexture()
		{
			if (!isTextureValid)
			{
				texture?.TextureResource.Dispose();
				texture = textureCreator.CreateTexture(Data);
				isTextureValid = true;
			}

			return texture;
		}

		private void InvalidatePosition()
		{
			SharpdxExt.DisposeAndNullBuffer(ref positionVbb);
			InitialBoundsCache.RaiseBoundsChanged();
		}

		private void InvalidateTexture()
		{
			isTextureValid = false;
		}

		protected override IDisposable CreateTracker(Label renderData)
		{
			return new SurrogateTracker<LabelDataSurrogate, Label>(this, ResetHandlers);
		}

		protected override void OnDisposing()
		{
			SharpdxExt.DisposeAndNullBuffer(ref positionVbb);
			texture?.TextureResource.Dispose();
		}
	}
}

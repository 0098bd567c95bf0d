using System;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using Buffer11 = SharpDX.Direct3D11.Buffer;

namespace TelteRel.Core.Presenters.Raster
{
    /// <summary>
    /// Базовый класс для рендеринга растровых данных.
    /// </summary>
    /// <typeparam name="T">Тип данных растровой поверхности.</typeparam>
    public abstract class RasterDataRendererBase<T> : BaseDataRenderer<T> where T : RasterDataBase
    {
        private readonly RasterDataGeometrySurrogateTracker _geometrySurrogateTracker;

        private readonly BaseSurrogateTracker<T, Image2DReaderSurrogate, Image2DReader> _bumpReaderSurrogateTracker;

        private readonly CommonShaderAdapter _commonShaderAdapter;

        private readonly RasterShaderAdapterBase _rasterShaderAdapter;

        private readonly TriangleDataShaderAdapter _triangleDataShaderAdapter;

        /// <summary>
        /// Создаёт экземпляр класса <see cref="RasterDataRendererBase{T}"/>.
        /// </summary>
        /// <param name="renderData">Данные рендеринга для растровой поверхности.</param>
        /// <param name="dataIndex">Индекс для рендеринга.</param>
        /// <param name="presenterCreationArg">Параметры, переданные презентеру в момент создания объекта.</param>
        /// <param name="rasterShaderAdapter">Адаптер шейдеров для основной и бамп-мапы.</param>
        /// <param name="geometrySurrogateTracker">Трекер суррогата геометрии растровой поверхности.</param>
        /// <param name="bumpReaderSurrogateTracker">Трекер суррогата ридера данных бамп-мапы.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected RasterDataRendererBase(T renderData, int dataIndex, PresenterCreationArg presenterCreationArg,
            RasterShaderAdapterBase rasterShaderAdapter, RasterDataGeometrySurrogateTracker geometrySurrogateTracker,
            BaseSurrogateTracker<T, Image2DReaderSurrogate, Image2DReader> bumpReaderSurrogateTracker)
            : base(renderData, dataIndex, presenterCreationArg)
        {
            _geometrySurrogateTracker = geometrySurrogateTracker;
            _bumpReaderSurrogateTracker = bumpReaderSurrogateTracker;
            _rasterShaderAdapter = rasterShaderAdapter;
            _commonShaderAdapter = ShaderAdaptersManager.CommonShaderAdapter;
            _triangleDataShaderAdapter = ShaderAdaptersManager.TriangleDataShaderAdapter;
        }

        /// <summary>
        /// Пытается установить данные для рендеринга.
        /// </summary>
        /// <param name="reader">Ридер данных.</param>
        /// <param name="imageSrv">Шейдерный ресурс основной или бамп текстуры.</param>
        /// <returns>Истина - данные установлены, иначе - ложь.</returns>
        protected abstract bool TrySetupRasterData(out Image2DReader reader, out ShaderResourceView imageSrv);

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderPickmap(DrawCallInfo drawCallInfo)
        {
            TextureMeshDataContainer textureMeshDataContainer;
            if (!TrySetupCommonData(out textureMeshDataContainer))
                return;

            InputAssembler.SetVertexBuffers(1, PickIndexVbb);
            _triangleDataShaderAdapter.SetLayout3DAndShadersDirectColor();
            Context.DrawIndexed(textureMeshDataContainer.IndexCount, 0, 0);
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderOpaque(DrawCallInfo drawCallInfo)
        {
            RenderInternal();
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RenderTranslucent(DrawCallInfo drawCallInfo)
        {
            RenderInternal();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TrySetupCommonData(out TextureMeshDataContainer textureMeshDataContainer)
        {
            if (_geometrySurrogateTracker.Surrogate == null)
            {
                textureMeshDataContainer = null;
                return false;
            }

            textureMeshDataContainer = _geometrySurrogateTracker.Surrogate.GetMeshDataContainer();
            InputAssembler.SetVertexBuffers(0, textureMeshDataContainer.GetPositionsVbb());
            InputAssembler.SetIndexBuffer(textureMeshDataContainer.GetIndexBuffer(), Format.R32_UInt, 0);
            InputAssembler.PrimitiveTopology = PrimitiveTopology.TriangleList;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderInternal()
        {
            Image2DReader reader;
            ShaderResourceView imageSrv;
            TextureMeshDataContainer textureMeshDataContainer;
            if (!TrySetupRasterData(out reader, out imageSrv) || !TrySetupCommonData(out textureMeshDataContainer))
                return;
            MaterialParams materialParams = new MaterialParams(RenderData.Material, RenderData.Opacity);
            _commonShaderAdapter.MaterialConstBuffer.Set(ref materialParams);
            ColorMaskParams colorMaskParams = new ColorMaskParams(RenderData.HighlightColor);
            _commonShaderAdapter.SetupColorMaskParams(ref colorMaskParams);

            Image2DDescription description = reader.Description;
            InputAssembler.SetVertexBuffers(1, textureMeshDataContainer.GetTextureCoordinatesVbb());
            if (_bumpReaderSurrogateTracker.Surrogate == null)
            {
                RasterConstantData settings = new RasterConstantData
                {
                    InterpolationType = (int)RenderData.InterpolationType,
                    TextureMapSize = new Vector2F(description.Width, description.Height),
                    IsGrayScale = RenderData.IsGrayScale
                };
                _rasterShaderAdapter.SetShadersLayoutSettingsTexture(ref settings, imageSrv);
            }
            else
            {
                Image2DDescription bumpDescription = RenderData.BumpReader.Description;
                RasterConstantData settings = new RasterConstantData
                {
                    InterpolationType = (int)RenderData.InterpolationType,
                    TextureMapSize = new Vector2F(description.Width, description.Height),
                    NormalMapSize = new Vector2F(bumpDescription.Width, bumpDescription.Height),
                    IsGrayScale = RenderData.IsGrayScale
                };
                InputAssembler.SetVertexBuffers(2, textureMeshDataContainer.GetTbnVbb());
                _rasterShaderAdapter.SetBumpShadersLayoutSettingsTexture(ref settings, imageSrv,
                    _bumpReaderSurrogateTracker.Surrogate.GetTextureSrv());
            }

            Context.DrawIndexed(textureMeshDataContainer.IndexCount, 0, 0);
        }
    }
}

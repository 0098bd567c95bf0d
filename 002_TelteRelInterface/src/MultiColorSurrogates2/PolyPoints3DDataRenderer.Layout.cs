using System;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.Collections;
using PrimitiveCollectionSurrogates;
using RegistrationTables;
using SharpDX.Direct3D11;

namespace MultiColorSurrogates2
{
    /// <summary>
    /// Суррогат коллекции примитивов с отдельным цветом для каждого экземпляра.
    /// </summary>
    internal class MultiColorSurrogate : PrimitiveCollectionSurrogate
    {
        private readonly MultiColorPrimitiveCollection _multiColorPrimitiveCollection;

        private (bool initialized, VertexBufferBinding vertexBufferBinding) _colorVertexBufferBinding;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsInstanced() => _multiColorPrimitiveCollection.IsOpaque;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ref VertexBufferBinding GetVertexBinding()
        {
            if (!_colorVertexBufferBinding.initialized)
            {
                Color4[] colors = _multiColorPrimitiveCollection.Colors;
                SharpDX.Color4[] convertedColors = new SharpDX.Color4[colors.Length];
                for (int i = 0; i < colors.Length; i++)
                    convertedColors[i] = colors[i].ToColor4();
                _colorVertexBufferBinding.vertexBufferBinding = SharpdxExt.CreateVbb(Device, convertedColors);
                _colorVertexBufferBinding.initialized = true;
            }
            return ref _colorVertexBufferBinding.vertexBufferBinding;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IDisposable BindTracker(IPresentationTracker presentationTracker)
        {
            return new BaseRedrawTracker(_multiColorPrimitiveCollection, RegistrationTable.MergedRedrawNames, presentationTracker);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiColorSurrogate(MultiColorPrimitiveCollection multiColorPrimitiveCollection, SurrogateCreationArg surrogateCreationArg)
            : base(multiColorPrimitiveCollection, surrogateCreationArg)
        {
            _multiColorPrimitiveCollection = multiColorPrimitiveCollection;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override IDisposable CreateTracker(BasePrimitiveCollection basePrimitiveCollection)
        {
            return new SurrogateTracker<MultiColorSurrogate, BasePrimitiveCollection>(this, RegistrationTable.HandlerByKey);
        }

        /// <summary>
        /// Освобождает буфер цветов, чтобы он был создан заново при следующей отрисовке.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseColorBuffer()
        {
            SharpdxExt.DisposeAndNullBuffer(ref _colorVertexBufferBinding.vertexBufferBinding);
            _colorVertexBufferBinding.initialized = false;
        }
    }
}

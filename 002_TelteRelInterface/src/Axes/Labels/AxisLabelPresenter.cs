/*
 * Keeps the textures for one axis's title and tick labels in step with that axis's settings. A
 * subclass asks UpdateTitle and UpdateTickLabel whether text, color, font or tick format changed,
 * builds tick textures with CreateNumericTexture and passes the finished array to SetTextures. The
 * presenter owns each texture it stores: replacing the title or the tick array disposes the
 * previous ones, and Dispose frees what remains along with the vertex caches.
 */
namespace Axes.Labels
{
    using global::SharpDX.Direct3D11;
    using System;

    using TelteRel.Core.BaseTypes.BaseUtilTypes;
    using TelteRel.Core.DataManagement;
    using TelteRel.Core.Presenters.Basic;
    using TelteRel.Interface.AxesData.Axes3D;
    using TelteRel.Interface.PresentationData;
    using TelteRel.Interface.Data;


    internal abstract class AxisLabelPresenter<T> : IDisposable where T : Axis3D
    {
        /// <summary>
        /// The two labels are reused across updates and also serve as the record of the last
        /// applied settings, so comparing them with the axis reveals what changed.
        /// </summary>
        private readonly Label _axisTitleLabel;
        private readonly Label _ticksLabel;
        private readonly LabelTextureCreator _labelTextureCreator;

        private readonly SingleColorVbbCache _positionVbbCache;
        private readonly VertexBufferBindingCache<Vector3F> _vbbTitleCache;
        private VertexBufferBinding _axisTitleVbb;
        private TextureForDrawing[] _ticksTextures;
        private TextureForDrawing _axisTitleTexture;

        /// <summary>
        /// Last numeric format seen by UpdateTickLabel; a change in it alone marks the tick labels
        /// dirty.
        /// </summary>
        private string _tick;
        private FontDescription _lastAxisTitleLabelFont;


        protected AxisLabelPresenter(ChartCore chartCore)
        {
            _axisTitleLabel = new Label { FontColor = Colors.Black, FontSize = 14, FontFamily = "Arial", Background = Colors.Transparent, BorderThickness = 0, MarkerRadius = 0 };
            _ticksLabel = new Label { FontColor = Colors.Black, FontSize = 14, FontFamily = "Arial", Background = Colors.Transparent, BorderThickness = 0, MarkerRadius = 0 };
            _labelTextureCreator = chartCore.ShaderAdaptersManager.LabelShaderAdapter.TextureCreator;
            var d = chartCore.RenderCore.Device;
            _vbbTitleCache = new VertexBufferBindingCache<Vector3F>(d);
            _positionVbbCache = new SingleColorVbbCache(d);
        }

        public virtual void Dispose()
        {
            _positionVbbCache.Dispose();
            _vbbTitleCache.Dispose();
            _axisTitleTexture.TextureResource?.Dispose();
            FreeTicksTextures();
        }

        /// <summary>
        /// Returned by reference so callers read the live field, not a copy that a later
        /// UpdateTitle would leave pointing at a disposed texture.
        /// </summary>
        public ref TextureForDrawing GetTitleTextureRef() => ref _axisTitleTexture;
        public TextureForDrawing[] GetTextures() => _ticksTextures;


        public ref VertexBufferBinding GetVerticesRef() => ref _axisTitleVbb;

        /// <summary>
        /// All checks run even after one finds a change, so every setting is synced in a single
        /// call; true means a new title texture was built, e.g. changing only the color re-renders
        /// the same text.
        /// </summary>
        public bool UpdateTitle(T axis)
        {
            bool isDirty = false;

            if (_axisTitleLabel.Text != axis.Title)
            {
                _axisTitleLabel.Text = axis.Title;
                isDirty = true;
            }

            if (_axisTitleLabel.FontColor != axis.TitleLabelColor)
            {
                _axisTitleLabel.FontColor = axis.TitleLabelColor;
                isDirty = true;
            }

            var titleFont = axis.TitleLabelFont;
            if (!_lastAxisTitleLabelFont.Equals(axis.TitleLabelFont))
            {
                _axisTitleLabel.FontFamily = titleFont.FontFamily;
                _axisTitleLabel.FontSize = titleFont.Size;
                _axisTitleLabel.IsBold = titleFont.IsBold;
                _lastAxisTitleLabelFont = axis.TitleLabelFont;
                isDirty = true;
            }

            if (isDirty)
            {
                // Releasing the old texture first keeps each title change from leaking a GPU
                // resource.
                _axisTitleTexture.TextureResource?.Dispose();
                _axisTitleTexture = _labelTextureCreator.CreateTexture(_axisTitleLabel).Value;
                return true;
            }

            return false;
        }

        protected void SetVertices(Vector3F[] points)
        {
            _axisTitleVbb = _vbbTitleCache.UpdateVertices(points);
        }

        protected void SetTextures(TextureForDrawing[] textures)
        {
            // The previous array is disposed before the new one is stored, so callers must pass a
            // fresh array rather than the one already held.
            FreeTicksTextures();
            _ticksTextures = textures;
        }

        /// <summary>
        /// The new texture is not tracked here until it is handed to SetTextures. Formatting
        /// follows the current culture, so 1.5 with "0.00" gives "1.50" or "1,50".
        /// </summary>
        protected void CreateNumericTexture(double tick, string numericTickFormat, out TextureForDrawing currentTextureObj)
        {
            _ticksLabel.Text = tick.ToString(numericTickFormat);
            currentTextureObj = _labelTextureCreator.CreateTexture(_ticksLabel).Value;
        }

        protected bool UpdateTickLabel(T axis, string numFormat)
        {
            bool CheckState(Label ticksLabel)
            {
                bool isDirty = false;
                if (ticksLabel.FontFamily != axis.TickLabelFont.FontFamily)
                {
                    isDirty = true;
                    ticksLabel.FontFamily = axis.TickLabelFont.FontFamily;
                }
                if (ticksLabel.FontSize != axis.TickLabelFont.Size)
                {
                    isDirty = true;
                    ticksLabel.FontSize = axis.TickLabelFont.Size;
                }
                if (ticksLabel.FontColor != axis.TickLabelColor)
                {
                    isDirty = true;
                    ticksLabel.FontColor = axis.TickLabelColor;
                }

                if (_tick != numFormat)
                {
                    isDirty = true;
                    _tick = numFormat;
                }

                return isDirty;
            }
            return CheckState(_ticksLabel);
        }


        /// <summary>
        /// Clearing the field stops a later Dispose or SetTextures from disposing the same textures
        /// twice.
        /// </summary>
        private void FreeTicksTextures()
        {
            if (_ticksTextures == null) return;
            foreach (var ticksTexture in _ticksTextures)
            {
                ticksTexture.TextureResource?.Dispose();
            }
            _ticksTextures = null;
        }
    }
}

/*
 * Holds one cached title texture for an axis and rebuilds it only when the title text, color or
 * font differ from the values seen last. UpdateTitle syncs the shared Label with the axis and, on
 * any change, replaces the texture. CachedTextureRef gives callers the current texture, and
 * Dispose releases it.
 */
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Basic;
using TelteRel.Interface.AxesData.Axes3D;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;

namespace AxisTitleLabels
{
    internal class AxisTitleLabel
    {
        private readonly LabelTextureCreator _LabelTextureCreator;
        private readonly Label _Label;
        private FontDescription _TitleLabelFontCashDescription;
        private TextureForDrawing? _TitleTextureCashDescription;

        public AxisTitleLabel(ChartCore chartCore)
        {
            _Label = new Label()
            {
                FontColor = Colors.Black,
                FontSize = 14f,
                FontFamily = Label.DefaultFontFamily,
                Background = Colors.Transparent,
                BorderThickness = 0,
                MarkerRadius = 0,
            };

            _LabelTextureCreator = chartCore.ShaderAdaptersManager.LabelShaderAdapter.TextureCreator;
        }

        /// <summary>
        /// Returns a reference to the field itself, so callers always see the texture from the
        /// latest rebuild. It is null until the first call that finds a change.
        /// </summary>
        public ref TextureForDrawing? CachedTextureRef() => ref _TitleTextureCashDescription;

        public bool UpdateTitle(Axis3D axis)
        {
            bool settingsHasBeenChange = false;
            if (_Label.Text != axis.Title)
            {
                _Label.Text = axis.Title;
                settingsHasBeenChange = true;
            }
            if (_Label.FontColor != axis.TitleLabelColor)
            {
                _Label.FontColor = axis.TitleLabelColor;
                settingsHasBeenChange = true;
            }

            var titleLabelFont = axis.TitleLabelFont;
            // The font is compared as one description against the cached copy. When they differ,
            // the family, size and bold flag are all copied.
            if (!_TitleLabelFontCashDescription.Equals(axis.TitleLabelFont))
            {
                _Label.FontFamily = titleLabelFont.FontFamily;
                _Label.FontSize = titleLabelFont.Size;
                _Label.IsBold = titleLabelFont.IsBold;
                _TitleLabelFontCashDescription = axis.TitleLabelFont;
                settingsHasBeenChange = true;
            }

            if (settingsHasBeenChange)
            {
                // The old texture is released before it is replaced, so only one title texture is
                // held at a time.
                _TitleTextureCashDescription?.TextureResource?.Dispose();
                _TitleTextureCashDescription = _LabelTextureCreator.CreateTexture(_Label);

                // True tells the caller that the texture was replaced.
                return true;
            }

            return false;
        }

        public virtual void Dispose()
        {
            _TitleTextureCashDescription?.TextureResource?.Dispose();
        }
    }
}

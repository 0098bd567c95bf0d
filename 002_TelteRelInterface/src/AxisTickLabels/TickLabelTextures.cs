/*
 * Turns numeric tick values into label textures, one per tick, by reusing a single Label whose
 * style is copied from an axis. UpdateLabelStyle copies the axis font, color and format and
 * reports whether any of them changed, but it does not rebuild textures; the caller does that with
 * CreateTextures. CreateTextures first releases the previous set, so this object owns the textures
 * in TicksTextures until the next CreateTextures or Dispose.
 */
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Basic;
using TelteRel.Interface.AxesData.Axes3D;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.Data;
using Localization;

namespace AxisTickLabels
{
    internal class TickLabelTextures
    {
        private readonly LabelTextureCreator _LabelTextureCreator;
        private readonly Label _Label;
        private TextureForDrawing[] _TicksTextures;
        private string _LabelFormat;

        public TextureForDrawing[] TicksTextures => _TicksTextures;

        public TickLabelTextures(ChartCore chartCore)
        {
            _Label = new Label()
            {
                FontColor = Colors.Black,
                FontSize = 14f,
                FontFamily = StringTable.GetString(8062),
                Background = Colors.Transparent,
                BorderThickness = 0,
                MarkerRadius = 0,
            };

            _LabelTextureCreator = chartCore.ShaderAdaptersManager.LabelShaderAdapter.TextureCreator;
        }

        /// <summary>
        /// Each of the four settings is compared and copied on its own, so the result is true if
        /// any one differs. For example, if only the format goes from null to "F2", the method
        /// returns true.
        /// </summary>
        public bool UpdateLabelStyle(Axis3D axis)
        {
            bool settingsHasBeenChange = false;

            if (_Label.FontFamily != axis.TickLabelFont.FontFamily)
            {
                settingsHasBeenChange = true;
                _Label.FontFamily = axis.TickLabelFont.FontFamily;
            }
            if (_Label.FontSize != axis.TickLabelFont.Size)
            {
                settingsHasBeenChange = true;
                _Label.FontSize = axis.TickLabelFont.Size;
            }
            if (_Label.FontColor != axis.TickLabelColor)
            {
                settingsHasBeenChange = true;
                _Label.FontColor = axis.TickLabelColor;
            }
            if (_LabelFormat != axis.TickLabelFormat)
            {
                settingsHasBeenChange = true;
                _LabelFormat = axis.TickLabelFormat;
            }

            return settingsHasBeenChange;
        }

        /// <summary>
        /// ticks must point to at least ticksCount doubles. A count of zero leaves an empty array
        /// rather than null.
        /// </summary>
        public unsafe void CreateTextures(double* ticks, int ticksCount)
        {
            // Releases the textures from the previous call before the array is replaced.
            Dispose();

            TextureForDrawing[] ticksTextures = new TextureForDrawing[ticksCount];
            for (int i = 0; i < ticksCount; i++)
            {
                double tick = ticks[i];
                CreateTexture(tick, out ticksTextures[i]);
            }

            _TicksTextures = ticksTextures;
        }

        public virtual void Dispose()
        {
            var ticksTextures = _TicksTextures;
            if (ticksTextures != null)
            {
                for (int i = 0; i < ticksTextures.Length; i++)
                {
                    ticksTextures[i].TextureResource?.Dispose();
                }
                // Setting the field to null keeps a second Dispose from releasing the same
                // textures twice, and TicksTextures reads null until CreateTextures runs again.
                _TicksTextures = null;
            }
        }

        private void CreateTexture(double tick, out TextureForDrawing texture)
        {
            // The shared _Label is rewritten for every tick, so textures must be created one at a
            // time. A null format falls back to the general "G" format.
            _Label.Text = tick.ToString(_LabelFormat);
            texture = _LabelTextureCreator.CreateTexture(_Label).Value;
        }
    }
}

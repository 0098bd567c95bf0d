/*
 * A plotted series with a position/mask reader plus line and marker colors, layered on the
 * pattern, marker and thickness settings from SeriesBase. The reader raises changing and changed
 * notifications, while the colors raise only a changed notification.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;

namespace TelteRel.Interface.PresentationData
{
    public class Series : SeriesBase
    {
        PositionMaskDataReader reader;

        /// <summary>
        /// Markers start red and the line starts black.
        /// </summary>
        Color4 markerColor = RedColor;

        Color4 color = BlackColor;

        /// <summary>
        /// These statics are set by the type initializer before any instance exists, so the
        /// instance initializers above can read them even though they appear later in the class.
        /// </summary>
        static readonly Color4 RedColor = Colors.Red;

        static readonly Color4 BlackColor = Colors.Black;

        public PositionMaskDataReader Reader
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => reader;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                if (ReferenceEquals(reader, value)) return;

                // Raised before the swap, so listeners can still reach the outgoing reader.
                OnPropertyChanging();
                reader = value;
                OnPropertyChanged();

            }
        }

        public Color4 MarkerColor
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => markerColor;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                // Color4 equality decides whether to notify, so assigning an equal color raises
                // nothing.
                if (markerColor == value) return;
                markerColor = value;
                OnPropertyChanged();
            }
        }

        public Color4 Color
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => color;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                if (color == value) return;
                color = value;
                OnPropertyChanged();
            }
        }
    }
}

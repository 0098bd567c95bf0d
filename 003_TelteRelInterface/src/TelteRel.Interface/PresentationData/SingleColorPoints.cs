/*
 * Pairs a PositionMaskDataReader with a single point color, black by default, and raises
 * notifications when either changes.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.PresentationData.BaseTypes;


namespace TelteRel.Interface.PresentationData
{
    public class SingleColorPoints : RenderData, ISingleColorOwner
    {
        private static readonly Color4 defaultColor = Colors.Black;

        private PositionMaskDataReader reader;
        public PositionMaskDataReader Reader
        {
            get => reader;
            set
            {
                // Casting both sides to object forces a reference comparison that bypasses any ==
                // defined on the reader type, so a different instance with equal contents still
                // counts as a change.
                if ((object)reader == (object)value)
                {
                    return;
                }
                OnPropertyChanging(nameof(Reader));
                reader = value;
                OnPropertyChanged(nameof(Reader));
            }
        }

        private Color4 color;
        public Color4 Color
        {
            get => color;
            set
            {
                if (color == value)
                {
                    return;
                }
                // Unlike Reader, no OnPropertyChanging call precedes this write.
                color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        public SingleColorPoints()
        {
            color = defaultColor;
        }
    }
}

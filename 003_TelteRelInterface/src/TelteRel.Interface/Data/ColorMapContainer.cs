/*
 * Holds a color map and an optional value range, announcing changes to each through the base
 * class's notification methods.
 */
namespace TelteRel.Interface.Data
{
    public class ColorMapContainer : BaseNotifyProperty
    {
        private ColorMap _colorMap;
        public ColorMap ColorMap
        {
            get { return _colorMap; }
            set
            {
                // Reassigning an equal map raises no notifications.
                if (_colorMap == value)
                    return;

                OnPropertyChanging(nameof(ColorMap));

                _colorMap = value;

                OnPropertyChanged(nameof(ColorMap));
            }
        }

        private OneAxisBounds? _valueRange;
        public OneAxisBounds? ValueRange
        {
            get { return _valueRange; }
            set
            {
                // Unlike ColorMap, this setter raises no changing event and does not compare
                // values, so every assignment raises PropertyChanged.
                _valueRange = value;

                OnPropertyChanged(nameof(ValueRange));
            }
        }

    }
}

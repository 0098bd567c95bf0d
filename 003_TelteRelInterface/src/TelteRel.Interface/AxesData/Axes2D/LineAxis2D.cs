/*
 * Extends Axis2D with three minor tick counts, one each for segments labelled 10, 5 and 2, which
 * default to 10, 5 and 2. Each setter ignores a value equal to the stored one and otherwise stores
 * it and raises the inherited change notification.
 */
namespace TelteRel.Interface.AxesData.Axes2D
{
    public class LineAxis2D : Axis2D
    {
        private int _countMinorTicksOnSegment10;
        private int _countMinorTicksOnSegment5;
        private int _countMinorTicksOnSegment2;

        /// <summary>
        /// Defaults are written to the fields directly, so construction raises no change events.
        /// </summary>
        public LineAxis2D()
        {
            _countMinorTicksOnSegment10 = 10;
            _countMinorTicksOnSegment5 = 5;
            _countMinorTicksOnSegment2 = 2;
        }

        public int CountMinorTicksOnSegment10
        {
            get { return _countMinorTicksOnSegment10; }
            set
            {
                // Counts are stored as given, with no check for zero or negative values.
                if (_countMinorTicksOnSegment10 == value)
                    return;
                _countMinorTicksOnSegment10 = value;
                
                OnPropertyChanged(nameof(CountMinorTicksOnSegment10));
            }
        }

        public int CountMinorTicksOnSegment5
        {
            get { return _countMinorTicksOnSegment5; }
            set
            {
                if (_countMinorTicksOnSegment5 == value)
                    return;
                _countMinorTicksOnSegment5 = value;
                
                OnPropertyChanged(nameof(CountMinorTicksOnSegment5));
            }
        }

        public int CountMinorTicksOnSegment2
        {
            get { return _countMinorTicksOnSegment2; }
            set
            {
                if (_countMinorTicksOnSegment2 == value)
                    return;
                _countMinorTicksOnSegment2 = value;
                
                OnPropertyChanged(nameof(CountMinorTicksOnSegment2));
            }
        }
    }
}

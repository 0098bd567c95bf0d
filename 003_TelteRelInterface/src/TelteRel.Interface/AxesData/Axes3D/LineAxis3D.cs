using System.Linq;
using System.Xml.Serialization;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData.Axes3D
{
    /// <summary>
    /// Represents settings of the double sided Cartesian axis.
    /// </summary>
    public class LineAxis3D : Axis3D
    {
        private int _titlePixelOffset;

        /// <summary>
        /// Gets or sets a shift in pixels from axis line to title picture.
        /// </summary>
        public int TitlePixelOffset
        {
            get { return _titlePixelOffset; }
            set
            {
                if (_titlePixelOffset == value)
                    return;
                _titlePixelOffset = value;
                OnPropertyChanged("TitlePixelOffset");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineAxis3D"/> class.
        /// </summary>
        public LineAxis3D() : base()
        {
            // Base constructors have already set the enlarged title font. The cast truncates, so
            // size 14.5 gives 14 + 3 = 17. Later font changes do not update this offset.
            _titlePixelOffset = (int)TitleLabelFont.Size + 3;
        }
    }
}

using System.Xml.Serialization;
using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Interface.AxesData.Axes3D
{
    /// <summary>
    /// Represents settings of the axis.
    /// </summary>
    public class Axis3D : AxisBase
    {
        /// <summary>
        /// Default tick marks number.
        /// </summary>
        public const int DefaultTickCount = 5;
        private int _tickCount;
        private bool _tickLabelsVisible;

        /// <summary>
        /// Gets the default title font.
        /// </summary>
        /// <returns></returns>
        public static FontDescription GetDefaultTitleLabelFont()
        {
            // Returns a new font on each call, using Label.DefaultFontFamily, bold, sized from
            // DefaultTitleLabelFont (system size + 2) plus 3. For example, system size 9 gives 14.
            return new FontDescription(Label.DefaultFontFamily, DefaultTitleLabelFont.Size + 3, true);
        }

        /// <summary>
        /// Gets or sets a number of labels of titled axis.
        /// </summary>
        public int TickCount
        {
            get { return _tickCount; }
            set
            {
                // Any int is stored. No range is enforced, so zero or negative counts pass
                // through.
                if (_tickCount == value)
                    return;
                _tickCount = value;
                OnPropertyChanged("TickCount");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether tick labels shouldbe visible.
        /// </summary>
        public bool TickLabelsVisible
        {
            get { return _tickLabelsVisible; }
            set { SetProperty(ref _tickLabelsVisible, value, "TickLabelsVisible"); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Axis3D"/> class.
        /// </summary>
        public Axis3D() : base()
        {
            _tickCount = DefaultTickCount;
            _tickLabelsVisible = true;
            // This goes through the setter after AxisBase seeded the default title font. Derived
            // constructors such as LineAxis3D read this enlarged font.
            TitleLabelFont = GetDefaultTitleLabelFont();
        }
    }
}

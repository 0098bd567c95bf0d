using TelteRel.Interface.AxesData.Common;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.AxesData.Axes3D
{
    /// <summary>
    /// Represents axis for angular space coordinates.
    /// </summary>
    public class AngleAxis3D : Axis3D
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AngleAxis3D"/> class.
        /// </summary>
        public AngleAxis3D() : base()
        {
            // The three identical sections cover positive, negative and zero values, so negatives
            // print without a minus sign. The degree sign is escaped, and at most two decimals are
            // shown.
            TickLabelFormat = "H0.##\\°;H0.##\\°;H0.##\\°";
        }
    }
}

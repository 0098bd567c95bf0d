/*
 * Positions a plane section by an origin and a normal, with the normal starting along +Z. Each
 * assignment calls NotifySectionChanged, even when the value is unchanged, so the subclass can
 * rebuild outline and fill through OnSectionChanged. Only then is the property notification
 * raised.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData.Widget
{
    /// <summary>
    /// Describes a plane section with outline and color fill, uses normal based positioning.
    /// </summary>
    public abstract class VisualPlaneNormalSection : VisualPlaneSectionBase, IPlaneSection
    {
        private Vector3F _origin;
        private Vector3F _normal;

        public Vector3F Origin
        {
            get
            {
                return _origin;
            }
            set
            {
                _origin = value;
                NotifySectionChanged();
                OnPropertyChanged(nameof(Origin));
            }
        }

        public Vector3F Normal
        {
            get
            {
                return _normal;
            }

            set
            {
                // The normal is stored at unit length, so (0,0,5) is kept as (0,0,1).
                value = value.GetNormalized();
                _normal = value;
                NotifySectionChanged();
                OnPropertyChanged(nameof(Normal));
            }
        }

        protected VisualPlaneNormalSection() => _normal = Vector3F.UnitZ;
    }
}

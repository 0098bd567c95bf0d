/*
 * Holds camera view settings shared by view resolvers: default paddings around the view and
 * per-axis view constraints. Paddings start at zero on every side, and constraints keep their
 * type's default until assigned.
 */
using TelteRel.Interface.AxesData;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.CameraView.ViewManagement
{
    public class BaseViewOptions
    {
        private CameraViewPaddings _defaultViewPaddings;
        private Vector3<ViewConstrains> _constrains;

        public CameraViewPaddings DefaultViewPaddings
        {
            get { return _defaultViewPaddings; }
            set
            {
                _defaultViewPaddings = value;
            }
        }

        public Vector3<ViewConstrains> Constrains
        {
            get { return _constrains; }
            set
            {
                _constrains = value;
            }
        }

        public BaseViewOptions()
        {
            // Four zero values, so a view built from these options adds no padding unless a caller
            // replaces it.
            _defaultViewPaddings = new CameraViewPaddings(0f, 0f, 0f, 0f);
        }
    }
}

/*
 * Holds three adjustable multipliers for how strongly pan, scale and rotation respond, each
 * starting at 1. Each one raises a property-change notification only when it is set to a different
 * value. The Range and Display attributes carry limits of 0.2 to 2 and descriptive text for
 * validation or generated editors, while the setters themselves do not check the range.
 */
using System.ComponentModel.DataAnnotations;

namespace TelteRel.Interface.PresentationData.Widget
{
    public class SensitivityOptions : BaseNotifyProperty
    {
        /// <summary>
        /// A constant so that the same text can serve as the Display description attribute.
        /// </summary>
        public const string PanComment =
            "Pan motion multiplier (where 1 corespond to the snapping data to cursor).";

        private float panFactor;

        [Range(0.2f, 2)]
        [Display(Name = "Pan factor", Description = PanComment)]
        public float PanFactor
        {
            get => panFactor;
            set
            {
                if (panFactor == value) return;
                panFactor = value;
                OnPropertyChanged(nameof(PanFactor));
            }
        }


        public const string ScaleComment =
            "Scale multiplier (1 corresonds to 1 percent of scale changing per each percent of distance chngeing).";

        private float scaleFactor;

        [Range(0.2f, 2)]
        [Display(Name = "Scale factor", Description = ScaleComment)]
        public float ScaleFactor
        {
            get => scaleFactor;
            set
            {
                if (scaleFactor == value) return;
                scaleFactor = value;
                OnPropertyChanged(nameof(ScaleFactor));
            }
        }


        public const string RotationComment =
            "Rotaion multiplier (1 corresonds to 1 radian per each unit ditance along tangential vector).";

        private float rotationFactor;

        [Range(0.2f, 2)]
        [Display(Name = "Rotation factor", Description = RotationComment)]
        public float RotationFactor
        {
            get => rotationFactor;
            set
            {
                if (rotationFactor == value) return;
                rotationFactor = value;
                OnPropertyChanged(nameof(RotationFactor));
            }
        }

        /// <summary>
        /// The fields are assigned directly, so construction raises no change notifications.
        /// </summary>
        public SensitivityOptions()
        {
            panFactor = 1;
            scaleFactor = 1;
            rotationFactor = 1;
        }
    }
}

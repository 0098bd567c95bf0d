/*
 * Abstract base for line render data holding a color, a strip flag, a drawing thickness and an
 * optional picking thickness. Each setter skips equal values and then calls OnPropertyChanged. The
 * constructor starts every line red, with strip on and thickness 1.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;


namespace TelteRel.Interface.PresentationData
{
    public abstract class LineBase : RenderData, ISingleColorOwner
    {
        private static readonly Color4 defaultColor = Colors.Red;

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
                color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        private bool strip;
        public bool Strip
        {
            get => strip;
            set
            {
                if (strip == value)
                {
                    return;
                }
                strip = value;
                OnPropertyChanged(nameof(Strip));
            }
        }

        private float thickness;
        public float Thickness
        {
            get => thickness;
            set
            {
                // This is an exact float comparison: assigning 1.0f twice returns early, but NaN
                // never equals NaN, so repeated NaN assignments always notify.
                if (thickness == value)
                {
                    return;
                }
                thickness = value;
                OnPropertyChanged(nameof(Thickness));
            }
        }

        private float? pickingThickness;
        public float? PickingThickness
        {
            get => pickingThickness;
            set
            {
                // In a lifted nullable comparison, null to null returns early, while null to any
                // value, or a value back to null, notifies.
                if (pickingThickness == value)
                {
                    return;
                }
                pickingThickness = value;
                OnPropertyChanged(nameof(PickingThickness));
            }
        }

        /// <summary>
        /// Fields are written directly, so constructing a line raises no change notifications.
        /// </summary>
        protected LineBase()
        {
            color = defaultColor;
            strip = true;
            thickness = 1.0f;
        }
    }
}

/*
 * Wraps another RenderData item with a pixel size and an optional maximum scaling, both of which
 * notify on change. Both constructors start the pixel size at 100.
 */
using TelteRel.Interface.PresentationData.BaseTypes;
using System;


namespace TelteRel.Interface.PresentationData
{
    public class Marker : RenderData
    {
        private RenderData renderData;
        public RenderData RenderData
        {
            get => renderData;
            // Only derived types can replace the wrapped item, and this setter raises no
            // notification.
            protected set => renderData = value;
        }

        private Int32 pixelSize;
        public Int32 PixelSize
        {
            get => pixelSize;
            set
            {
                if (pixelSize == value)
                {
                    return;
                }
                pixelSize = value;
                OnPropertyChanged(nameof(PixelSize));
            }
        }

        private float? maxScaling;
        public float? MaxScaling
        {
            get => maxScaling;
            set
            {
                if (maxScaling == value)
                {
                    return;
                }
                maxScaling = value;
                OnPropertyChanged(nameof(MaxScaling));
            }
        }

        /// <summary>
        /// The wrapped item is stored as passed, including null.
        /// </summary>
        public Marker(RenderData renderData)
        {
            pixelSize = 100;

            RenderData = renderData;
        }

        /// <summary>
        /// Leaves RenderData null for a derived class to assign through the protected setter.
        /// </summary>
        protected Marker()
        {
            pixelSize = 100;
        }
    }
}

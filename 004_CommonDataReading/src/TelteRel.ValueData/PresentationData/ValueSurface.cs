using System;
using System.Runtime.CompilerServices;
using TelteRel.Core;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.UtilityTypes;
using TelteRel.ValueData.DataReaders;

namespace TelteRel.ValueData.PresentationData
{
    /// <summary>
    /// Interface that describes drawable surface.
    /// </summary>
    public class ValueSurface : RenderData, IColorHighlightable, IColorMapOwner
    {
        /// <summary>
        /// ColorMapContainer that maps value to color.
        /// </summary>
        private ColorMapContainer colorMapContainer;

        /// <summary>
        /// Presentation type of this surface.
        /// </summary>
        private ValueSurfacePresentationType presentationType;

        /// <summary>
        /// Transparency of this surface.
        /// </summary>
        private float opacity;

        /// <summary>
        /// DataReader of this surface.
        /// </summary>
        private ValueSurfaceDataReader reader;

        /// <summary>
        /// Shining properties of this surface during rendering.
        /// </summary>
        private RenderMaterial material;

        /// <summary>
        /// Constructs default instance of this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ValueSurface()
            : base()
        {
            // Created here so that ColorMapContainer is not null on a new instance. It stays
            // non-null until a caller assigns null.
            this.colorMapContainer = new ColorMapContainer();
            // 1 is fully opaque. It is the top of the 0..1 range that the Opacity setter allows.
            this.opacity = 1f;
            this.material = RenderMaterial.DefaultRenderMaterial;
        }

        /// <summary>
        /// ColorMapContainer that maps value to color.
        /// </summary>
        public ColorMapContainer ColorMapContainer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return colorMapContainer;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning the same value again raises neither the Changing nor the Changed
                // notification.
                if (colorMapContainer == value)
                {
                    return;
                }
                // Changing is raised while the old container is still set, so listeners can read
                // it before it is replaced. Only ColorMapContainer and Reader raise Changing.
                this.OnPropertyChanging(nameof(ColorMapContainer));
                colorMapContainer = value;
                this.OnPropertyChanged(nameof(ColorMapContainer));
            }
        }

        /// <summary>
        /// Color with which primitive will highlight itself in selection mode.
        /// </summary>
        private Color4? highlightColor;

        /// <summary>
        /// Color with which primitive will highlight itself in selection mode.
        /// </summary>
        public Color4? HighlightColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return highlightColor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Two nulls compare equal, so clearing an already cleared highlight raises
                // nothing. Null means no highlight color is set.
                if (highlightColor == value)
                {
                    return;
                }
                highlightColor = value;
                this.OnPropertyChanged(nameof(HighlightColor));
            }
        }

        /// <summary>
        /// Gets presentation type of this surface.
        /// </summary>
        public ValueSurfacePresentationType PresentationType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return presentationType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (presentationType == value)
                {
                    return;
                }
                presentationType = value;
                this.OnPropertyChanged(nameof(PresentationType));
            }
        }

        /// <summary>
        /// Gets transparency of this surface.
        /// </summary>
        public float Opacity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return opacity;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The range check runs before the equality check, so an out-of-range value throws
                // even when nothing would change. Both ends are allowed: 0 and 1 are accepted.
                if (value < 0f || value > 1f)
                {
                    throw new ArgumentException(nameof(Opacity));
                }
                if (opacity == value)
                {
                    return;
                }
                // The field is updated before Changed is raised, so handlers read the new opacity.
                opacity = value;
                this.OnPropertyChanged(nameof(Opacity));
            }
        }

        /// <summary>
        /// Gets DataReader of this surface.
        /// </summary>
        public ValueSurfaceDataReader Reader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return reader;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (reader == value)
                {
                    return;
                }
                // Raised before the swap so listeners can still reach the old reader.
                this.OnPropertyChanging(nameof(Reader));
                reader = value;
                this.OnPropertyChanged(nameof(Reader));
            }
        }

        /// <summary>
        /// Gets shining properties of this surface during rendering.
        /// </summary>
        public RenderMaterial Material
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return material;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (material == value)
                {
                    return;
                }
                material = value;
                this.OnPropertyChanged(nameof(Material));
            }
        }
    }
}

/*
 * Base for raster render data: highlight, grayscale, opacity, material, bump reader, interpolation
 * and texture geometry settings. Each setter skips the notification when the value is unchanged.
 * Value-typed settings raise only a changed notification. The reader and geometry settings also
 * raise a changing notification before the field is replaced.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.Geometry;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.UtilityTypes;

namespace TelteRel.Interface.PresentationData
{
    public abstract class RasterDataBase : RenderData
    {
        /// <summary>
        /// Null means no highlight color is set. Nullable equality treats two nulls as equal, so
        /// clearing an already clear highlight raises nothing.
        /// </summary>
        Color4? highlightColor;

        bool isGrayScale;

        float opacity;

        RenderMaterial material;

        RasterImage2DReader bumpReader;

        RasterDataInterpolationType interpolationType;

        TextureGeometry geometry;

        public Color4? HighlightColor
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => highlightColor;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                if (highlightColor == value) return;
                highlightColor = value;
                OnPropertyChanged();
            }
        }

        public bool IsGrayScale
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => isGrayScale;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                if (isGrayScale == value) return;
                isGrayScale = value;
                OnPropertyChanged();
            }
        }

        public float Opacity
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => opacity;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                // The range check runs before the equality check, so values outside 0 to 1 always
                // throw. Both ends are allowed, and 0.5 is stored while 1.5 throws.
                if (value < 0 || value > 1)
                    throw new System.ArgumentException();
                if (opacity == value) return;
                opacity = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts fully opaque with the default material and linear interpolation. Highlight,
        /// grayscale, bump reader and geometry keep their default values of null, false or zero.
        /// </summary>
        protected RasterDataBase()
        {
            opacity = 1;
            material = RenderMaterial.DefaultRenderMaterial;
            interpolationType = RasterDataInterpolationType.Linear;
        }

        public RenderMaterial Material
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => material;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                // Compared by reference, so an equal but separate material instance still raises a
                // change. Unlike BumpReader and Geometry, no changing notification is raised
                // first.
                if (ReferenceEquals(material, value)) return;
                material = value;
                OnPropertyChanged();
            }
        }

        public RasterImage2DReader BumpReader
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => bumpReader;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                if (ReferenceEquals(bumpReader, value)) return;

                // The changing notification fires while the old reader is still in place, so
                // listeners can still reach it.
                OnPropertyChanging();
                bumpReader = value;
                OnPropertyChanged();
            }
        }

        public RasterDataInterpolationType InterpolationType
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => interpolationType;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                if (interpolationType == value) return;
                interpolationType = value;
                OnPropertyChanged();
            }
        }

        public TextureGeometry Geometry
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => geometry;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                if (ReferenceEquals(geometry, value)) return;

                // Same changing-then-changed order as BumpReader, so listeners see the old
                // geometry before it is replaced.
                OnPropertyChanging();
                geometry = value;
                OnPropertyChanged();
            }
        }
    }
}

/*
 * Describes a text label at a 3D position, with font, colors, border, an optional 2D offset, a
 * marker dot and a vertical flag, each setter skipping equal values. Most setters call
 * OnPropertyChanging before the write and OnPropertyChanged after it; Offset, FontFamily and
 * FontSize call only OnPropertyChanged. Defaults come from the system font, read when the type
 * initializes, plus the fixed colors and sizes applied in SetDefaults. GetFontDescription bundles
 * the current family, size and bold flag for callers.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using System;


namespace TelteRel.Interface.PresentationData
{
    public class Label : RenderData
    {
        /// <summary>
        /// Read once when the type initializes; the three font defaults come from three separate
        /// GetSystemFont calls.
        /// </summary>
        public static readonly string DefaultFontFamily = FontDescription.GetSystemFont().FontFamily;
        private static readonly Single DefaultFontSize = FontDescription.GetSystemFont().Size;
        private static readonly Boolean DefaultFontIsBold = FontDescription.GetSystemFont().IsBold;

        private Vector3F position;
        public Vector3F Position
        {
            get => position;
            set
            {
                // Uses Vector3F equality, so an equal vector returns before either notification.
                if (position == value)
                {
                    return;
                }
                OnPropertyChanging(nameof(Position));
                position = value;
                OnPropertyChanged(nameof(Position));
            }
        }

        private Vector2F? offset;

        public Vector2F? Offset
        {
            get => offset;
            set
            {
                // In a nullable comparison two nulls are equal, so clearing an already cleared
                // offset does nothing; a null and a value are unequal.
                if (offset == value)
                {
                    return;
                }
                offset = value;
                OnPropertyChanged(nameof(Offset));
            }
        }

        private String text;
        public String Text
        {
            get => text;
            set
            {
                // String equality compares contents, so assigning an equal but distinct string
                // raises no events.
                if (text == value)
                {
                    return;
                }
                OnPropertyChanging(nameof(Text));
                text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        private Boolean isBold;
        public Boolean IsBold
        {
            get => isBold;
            set
            {
                if (isBold == value)
                {
                    return;
                }
                OnPropertyChanging(nameof(IsBold));
                isBold = value;
                OnPropertyChanged(nameof(IsBold));
            }
        }

        private String fontFamily;
        public String FontFamily
        {
            get => fontFamily;
            set
            {
                if (fontFamily == value)
                {
                    return;
                }
                fontFamily = value;
                OnPropertyChanged(nameof(FontFamily));
            }
        }

        private Single fontSize;
        public Single FontSize
        {
            get => fontSize;
            set
            {
                // This is an exact float comparison, and NaN never equals itself, so assigning NaN
                // again always writes and notifies.
                if (fontSize == value)
                {
                    return;
                }
                fontSize = value;
                OnPropertyChanged(nameof(FontSize));
            }
        }

        private Color4 fontColor;
        public Color4 FontColor
        {
            get => fontColor;
            set
            {
                if (fontColor == value)
                {
                    return;
                }
                OnPropertyChanging(nameof(FontColor));
                fontColor = value;
                OnPropertyChanged(nameof(FontColor));
            }
        }

        private Color4 background;
        public Color4 Background
        {
            get => background;
            set
            {
                if (background == value)
                {
                    return;
                }
                OnPropertyChanging(nameof(Background));
                background = value;
                OnPropertyChanged(nameof(Background));
            }
        }

        private Int32 borderThickness;
        public Int32 BorderThickness
        {
            get => borderThickness;
            set
            {
                if (borderThickness == value)
                {
                    return;
                }
                OnPropertyChanging(nameof(BorderThickness));
                borderThickness = value;
                OnPropertyChanged(nameof(BorderThickness));
            }
        }

        private Color4 borderColor;
        public Color4 BorderColor
        {
            get => borderColor;
            set
            {
                if (borderColor == value)
                {
                    return;
                }
                OnPropertyChanging(nameof(BorderColor));
                borderColor = value;
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        private Color4 markerColor;
        public Color4 MarkerColor
        {
            get => markerColor;
            set
            {
                if (markerColor == value)
                {
                    return;
                }
                OnPropertyChanging(nameof(MarkerColor));
                markerColor = value;
                OnPropertyChanged(nameof(MarkerColor));
            }
        }

        public const Int32 MinMarkerRadius = 0;
        public const Int32 MaxMarkerRadius = 50;

        private Int32 markerRadius;
        public Int32 MarkerRadius
        {
            get => markerRadius;
            set
            {
                if (markerRadius == value)
                {
                    return;
                }
                // The range check runs after the equality check and before any event, so a
                // rejected value leaves the field unchanged and fires nothing; 0 is accepted and
                // -1 throws.
                if (value < MinMarkerRadius)
                {
                    throw new ArgumentOutOfRangeException("MarkerRadius value must be greater than MinMarkerRadius");
                }
                OnPropertyChanging(nameof(MarkerRadius));
                markerRadius = value;
                OnPropertyChanged(nameof(MarkerRadius));
            }
        }

        private Boolean isVertical;
        public Boolean IsVertical
        {
            get => isVertical;
            set
            {
                if (isVertical == value)
                {
                    return;
                }
                OnPropertyChanging(nameof(IsVertical));
                isVertical = value;
                OnPropertyChanged(nameof(IsVertical));
            }
        }

        /// <summary>
        /// Text, font family and font size are written to the fields first, so the FontFamily and
        /// FontSize assignments in SetDefaults find equal values and return early without events.
        /// The other defaults pass through their setters and notify unless they equal the field's
        /// initial value, as IsVertical = false does.
        /// </summary>
        public Label()
        {
            text = "";
            fontFamily = DefaultFontFamily;
            fontSize = DefaultFontSize;
            SetDefaults();
        }

        /// <summary>
        /// Runs the default constructor first, then sets Text and Position through their setters;
        /// an empty labelText matches the "" already stored and raises nothing for Text.
        /// </summary>
        public Label(string labelText, Vector3F position)
          : this()
        {
            Text = labelText;
            Position = position;
        }

        /// <summary>
        /// Builds a new description from the current fields on each call; colors are not part of
        /// it.
        /// </summary>
        public FontDescription GetFontDescription()
        {
            return new FontDescription(fontFamily, fontSize, isBold);
        }

        /// <summary>
        /// Uses the public setters, so MarkerRadius = 2 passes the same range check as any caller's
        /// value.
        /// </summary>
        private void SetDefaults()
        {
            IsBold = DefaultFontIsBold;
            FontFamily = DefaultFontFamily;
            FontSize = DefaultFontSize;
            FontColor = Colors.Black;
            MarkerRadius = 2;
            MarkerColor = Colors.Red;
            BorderColor = Colors.Black;
            BorderThickness = 1;
            Background = Colors.White;
            IsVertical = false;
        }
    }
}

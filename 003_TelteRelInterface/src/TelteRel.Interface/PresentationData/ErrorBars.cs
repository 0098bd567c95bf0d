/*
 * Describes error bars for rendering. ErrorPoint pairs a point with two offsets, and ErrorBars
 * holds an array of them together with color, transparency, offset direction, presentation modes,
 * line thicknesses and dash width. Every setter compares the new value with the stored one and
 * raises OnPropertyChanged only on a real change, so a renderer can react to each property
 * separately. The constructor fills in defaults, while Data stays null and both presentation enums
 * keep their default value until they are set.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
namespace TelteRel.Interface.PresentationData
{
    /// <summary>
    /// An immutable value: all three fields are readonly and only the constructor sets them.
    /// </summary>
    public struct ErrorPoint
    {
        public readonly Vector3F Point;

        public readonly float Offset1;

        public readonly float Offset2;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ErrorPoint(Vector3F point, float offset1, float offset2)
        {
            Point = point;
            Offset1 = offset1;
            Offset2 = offset2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The string interpolation uses the current culture, so the offsets may print with a
            // comma as the decimal separator.
            return $"(point={Point}, offset1={Offset1}, offset2={Offset2})";
        }
    }

    public class ErrorBars : RenderData
    {
        /// <summary>
        /// These static defaults are shared by all instances, and the constructor copies them into
        /// the fields.
        /// </summary>
        private static readonly Color4 DefColor = Colors.Red;

        private static readonly Vector3F DefErrorsOffsetDirection = Vector3F.UnitZ;

        private Color4 _color;

        private float _areaAlphaCoefficient;

        private Vector3F _errorsOffsetDirection;

        private ErrorPoint[] _data;

        private ErrorPresentaionType _errorPresentaionType;
        
        private PresentationType _presentationType;
        
        private float _mainLineThickness;

        private float _secondaryLineThickness;

        private int _errorBarDashWidth;
        
        public Color4 Color
        {
            get => _color;
            set
            {
                if (_color == value)
                {
                    return;
                }

                _color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        public float AreaAlphaCoefficient
        {
            get => _areaAlphaCoefficient;
            set
            {
                // The test is written as negated comparisons so that NaN, for which both
                // comparisons are false, is rejected along with values below 0 or above 1. The
                // range is inclusive, so 0 and 1 are accepted. Validation comes before the
                // equality check, so an invalid value always throws.
                if (!(value >= 0f) || !(value <= 1f))
                {
                    throw new ArgumentException(nameof(AreaAlphaCoefficient));
                }

                if (_areaAlphaCoefficient == value)
                {
                    return;
                }

                _areaAlphaCoefficient = value;
                OnPropertyChanged(nameof(AreaAlphaCoefficient));
            }
        }

        public Vector3F ErrorsOffsetDirection
        {
            get => _errorsOffsetDirection;
            set
            {
                if (_errorsOffsetDirection == value)
                {
                    return;
                }

                _errorsOffsetDirection = value;
                OnPropertyChanged(nameof(ErrorsOffsetDirection));
            }
        }

        public ErrorPoint[] Data
        {
            get => _data;
            set
            {
                // This is a reference comparison. Assigning the same array instance again after
                // editing its elements raises no notification; listeners only hear of changes when
                // a different array is assigned.
                if (_data == value)
                {
                    return;
                }

                _data = value;
                OnPropertyChanged(nameof(Data));
            }
        }

        public ErrorPresentaionType ErrorPresentaionType
        {
            get => _errorPresentaionType;
            set
            {
                if (_errorPresentaionType == value)
                {
                    return;
                }

                _errorPresentaionType = value;
                OnPropertyChanged(nameof(ErrorPresentaionType));
            }
        }

        public PresentationType PresentationType
        {
            get => _presentationType;
            set
            {
                if (_presentationType == value)
                {
                    return;
                }

                _presentationType = value;
                OnPropertyChanged(nameof(PresentationType));
            }
        }

        public float MainLineThickness
        {
            get => _mainLineThickness;
            set
            {
                if (_mainLineThickness == value)
                {
                    return;
                }

                _mainLineThickness = value;
                OnPropertyChanged(nameof(MainLineThickness));
            }
        }

        public float SecondaryLineThickness
        {
            get => _secondaryLineThickness;
            set
            {
                if (_secondaryLineThickness == value)
                {
                    return;
                }

                _secondaryLineThickness = value;
                OnPropertyChanged(nameof(SecondaryLineThickness));
            }
        }

        public int ErrorBarDashWidth
        {
            get => _errorBarDashWidth;
            set
            {
                if (_errorBarDashWidth == value)
                {
                    return;
                }

                _errorBarDashWidth = value;
                OnPropertyChanged(nameof(ErrorBarDashWidth));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ErrorBars() 
        {
            _color = DefColor;
            // The defaults are red, 30% area opacity, offsets along unit Z, both line thicknesses
            // 1 and a dash width of 3. The fields are written directly, so no change notifications
            // fire during construction.
            _areaAlphaCoefficient = 0.3f;
            _errorsOffsetDirection = DefErrorsOffsetDirection;
            _mainLineThickness = 1f;
            _secondaryLineThickness = 1f;
            _errorBarDashWidth = 3;
        }
    }
}

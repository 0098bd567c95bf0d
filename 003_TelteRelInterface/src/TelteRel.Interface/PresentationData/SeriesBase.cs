/*
 * Base for series render data: line pattern, marker style, line thickness and marker size. Each
 * setter notifies only on a real change. The numeric setters reject negative values.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Interface.PresentationData
{
    public class SeriesBase : RenderData
    {
        PatternStyle patternStyle;

        MarkerStyle markerStyle;

        float thickness;

        int markerSize;

        /// <summary>
        /// Thickness starts at 1 and marker size at 8. The pattern and marker styles keep their
        /// default enum value.
        /// </summary>
        public SeriesBase()
        {
            thickness = 1;
            markerSize = 8;
        }

        public PatternStyle PatternStyle
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => patternStyle;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                if (patternStyle == value) return;
                patternStyle = value;
                OnPropertyChanged();
            }
        }

        public MarkerStyle MarkerStyle
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => markerStyle;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                if (markerStyle == value) return;
                markerStyle = value;
                OnPropertyChanged();
            }
        }

        public float Thickness
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => thickness;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                // Equality is checked before the range, so reassigning the current value returns
                // quietly. Negative values throw and zero is accepted.
                if (thickness.Equals(value)) return;
                if (value < 0) throw new ArgumentOutOfRangeException();
                thickness = value;
                OnPropertyChanged();
            }
        }

        public int MarkerSize
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => markerSize;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                if (markerSize.Equals(value)) return;
                // Zero is accepted, so markers can be given no size. For example, -1 throws
                // ArgumentOutOfRangeException while 0 is stored.
                if (value < 0) throw new ArgumentOutOfRangeException();
                markerSize = value;
                OnPropertyChanged();
            }
        }
    }
}

/*
 * Lays out children left to right in rows, starting a new row whenever the next child would
 * overflow the available width, and places each row as a whole according to
 * HorizontalContentAlignment. MeasureOverride and ArrangeOverride apply the same wrapping rule to
 * each child's DesiredSize, so the arranged rows match the measured ones when the widths agree.
 * ArrangeLine positions one finished row. Arranging also sets each child's Tag to true when it
 * begins a row and false otherwise.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using TemplatePartNames;

namespace TelteRel.WpfControl.Legend
{
    [DesignTimeVisible(false)]
    public class AlignableWrapPanel : Panel
    {
        public static readonly DependencyProperty HorizontalContentAlignmentProperty;

        static AlignableWrapPanel()
        {
            // The default is Center, and AffectsParentArrange invalidates the parent's arrange
            // when the value changes; the registered name comes from PartNameLookup.
            HorizontalContentAlignmentProperty = DependencyProperty.Register(PartNameLookup.GetName(7144), typeof(HorizontalAlignment), typeof(AlignableWrapPanel), new FrameworkPropertyMetadata(HorizontalAlignment.Center, FrameworkPropertyMetadataOptions.AffectsParentArrange));
        }

        public HorizontalAlignment HorizontalContentAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size MeasureOverride(Size constraint)
        {
            var current = new Size();
            var result = new Size();

            // Every child must be a ContentPresenter, because the foreach cast throws otherwise.
            // current holds the open row and result the closed rows: its width is the widest row
            // and its height is the sum of the row heights.
            foreach (ContentPresenter child in InternalChildren)
            {
                child.Measure(constraint);
                var desiredSize = child.DesiredSize;
                // Overflow closes the open row; with an infinite constraint width this never
                // triggers and all children measure as one row.
                if (current.Width + desiredSize.Width > constraint.Width)
                {
                    result.Width = Math.Max(current.Width, result.Width);
                    result.Height += current.Height;
                    current = desiredSize;
                    // A child wider than the constraint gets a row to itself, which makes result
                    // wider than the constraint, and the next child then starts an empty row.
                    if (desiredSize.Width > constraint.Width)
                    {
                        result.Width = Math.Max(desiredSize.Width, result.Width);
                        result.Height += desiredSize.Height;
                        current = new Size();
                    }
                }
                else
                {
                    current.Width += desiredSize.Width;
                    current.Height = Math.Max(desiredSize.Height, current.Height);
                }
            }

            // Close the last open row; with no children the result stays 0 x 0.
            result.Width = Math.Max(current.Width, result.Width);
            result.Height += current.Height;

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            int firstInLine = 0;
            Size current = new Size();
            double accumulatedHeight = 0.0;
            UIElementCollection children = InternalChildren;

            for (int i = 0; i < children.Count; i++)
            {
                Size desiredSize = children[i].DesiredSize;

                // If the current (width + desired width) is wider than the arrangeBounds
                // Put child in next row
                if ((current.Width + desiredSize.Width) > arrangeBounds.Width)
                {
                    // Place children firstInLine..i-1 before child i starts the new row; for
                    // example, with width 100 and children of width 40, 40 and 30, the 30
                    // overflows at 110, so children 0 and 1 form an 80-wide row and child 2 starts
                    // the next one. When the first child overflows, the range is empty and nothing
                    // is placed.
                    ArrangeLine(accumulatedHeight, current, arrangeBounds.Width, firstInLine, i);

                    accumulatedHeight += current.Height;
                    current = desiredSize;
                    firstInLine = i;
                    // If the current desiredWidth is wider than the arrangeBounds, 
                    // then put the child in the next row and make that row only as wide as the child
                    if (desiredSize.Width > arrangeBounds.Width)
                    {
                        ArrangeLine(accumulatedHeight, desiredSize, arrangeBounds.Width, i, i + 1);
                        accumulatedHeight += desiredSize.Height;
                        current = new Size();
                        firstInLine = i + 1;
                    }

                    if (i < children.Count)
                        ((ContentPresenter)children[i]).Tag = true;
                }
                else // Continue to accumulate a row
                {
                    current.Width += desiredSize.Width;
                    current.Height = Math.Max(desiredSize.Height, current.Height);

                    ((ContentPresenter)children[i]).Tag = i == firstInLine;
                }

                // The first child is always flagged as beginning a row.
                if (i == 0)
                    ((ContentPresenter)InternalChildren[0]).Tag = true;

            }
            // Arrange the last split line, if any
            if (firstInLine < children.Count)
            {
                // firstInLine equals Count only when there are no children or the last child was
                // oversized and already placed alone; otherwise the open row still needs placing.
                ArrangeLine(accumulatedHeight, current, arrangeBounds.Width, firstInLine, children.Count);
            }

            // The panel claims the full arrange size regardless of how far the rows extend.
            return arrangeBounds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ArrangeLine(double y, Size lineSize, double width, int start, int end)
        {
            double xcoordinate = 0.0;

            if (HorizontalContentAlignment == HorizontalAlignment.Center)
            {
                // For example, a row 80 wide in width 100 starts at x = 10 for Center and 20 for
                // Right, while Left and Stretch leave x at 0; a row wider than the panel gets a
                // negative x.
                xcoordinate = (width - lineSize.Width) / 2;
            }
            else if (HorizontalContentAlignment == HorizontalAlignment.Right)
            {
                xcoordinate = width - lineSize.Width;
            }

            UIElementCollection children = InternalChildren;
            for (int i = start; i < end; i++)
            {
                UIElement child = children[i];
                // Each child keeps its desired width but receives the full row height, so every
                // child in a row gets the tallest child's height.
                child.Arrange(new Rect(xcoordinate, y, child.DesiredSize.Width, lineSize.Height));
                xcoordinate += child.DesiredSize.Width;
            }
        }
    }
}

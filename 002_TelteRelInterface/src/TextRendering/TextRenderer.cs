/*
 * Draws text labels with Direct2D and DirectWrite, caching text formats by font description,
 * brushes by colour, and text layouts by text and format. DrawItem and DrawLabels build a
 * transform for each label from its anchor, its layout size and a shift factor. They draw the
 * layout at the origin under that transform and restore the caller's transform at the end. When a
 * TextStyle is enabled, each label is split at its first space into two layouts that LayoutSup
 * places next to each other with a vertical offset. MeasureText reports a text's size through the
 * same layout cache.
 */
using TelteRel.Core.DirectX;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface;
using TelteRel.Interface.Utilities;
using System;
using System.Runtime.CompilerServices;

using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using TelteRel.Interface.Data;

using LabelPlacements;
using LabelStyles;
using ObjectCaching;
using StyleDefinitions;

using Matrix3x2 = SharpDX.Matrix3x2;

namespace TextRendering
{
    internal class TextRenderer : IDisposable
    {
        /// <summary>
        /// Marker appended to the first part of a split label before it is laid out.
        /// </summary>
        private static readonly string sup = "***sup***";

        private readonly DeviceContext deviceContext;
        private readonly SharpDX.DirectWrite.Factory directWriteFactory;

        private readonly BoundedDisposableCache<FontDescription, TextFormat> fontDescription2TextFormatMapping;
        private readonly BoundedDisposableCache<Color4, SolidColorBrush> color42SolidColorBrushMapping;

        /// <summary>
        /// Holds layouts for whole texts and for the first parts of split labels; the second parts
        /// use the smaller cache below.
        /// </summary>
        private readonly BoundedDisposableCache<TextLayoutKey, TextLayout> textInfo2TextLayoutMapping;
        private readonly BoundedDisposableCache<TextLayoutKey, TextLayout> textInfo2TextLayoutMapping2;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextRenderer(Direct2DCore direct2DCore)
        {
            this.directWriteFactory = direct2DCore.DirectWriteFactory;
            this.deviceContext = direct2DCore.DeviceContext;

            // Capacity arguments are 10 formats, 10 brushes, 30 layouts, and 5 layouts for second
            // parts.
            fontDescription2TextFormatMapping = BoundedDisposableCache<FontDescription, TextFormat>.CreateWithDefaultComparer<FontDescription>(
                description => new TextFormat(directWriteFactory, description.FontFamily, description.Size), 10);

            color42SolidColorBrushMapping = BoundedDisposableCache<Color4, SolidColorBrush>.CreateWithDefaultComparer<Color4>(
                color => new SolidColorBrush(this.deviceContext, color.ToColor4()), 10);

            textInfo2TextLayoutMapping = BoundedDisposableCache<TextLayoutKey, TextLayout>.CreateWithDefaultComparer<TextLayoutKey>(
                textInfo => new TextLayout(directWriteFactory, textInfo.Text, textInfo.Format, float.MaxValue, float.MaxValue), 30);
            textInfo2TextLayoutMapping2 = BoundedDisposableCache<TextLayoutKey, TextLayout>.CreateWithDefaultComparer<TextLayoutKey>(
                textInfo => new TextLayout(directWriteFactory, textInfo.Text, textInfo.Format, float.MaxValue, float.MaxValue), 5);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            fontDescription2TextFormatMapping.Dispose();
            color42SolidColorBrushMapping.Dispose();
            textInfo2TextLayoutMapping.Dispose();
            textInfo2TextLayoutMapping2.Dispose();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawItem(ref TextLabel verticalInfo, float scale)
        {
            // The caller's transform is saved because DrawTextLayout overwrites it for each
            // layout.
            Matrix3x2 oldTransform = deviceContext.Transform;
            Matrix3x2 globalTransform = Matrix3x2.Identity;

            if (verticalInfo.IsVertical)
            {
                // Rotates vertical labels by -π/2 radians; this happens before translation and
                // scaling.
                globalTransform *= Matrix3x2.Rotation(-1.5707964f);
            }

            TextLayout textLayout = GetTextLayout(verticalInfo.Text, fontDescription2TextFormatMapping.GetOrCreate(verticalInfo.GetFont()));

            // SharpDX uses row vectors, so the product applies rotation, then translation to the
            // corrected anchor, then scale. The anchor is therefore in unscaled units and is
            // scaled along with the text.
            globalTransform *= Matrix3x2.Translation(Correct(textLayout, verticalInfo.Position.ToVector2(), verticalInfo.GetSize().ToVector2(), verticalInfo.IsVertical)) *
                               Matrix3x2.Scaling(scale);
            DrawTextLayout(globalTransform, textLayout, color42SolidColorBrushMapping.GetOrCreate(verticalInfo.GetColor()));
            deviceContext.Transform = oldTransform;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawLabels(TextQuad[] vecs, int length, TextStyle textExtendedInfo, float scale)
        {
            Matrix3x2 old = deviceContext.Transform;

            // The brush and format are looked up once and shared by every label in the batch.
            SolidColorBrush solidColorBrush = color42SolidColorBrushMapping.GetOrCreate(textExtendedInfo.color);
            TextFormat fontDescription = fontDescription2TextFormatMapping.GetOrCreate(textExtendedInfo.font);

            // Enabled styles draw each label as two layouts; disabled styles draw the whole text
            // as one layout.
            if (textExtendedInfo.isEnabled)
            {
                Matrix3x2 scaling = Matrix3x2.Scaling(scale);
                for (int i = 0; i < length; i++)
                {
                    TextQuad currentVector = vecs[i];
                    GetTextLayout(currentVector.text, fontDescription, out var sup, out var rest);

                    LayoutSup(sup, rest, currentVector.origin.ToVector2(), currentVector.extent.ToVector2(), out var posSup, out var posRest);
                    DrawTextLayout(Matrix3x2.Translation(posSup) * scaling, sup, solidColorBrush);
                    DrawTextLayout(Matrix3x2.Translation(posRest) * scaling, rest, solidColorBrush);
                }
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    TextQuad currentVector = vecs[i];
                    TextLayout textLayout = GetTextLayout(currentVector.text, fontDescription);

                    var globalTransform = Matrix3x2.Translation(Correct(textLayout, currentVector.origin.ToVector2(), currentVector.extent.ToVector2(), false)) *
                                          Matrix3x2.Scaling(scale);

                    this.DrawTextLayout(globalTransform, textLayout, solidColorBrush);
                }
            }
            deviceContext.Transform = old;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawTextLayout(Matrix3x2 transform, TextLayout textLayout, Brush brush)
        {
            // The layout is always drawn at (0, 0), so its position comes entirely from the
            // transform.
            deviceContext.Transform = transform;
            deviceContext.DrawTextLayout(new SharpDX.Vector2(0, 0), textLayout, brush);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private TextLayout GetTextLayout(string text, TextFormat textFormat)
        {
            return textInfo2TextLayoutMapping.GetOrCreate(new TextLayoutKey(text, textFormat));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private SharpDX.Vector2 Correct(TextLayout textLayout, SharpDX.Vector2 position, SharpDX.Vector2 positionShiftParam, bool isVertical)
        {
            TextMetrics metrics = textLayout.Metrics;
            float width = metrics.Width;
            float height = metrics.Height;
            // Component-wise product of the layout size and the shift factor. Example: width 40,
            // height 10, shift (-0.5, -1) and position (100, 50) give an offset of (-20, -10) and
            // an anchor of (80, 40). For vertical text, the size is taken as (height, -width) to
            // follow the rotation.
            SharpDX.Vector2 posDiff = (isVertical ? new SharpDX.Vector2(height, -width) : new SharpDX.Vector2(width, height)) * positionShiftParam;
            return RoundVector2(position + posDiff);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetTextLayout(string text, TextFormat textFormat, out TextLayout sup, out TextLayout rest)
        {
            string syntheticText = text;
            // Splits at the first space: "12 km" gives a first part of "12" plus the marker and a
            // second part of "km", and the space itself is dropped.
            int indexOfSpace = syntheticText.IndexOf(" ", StringComparison.InvariantCultureIgnoreCase);
            string fstPart = syntheticText.Substring(0, indexOfSpace) + TextRenderer.sup;
            string sndPart = syntheticText.Substring(indexOfSpace + 1, syntheticText.Length - 1 - indexOfSpace);

            sup = textInfo2TextLayoutMapping.GetOrCreate(new TextLayoutKey(fstPart, textFormat));
            rest = textInfo2TextLayoutMapping2.GetOrCreate(new TextLayoutKey(sndPart, textFormat));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LayoutSup(TextLayout sup, TextLayout rest, SharpDX.Vector2 pos, SharpDX.Vector2 posShift, out SharpDX.Vector2 posSup, out SharpDX.Vector2 posRest)
        {
            SharpDX.Vector2 supSize = new SharpDX.Vector2(sup.Metrics.Width, sup.Metrics.Height);
            SharpDX.Vector2 restSize = new SharpDX.Vector2(rest.Metrics.Width, 0.5f * rest.Metrics.Height);
            // Both parts start from one point, shifted by the combined widths and by the first
            // part's height plus half the second's. Example: sizes 20×12 and 30×10 with shift (0,
            // 0) give posSup = pos + (0, 5) and posRest = pos + (20, 0), so the first part sits
            // half a line lower and the second follows it on the right.
            SharpDX.Vector2 start = pos + (supSize + restSize) * posShift;
            posSup = start;
            posSup.Y += restSize.Y;
            posSup = RoundVector2(posSup);

            posRest = start;
            posRest.X += supSize.X;
            posRest = RoundVector2(posRest);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static SharpDX.Vector2 RoundVector2(SharpDX.Vector2 vector)
        {
            return new SharpDX.Vector2(MathExt.Round(vector.X), MathExt.Round(vector.Y));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2F MeasureText(string text, FontDescription fontDecription)
        {
            // Measuring goes through the same format and layout caches as drawing, so measured
            // text and drawn text share layouts.
            TextMetrics textMetrics = GetTextLayout(text, this.fontDescription2TextFormatMapping.GetOrCreate(fontDecription)).Metrics;
            return new Vector2F(textMetrics.Width, textMetrics.Height);
        }

        internal readonly struct TextLayoutKey : IEquatable<TextLayoutKey>
        {
            public readonly string Text;
            public readonly TextFormat Format;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public TextLayoutKey(string text, TextFormat textFormat)
            {
                this.Text = text;
                this.Format = textFormat;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override bool Equals(object _)
            {
                throw new NotSupportedException();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool Equals(TextLayoutKey obj)
            {
                // Formats compare by reference, so equal text with a different TextFormat instance
                // makes a different key.
                return this.Text == obj.Text && object.ReferenceEquals(this.Format, obj.Format);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override int GetHashCode()
            {
                return Text.GetHashCode() ^ Format.GetHashCode();
            }
        }
    }
}

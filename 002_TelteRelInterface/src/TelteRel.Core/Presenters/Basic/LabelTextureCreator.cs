/*
 * Renders a Label into a new Direct3D texture, using Direct2D and DirectWrite on a shared device
 * context. CreateTexture measures the text with a layout and sizes the texture to fit the marker,
 * text and border. It then points the device context at a bitmap over that texture, draws
 * background, border, marker and text, and clears the target again. Text formats and solid brushes
 * come from two bounded caches keyed by font description and color; on a miss, their factory
 * methods GetFont and GetColor build new DirectWrite or Direct2D objects. Dispose releases both
 * caches and the Direct2D core.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Core.DirectX;
using TelteRel.Core.DirectX.Drawing;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.Utilities;
using ObjectCaching;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Direct3D11;
using SharpDX.DirectWrite;
using SharpDX.Mathematics.Interop;
using Color4 = TelteRel.Interface.Data.Color4;
using Device = SharpDX.Direct3D11.Device;
using Factory = SharpDX.DirectWrite.Factory;
using FontStyle = SharpDX.DirectWrite.FontStyle;

namespace TelteRel.Core.Presenters.Basic
{
    public class LabelTextureCreator : IDisposable
    {
        private readonly Device device;
        private readonly Direct2DCore direct2DCore;
        private readonly SharpDX.Direct2D1.DeviceContext deviceContext;
        private readonly Factory writeFactory;
        private readonly BoundedDisposableCache<FontDescription, TextFormat> fontsWrapper;
        private readonly BoundedDisposableCache<Color4, SolidColorBrush> colorWrapper;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal LabelTextureCreator(Device device, Direct2DCore direct2DCore)
        {
            this.device = device;
            this.direct2DCore = direct2DCore;
            deviceContext = direct2DCore.DeviceContext;
            writeFactory = direct2DCore.DirectWriteFactory;

            // Text formats are built on demand by GetFont, in a cache created with a bound of 5.
            fontsWrapper = BoundedDisposableCache<FontDescription, TextFormat>.CreateWithDefaultComparer<FontDescription>(GetFont, 5);
            // Brushes are built on demand by GetColor, in a cache created with a bound of 15, with
            // colors compared by ColorEqualityComparer.
            colorWrapper = BoundedDisposableCache<Color4, SolidColorBrush>.Create(GetColor, 15, new ColorEqualityComparer());
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            fontsWrapper.Dispose();
            colorWrapper.Dispose();
            // The Direct2D core is disposed here, so this creator owns it even though it is passed
            // in.
            direct2DCore.Dispose();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextureForDrawing? CreateTexture(Label label)
        {
            if (label.Text == null) return null;
            
            using (var textLayout = CreateTextLayout(label))
            {
                TextMetrics metrics = textLayout.Metrics;

                // Example: MarkerRadius 4 and BorderThickness 2 give rightMarkerBound = 4 + max(4,
                // 2) = 8, the x where the text starts; with a text width of 50 and a height of 13,
                // xSize = 8 + 50 + 2 = 60 and ySize = 13 + 4 = 17.
                int rightMarkerBound = label.MarkerRadius + Math.Max(label.MarkerRadius, label.BorderThickness);
                int xSize = rightMarkerBound + metrics.Width.RoundToInt() + label.BorderThickness;
                int ySize = metrics.Height.RoundToInt() + 2 * label.BorderThickness;

                float xFloat = xSize, yFloat = ySize;

                // A zero width or height yields no texture.
                if (xSize * ySize == 0)  return null;
                
                // A vertical label gets a texture with swapped dimensions; the content is still
                // laid out horizontally and rotated by the transform below.
                using (var texture = label.IsVertical ? 
                    device.CreateTexture2DSrvRtvEmpty(ySize, xSize) : 
                    device.CreateTexture2DSrvRtvEmpty(xSize, ySize))
                using (var targetBitmap = Direct2DBitmapFactory.CreateBitmapFromDxgiSurface(deviceContext, texture))
                {
                    deviceContext.Target = targetBitmap;
                    // Rotation(-π/2) followed by the translation maps a layout point (x, y) to (y,
                    // xSize - x), so the horizontal layout fills the ySize-wide, xSize-tall
                    // texture and reads from bottom to top; layout (0, 0) lands at the bottom-left
                    // corner.
                    deviceContext.Transform = (label.IsVertical ? 
                        Matrix3x2.Rotation(-MathUtil.PiOverTwo) * Matrix3x2.Translation(0, xSize) : 
                        Matrix3x2.Identity);
                    
                    deviceContext.BeginDraw();
                    
                    // Areas left unpainted, such as the strip left of the marker center, stay
                    // transparent.
                    deviceContext.Clear(Color.Transparent);
                    
                    float markerRadiusFloat = label.MarkerRadius;
                    // The background starts at x = MarkerRadius, the marker's center, so the left
                    // half of the marker extends past it.
                    if (label.Background.Alpha != 0)
                        deviceContext.FillRectangle(new RawRectangleF(markerRadiusFloat, 0, xFloat, yFloat), colorWrapper.GetOrCreate(label.Background));

                    float borderThickness = label.BorderThickness;
                    if (label.BorderThickness != 0)
                    {
                        // The stroke is centered on the rectangle edge, so insetting by half the
                        // thickness keeps the whole border inside the texture.
                        float borderX = borderThickness / 2;
                        float borderY = borderThickness / 2;
                        
                        deviceContext.DrawRectangle(
                            new RawRectangleF(markerRadiusFloat + borderX, borderX, xFloat - borderY, ySize - borderY),
                            colorWrapper.GetOrCreate(label.BorderColor),
                            borderThickness);
                    }

                    // The circle is centered at (MarkerRadius, half height), so it touches the
                    // texture's left edge.
                    if (label.MarkerColor.Alpha != 0 && label.MarkerRadius != 0)
                        deviceContext.FillEllipse(
                            new Ellipse(new RawVector2(markerRadiusFloat, yFloat / 2), markerRadiusFloat, markerRadiusFloat),
                            colorWrapper.GetOrCreate(label.MarkerColor));

                    // The text is offset by BorderThickness from the top, which together with the
                    // 2 * BorderThickness in ySize leaves room for the border above and below.
                    deviceContext.DrawTextLayout(
                        new RawVector2(rightMarkerBound, borderThickness), 
                        textLayout, 
                        colorWrapper.GetOrCreate(label.FontColor));
                    
                    deviceContext.EndDraw();
                    // The target is cleared so the context no longer refers to the bitmap that the
                    // using block disposes.
                    deviceContext.Target = null;

                    // Width and height are reported as the texture's own size, swapped for
                    // vertical labels. The alignment puts the marker center at negative fractions
                    // of that size: with radius 4 and xSize 60, a horizontal label gets (-0.067,
                    // -0.5) and a vertical one gets (-0.5, 4/60 - 1 ≈ -0.933).
                    return label.IsVertical ?
                        new TextureForDrawing(new ShaderResourceView(device, texture), ySize, xSize, 
                            new Vector2F(-0.5f, markerRadiusFloat / xFloat - 1)) :
                        new TextureForDrawing(new ShaderResourceView(device, texture), xSize, ySize, 
                            new Vector2F(-markerRadiusFloat/ xFloat, -0.5f));
                }
            }
        }

        /// <summary>
        /// IsBold maps to SemiBold weight, and the style is always Normal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TextFormat GetFont(FontDescription font)
            => new TextFormat(
                writeFactory, 
                font.FontFamily, font.IsBold ? FontWeight.SemiBold : FontWeight.Normal, FontStyle.Normal, font.Size);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private SolidColorBrush GetColor(Color4 color) => new SolidColorBrush(
            renderTarget: deviceContext, color: color.ToColor4());

        /// <summary>
        /// Unlimited width and height mean the layout never wraps, so its Metrics give the text's
        /// natural extent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TextLayout CreateTextLayout(Label label) =>
            new TextLayout(writeFactory, label.Text, fontsWrapper.GetOrCreate(label.GetFontDescription()),
                maxWidth: float.MaxValue, maxHeight: float.MaxValue);
    }
}

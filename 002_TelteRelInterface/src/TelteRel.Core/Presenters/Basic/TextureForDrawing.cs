/*
 * Immutable result of LabelTextureCreator.CreateTexture: the shader resource view over the label
 * texture, its pixel size as drawn, and an alignment offset given as fractions of that size.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using SharpDX.Direct3D11;

namespace TelteRel.Core.Presenters.Basic
{
    public struct TextureForDrawing
    {
        public readonly ShaderResourceView TextureResource;
        
        public readonly int Width;
        
        public readonly int Height;
        
        public readonly Vector2F Alignment;

        [MethodImpl(MethodImplOptions.NoInlining)] 
        internal TextureForDrawing(ShaderResourceView textureResource, int width, int height, Vector2F alignment)
        {
            TextureResource = textureResource;
            Width = width;
            Height = height;
            Alignment = alignment;
        }
    }
}

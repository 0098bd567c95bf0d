/*
 * Contract for a receiver of Direct3D 11 textures that can be reset and told when disposal is
 * pending.
 */
using SharpDX.Direct3D11;

namespace Imaging
{
    internal interface ITextureConsumer
    {
        void SetTexture(Texture2D texture);
        void Reset();
        void SetDisposePending(bool disposing);
    }
}

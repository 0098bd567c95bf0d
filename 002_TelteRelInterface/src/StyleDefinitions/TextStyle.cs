/*
 * Immutable font, color and enabled flag applied to a whole batch of labels, given with TextQuad
 * arrays to batched label drawing.
 */
using TelteRel.Interface.Data;
using System.Runtime.CompilerServices;

namespace StyleDefinitions;

internal class TextStyle
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TextStyle(FontDescription textFont, Color4 textColor, bool enabled)
    {
        font = textFont;
        color = textColor;
        isEnabled = enabled;
    }


    public readonly FontDescription font;
    public readonly Color4 color;
    public readonly bool isEnabled;
}

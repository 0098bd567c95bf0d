/*
 * Immutable value pairing one label's text with its placement origin and maximum cell size, passed
 * in arrays to batched label drawing.
 */
using TelteRel.Interface.Data;
using System.Runtime.CompilerServices;

namespace LabelPlacements;

internal struct TextQuad
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TextQuad(string text, Vector2F position, Vector2F maxCellSize)
    {
        this.text = text;
        origin = position;
        extent = maxCellSize;
    }


    public readonly string text;
    public readonly Vector2F origin;
    public readonly Vector2F extent;
}

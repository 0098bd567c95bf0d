/*
 * Mutable per-label record of text, font, position, color, vertical flag and maximum cell size,
 * handed by reference to the primitive renderer's single-label draw.
 */
using TelteRel.Interface.Data;
using System.Runtime.CompilerServices;

namespace LabelStyles;

internal struct TextLabel
{
    /// <summary>
    /// Being a mutable struct, setters change only the copy at hand, so callers must work on the
    /// stored instance or pass it by ref as DrawLabel does.
    /// </summary>
    public string Text
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        readonly get => _text; 
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => _text = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public readonly FontDescription GetFont() => _textFont;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetFont(FontDescription font) => _textFont = font;

    public Vector2F Position
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        readonly get => _position;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => _position = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public readonly Color4 GetColor() => _color;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetColor(Color4 color) => _color = color;

    public bool IsVertical
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        readonly get => _isVertical;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => _isVertical = value;
    }

    /// <summary>
    /// Returns the value given to SetSize, a maximum cell size rather than a measured text extent.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public readonly Vector2F GetSize() => _maxCellSize;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSize(Vector2F size) => _maxCellSize = size;


    private string _text;
    private FontDescription _textFont;
    private Vector2F _position;
    private Color4 _color;
    /// <summary>
    /// Only stored and returned here; nothing in this struct changes layout based on it.
    /// </summary>
    private bool _isVertical;
    private Vector2F _maxCellSize;
}

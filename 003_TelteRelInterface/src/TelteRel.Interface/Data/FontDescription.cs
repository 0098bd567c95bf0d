using System;

namespace TelteRel.Interface.Data
{
	public struct FontDescription : IEquatable<FontDescription>
	{
		public readonly string FontFamily;
		public readonly float Size;
		public readonly bool IsBold;

		public FontDescription(string fontFamily, float size)
			: this(fontFamily, size, false)
		{
		}

		public FontDescription(string fontFamily, float size, bool isBold)
		{
			FontFamily = fontFamily;
			Size = size;
			IsBold = isBold;
		}

		public bool Equals(FontDescription other)
		{
			return FontFamily == other.FontFamily && Size == other.Size && IsBold == other.IsBold;
		}

		public static FontDescription GetSystemFont()
		{
			return new FontDescription("Segoe UI", 12);
		}
	}
}

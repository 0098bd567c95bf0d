using System.Collections.Generic;
using TelteRel.Interface.Data;

namespace TelteRel.Core.DirectX.Drawing
{
	internal class ColorEqualityComparer : IEqualityComparer<Color4>
	{
		public bool Equals(Color4 x, Color4 y)
		{
			return x.Equals(y);
		}

		public int GetHashCode(Color4 color)
		{
			return color.GetHashCode();
		}
	}
}

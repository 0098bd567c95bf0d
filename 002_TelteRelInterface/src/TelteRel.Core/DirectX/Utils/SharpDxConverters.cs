using TelteRel.Interface.Data;

namespace TelteRel.Core.DirectX.Utils
{
	public static class SharpDxConverters
	{
		public static SharpDX.Color4 ToColor4(this Color4 color)
		{
			return new SharpDX.Color4(color.Red / 255f, color.Green / 255f, color.Blue / 255f, color.Alpha / 255f);
		}

		public static SharpDX.Vector2 ToVector2(this Vector2F vector)
		{
			return new SharpDX.Vector2(vector.X, vector.Y);
		}
	}
}

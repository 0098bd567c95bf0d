namespace TelteRel.Core.DirectX.Utils
{
	public static class ColorExt
	{
		public static System.Drawing.Color ToGdiColor(this TelteRel.Interface.Data.Color4 color)
		{
			return System.Drawing.Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);
		}
	}
}

namespace TelteRel.Core.BaseTypes.BaseUtilTypes.Debug
{
	internal static class DebugHelper
	{
		public static void Message(string message)
		{
			global::System.Diagnostics.Debug.WriteLine(message);
		}
	}
}

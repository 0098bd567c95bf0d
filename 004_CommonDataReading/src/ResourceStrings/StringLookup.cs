using System.Collections.Generic;

namespace ResourceStrings
{
	internal static class StringLookup
	{
		private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
		{
			{ 0, "Thickness" },
			{ 22, "MarkerStyle" },
			{ 48, "MarkerSize" },
			{ 72, "PatternStyle" },
			{ 964, "License is not valid." },
			{ 1810, "Interpolation type" },
			{ 1850, "Pattern style" },
			{ 1880, "Marker size" },
			{ 1906, "Marker style" },
			{ 1934, "Presentation type" }
		};

		public static string GetString(int id)
		{
			return Strings[id];
		}
	}
}

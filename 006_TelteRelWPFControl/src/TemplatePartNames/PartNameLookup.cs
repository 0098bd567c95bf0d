using System.Collections.Generic;

namespace TemplatePartNames
{
	internal static class PartNameLookup
	{
		private static readonly Dictionary<int, string> Names = new Dictionary<int, string>
		{
			{ 2622, "Orientation" },
			{ 7144, "HorizontalContentAlignment" },
			{ 7200, "Owner" },
			{ 7214, "LegendItem" },
			{ 7238, "IsSeparatorVisible" },
			{ 7774, "The type is not an enum." }
		};

		public static string GetName(int id)
		{
			return Names[id];
		}
	}
}

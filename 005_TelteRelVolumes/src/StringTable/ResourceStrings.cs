using System.Collections.Generic;

namespace StringTable
{
    internal static class ResourceStrings
    {
        private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
        {
            { 0, "Color" },
            { 1578, "License is not valid." },
            { 1624, "x" },
            { 2278, "x" },
            { 2284, "Interpolation type" },
            { 2324, "Value scale" },
            { 2350, "Projection type" },
            { 2384, "Iso value" },
            { 2406, "Intersection type" }
        };

        public static string GetString(int id)
        {
            return Strings[id];
        }
    }
}

/*
 * Editor entry for an int with Min and Max bounds. The constructor stores both as given, without
 * checking min <= max or clamping the bound value.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Core.Editors.PropertiesItems
{
    public class IntNumericItem : PropertyItem
    {
        public int Min { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public int Max { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntNumericItem(string title, BindingInfo bindingInfo, int min, int max) : base(title, bindingInfo)
        {
            Min = min;
            Max = max;
        }
    }
}

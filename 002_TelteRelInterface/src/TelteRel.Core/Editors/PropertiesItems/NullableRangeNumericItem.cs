/*
 * Editor entry for a float with Min, Max and DefValue, all stored unchecked. Unlike the other
 * entries, the constructor takes the binding first and the title last, and passes them to the base
 * in title, binding order.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Core.Editors.PropertiesItems
{
    public class NullableRangeNumericItem : PropertyItem
    {
        public float Min { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public float Max { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public float DefValue { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NullableRangeNumericItem(BindingInfo bindingInfo, float min, float max, float defValue, string title) : base(title, bindingInfo)
        {
            Min = min;
            Max = max;
            DefValue = defValue;
        }
    }
}

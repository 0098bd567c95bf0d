/*
 * A property item with float bounds. It snapshots the bound value when constructed, and
 * CancelChanges writes that snapshot back through the binding, discarding any edits made since.
 */
using TelteRel.Core.Editors.PropertiesItems;

namespace TelteRel.Core.Editors.CustomItems
{
    public class RangeNumericItem : PropertyItem
    {
        public float Min { get; }
        public float Max { get; }
        public RangeNumericItem(BindingInfo bindingInfo, float min, float max, string title) : base(title, bindingInfo)
        {
            Min = min;
            Max = max;
            originalValue = bindingInfo.Value;
        }

        public override void CancelChanges()
        {
            BindingInfo.Value = originalValue;
        }
        private object originalValue;
    }
}

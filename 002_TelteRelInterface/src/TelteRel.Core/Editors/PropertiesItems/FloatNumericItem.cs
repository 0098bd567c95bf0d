/*
 * A property item for a float binding that carries a minimum, maximum and digit count. It stores
 * them without checking their order or range, and does not override the cancel behaviour of
 * PropertyItem.
 */
namespace TelteRel.Core.Editors.PropertiesItems
{
    public class FloatNumericItem : PropertyItem
    {
        public float Min => min;
        public float Max => max;
        public int NumberOfDigits => numberOfDigits;
        public FloatNumericItem(string title, BindingInfo bindingInfo, float min, float max, int numberOfDigits) : base(title, bindingInfo)
        {
            this.min = min;
            this.max = max;
            this.numberOfDigits = numberOfDigits;
        }
        private readonly float min;
        private readonly float max;
        private readonly int numberOfDigits;
    }
}

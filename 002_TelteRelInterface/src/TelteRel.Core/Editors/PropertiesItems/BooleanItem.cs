/*
 * A property item for a boolean binding, with nothing added to PropertyItem.
 */
namespace TelteRel.Core.Editors.PropertiesItems
{
    public class BooleanItem : PropertyItem
    {
        public BooleanItem(string title, BindingInfo bindingInfo) : base(title, bindingInfo)
        {
        }
    }
}

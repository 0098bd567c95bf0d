/*
 * Editor entry for an enum value, adding nothing to PropertyItem's title, binding and undo.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Core.Editors.PropertiesItems
{
    public class EnumItem : PropertyItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnumItem(string title, BindingInfo bindingInfo) : base(title, bindingInfo)
        {           
        }
    }
}

/*
 * Editor entry for a color value, adding nothing to PropertyItem's title, binding and undo.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Core.Editors.PropertiesItems
{
    public class ColorItem : PropertyItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColorItem(string title, BindingInfo bindingInfo) : base(title, bindingInfo)
        {
        }
    }
}

/*
 * Editor entry for a font value, adding nothing to PropertyItem's title, binding and undo.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Core.Editors.PropertiesItems
{
    public class FontItem : PropertyItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FontItem(string title, BindingInfo bindingInfo) : base(title, bindingInfo)
        {
        }
    }
}

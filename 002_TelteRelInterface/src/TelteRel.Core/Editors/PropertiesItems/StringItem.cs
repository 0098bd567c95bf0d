using System.Runtime.CompilerServices;

namespace TelteRel.Core.Editors.PropertiesItems
{
    /// <summary>
    /// Editor entry for a string value, adding nothing to PropertyItem's title, binding and undo.
    /// </summary>
    public class StringItem : PropertyItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringItem(string title, BindingInfo bindingInfo) : base(title, bindingInfo)
        {
        }
    }
}

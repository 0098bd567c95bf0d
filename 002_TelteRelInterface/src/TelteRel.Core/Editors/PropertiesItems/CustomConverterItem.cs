/*
 * Editor entry carrying caller-supplied delegates that turn the bound value into a string and
 * parse a string back into a value. The constructor stores both as given without a null check, so
 * users of either delegate must expect null.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Core.Editors.PropertiesItems
{
    public class CustomConverterItem : PropertyItem
    {
        public Func<object, string> ConvertToString { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public Func<string, object> ConvertFromString { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CustomConverterItem(string title, BindingInfo bindingInfo, Func<object, string> convertToString, Func<string, object> convertFromString) : base(title, bindingInfo)
        {
            ConvertToString = convertToString;
            ConvertFromString = convertFromString;
        }
    }
}

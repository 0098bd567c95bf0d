/*
 * Builds an array that pairs each member value of an enum type with a display name. The name comes
 * from the member field's DataAnnotations DisplayAttribute when it has one, and from the member's
 * identifier otherwise. The generic overload forwards to the Type overload.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace TelteRel.WpfControl.Editors
{
    public static class EnumLocalizerHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LocalizedValue[] GetEnumLocalizedNames<T>()
        {
            return GetEnumLocalizedNames(typeof(T));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LocalizedValue[] GetEnumLocalizedNames(Type enumType)
        {
            // Any type that is not an enum is rejected before reflection runs.
            if (!enumType.IsEnum)
            {
                throw new ArgumentException(TemplatePartNames.PartNameLookup.GetName(7774));
            }
            var typeInfo = enumType.GetTypeInfo();
            // GetNames and GetValues both order members by underlying value, so index i pairs each
            // name with its own value.
            var names = Enum.GetNames(enumType);
            var values = Enum.GetValues(enumType);
            var ret = new LocalizedValue[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                // The field lookup uses the raw identifier, before it may be replaced below.
                var displayAttribute = typeInfo.GetDeclaredField(name).GetCustomAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>();
                if(displayAttribute != null)
                {
                    name = displayAttribute.GetName();
                }
                ret[i] = new LocalizedValue(values.GetValue(i), name);
            }
            return ret;
        }
    }
}

/*
 * Turns a plist file into a typed object by reflection. Read parses the file with Plist and passes
 * its top-level dictionary to ToModel. ToModel creates the target type and assigns each key to the
 * writable property with the same name, skipping keys that have no such property. ToValue chooses
 * a conversion from the runtime kind of each plist value, calling ToModel for nested dictionaries
 * and itself for each array item.
 */
using MainFrame.Service;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace CalteDor.Configuration
{
    /// <summary>
    /// 把 plist 文件读成模型：键名即属性名，没有对应属性的键忽略
    /// </summary>
    internal static class PlistModelReader
    {
        public static T Read<T>(string plistPath)
        {
            return (T)ToModel(typeof(T), new Plist(plistPath).Values);
        }

        /// <summary>
        /// The type needs a public parameterless constructor, and properties whose keys are absent
        /// from the plist keep their constructor defaults.
        /// </summary>
        private static object ToModel(Type type, Dictionary<string, object> values)
        {
            object model = Activator.CreateInstance(type);
            foreach (var pair in values)
            {
                // GetProperty with only a name does an exact, case-sensitive match against public
                // properties, so a key "pageName" does not fill a property PageName.
                var property = type.GetProperty(pair.Key);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(model, ToValue(property.PropertyType, pair.Value), null);
                }
            }
            return model;
        }

        /// <summary>
        /// Classifies a value by the CLR type the Plist parser produced: integers are expected as
        /// long and reals as double, and anything unmatched, null included, falls through to
        /// STRING.
        /// </summary>
        private static EnumValueType KindOf(object value)
        {
            if (value is Dictionary<string, object>) return EnumValueType.DICT;
            if (value is List<object>) return EnumValueType.ARRAY;
            if (value is long || value is double) return EnumValueType.NUMBER;
            if (value is DateTime) return EnumValueType.DATE;
            if (value is bool) return EnumValueType.BOOLEAN;
            if (value is byte[]) return EnumValueType.DATA;
            return EnumValueType.STRING;
        }

        private static object ToValue(Type type, object value)
        {
            switch (KindOf(value))
            {
                case EnumValueType.DICT:
                    return ToModel(type, (Dictionary<string, object>)value);
                case EnumValueType.ARRAY:
                    // The property type must be a generic list type with a parameterless
                    // constructor, such as List<X>; its first generic argument is the type each
                    // element is converted to.
                    Type itemType = type.GetGenericArguments()[0];
                    IList list = (IList)Activator.CreateInstance(type);
                    foreach (var item in (List<object>)value)
                    {
                        list.Add(ToValue(itemType, item));
                    }
                    return list;
                // Binary data is returned unchanged, so the target property has to accept a
                // byte[].
                case EnumValueType.DATA:
                    return value;
                default:
                    // Enums are parsed from the value's invariant text, so both a plist string
                    // "Jpg" and a number written as "1" can be turned into a member.
                    if (type.IsEnum)
                    {
                        return Enum.Parse(type, Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                    // Other values are converted with the invariant culture, e.g. a long 3 into an
                    // int property or the string "1.5" into a double.
                    return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
        }
    }
}

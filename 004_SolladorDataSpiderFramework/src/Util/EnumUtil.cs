/*
 * Lists an enum's member names or values by reflecting over its public static fields. Any struct
 * type argument that is not an enum is rejected with ArgumentException.
 */
using System;
using System.Reflection;

namespace Sollador.DataSpider.Framework.Util
{
    public static class EnumUtil
    {
        public static string[] GetNames<TEnum>() where TEnum : struct
        {
            Type enumType = typeof (TEnum);
            if (!enumType.IsEnum)
                throw new ArgumentException(string.Format("{0} is not an enum.", enumType.FullName));

            // The Static flag limits the result to the enum members and leaves out the instance
            // field that holds the underlying value.
            FieldInfo[] fields =  enumType.GetFields(BindingFlags.Public | BindingFlags.Static);
            return ArrayUtil.Convert(fields, f => f.Name);
        }
        public static TEnum[] GetValues<TEnum>() where TEnum : struct
        {
            Type enumType = typeof(TEnum);
            if (!enumType.IsEnum)
                throw new ArgumentException(string.Format("{0} is not an enum.", enumType.FullName));

            FieldInfo[] fields = enumType.GetFields(BindingFlags.Public | BindingFlags.Static);
            // Each value is recovered by parsing its own field name with a case-sensitive
            // Enum.Parse.
            return ArrayUtil.Convert(fields, f => (TEnum)Enum.Parse(enumType, f.Name, false));
        }
    }
}

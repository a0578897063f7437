/*
 * A field marker with no data; IsNullable is true exactly when the given field itself carries at
 * least one PacketValueNullableAttribute.
 */
using System;
using System.Reflection;

namespace BRIVONOR
{
    [AttributeUsage(AttributeTargets.Field)]
    public class PacketValueNullableAttribute : Attribute
    {
        public PacketValueNullableAttribute()
        {
        }

        static public Boolean IsNullable(FieldInfo info)
        {
            return info.GetCustomAttributes(typeof(PacketValueNullableAttribute), false).Length > 0;
        }
    }
}

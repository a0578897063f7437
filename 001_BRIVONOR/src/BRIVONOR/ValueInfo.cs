/*
 * Describes how one value is (de)serialized by a formatter: its type, the field it sits in (if
 * any), whether it may be null, the formatter's delegate for its kind, and a builder that makes
 * the child descriptions on first use: slot 0 for a list's element, slots 0 and 1 for a
 * dictionary's key and value, and one per serializable field for a class or struct, base class
 * fields first, each in declaration order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Reflection;

namespace BRIVONOR
{
    public class ValueInfo
    {
        /// <summary>
        /// Value covers the primitive TypeCodes, strings, DateTime, enums and IPAddress, and has no
        /// children; List and Dictionary describe their element types through builder; Member is
        /// every other type, described field by field.
        /// </summary>
        public enum Kind
        {
            Value,
            List,
            Dictionary,
            Member,
        }

        public Type type;
        public Kind kind;
        public string name;
        public FieldInfo fieldInfo;
        public bool isNullable;
        /// <summary>
        /// The formatter picks this delegate for the kind, so its exact delegate type is known only
        /// to that formatter, and callers must cast it.
        /// </summary>
        public Delegate serializer;
        public ValueInfoBuilder builder;

        public ValueInfo(Type type, IValueFormatter formatter)
            : this(type, formatter, null)
        {
        }

        public ValueInfo(Type type, IValueFormatter formatter, FieldInfo fieldInfo)
        {
            this.type = type;
            this.fieldInfo = fieldInfo;
            this.name = (fieldInfo != null) ? fieldInfo.Name : type.Name;
            // Only a field can be marked nullable; a standalone value or a list or dictionary
            // element has no fieldInfo, so it is never nullable.
            this.isNullable = (fieldInfo != null) && PacketValueNullableAttribute.IsNullable(fieldInfo);

            // Passed to every GetValueSerializer call, so a formatter can return a different
            // delegate for a field's value than for a standalone or element value.
            bool bMemberValue = (fieldInfo != null);
            kind = Kind.Value;

            // Enums go through the serializer of their underlying type.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: serializer = formatter.GetValueSerializerBoolean(bMemberValue); break;
                case TypeCode.Byte: serializer = formatter.GetValueSerializerByte(bMemberValue); break;
                case TypeCode.Char: serializer = formatter.GetValueSerializerChar(bMemberValue); break;
                case TypeCode.Decimal: serializer = formatter.GetValueSerializerDecimal(bMemberValue); break;
                case TypeCode.Double: serializer = formatter.GetValueSerializerDouble(bMemberValue); break;
                case TypeCode.Int16: serializer = formatter.GetValueSerializerInt16(bMemberValue); break;
                case TypeCode.Int32: serializer = formatter.GetValueSerializerInt32(bMemberValue); break;
                case TypeCode.Int64: serializer = formatter.GetValueSerializerInt64(bMemberValue); break;
                case TypeCode.SByte: serializer = formatter.GetValueSerializerSByte(bMemberValue); break;
                case TypeCode.Single: serializer = formatter.GetValueSerializerSingle(bMemberValue); break;
                case TypeCode.String: serializer = formatter.GetValueSerializerString(bMemberValue); break;
                case TypeCode.UInt16: serializer = formatter.GetValueSerializerUInt16(bMemberValue); break;
                case TypeCode.UInt32: serializer = formatter.GetValueSerializerUInt32(bMemberValue); break;
                case TypeCode.UInt64: serializer = formatter.GetValueSerializerUInt64(bMemberValue); break;
                case TypeCode.DateTime: serializer = formatter.GetValueSerializerDatetime(bMemberValue); break;
                default:
                    // IPAddress is tested before the collection checks, and IDictionary before
                    // IList, so a type implementing both interfaces becomes a Dictionary.
                    if (type == typeof(IPAddress))
                    {
                        serializer = formatter.GetValueSerializerIp(bMemberValue);
                    }
                    else if (typeof(IDictionary).IsAssignableFrom(type))
                    {
                        kind = Kind.Dictionary;
                        serializer = formatter.GetIDictionarySerializer();
                    }
                    else if (typeof(IList).IsAssignableFrom(type))
                    {
                        // Arrays implement IList and so reach this branch; they throw here, before
                        // kind is set to List.
                        if (type.IsArray)
                            throw new Exception("array is not supported, use List<T> : " + name);
                        kind = Kind.List;
                        serializer = formatter.GetIListSerializer();
                    }
                    else
                    {
                        // Classes, structs and any other type that matched nothing above fall
                        // here, and their public fields become the children.
                        kind = Kind.Member;
                        serializer = formatter.GetMemberSerializer();
                    }
                    break;
            }

            // Only the builder is made here; child descriptions are not built until its Count,
            // indexer or enumerator is first used.
            builder = new ValueInfoBuilder(this, formatter);
            // Called last, so the formatter sees type, kind, serializer and builder already set.
            formatter.OnValueInfo(this);
        }
    }

    public class ValueInfoBuilder : IEnumerable<ValueInfo>
    {
        private ValueInfo owner;
        private IValueFormatter formatter;
        /// <summary>
        /// Null until the first access to Infos; it then holds the children for the owner's whole
        /// life.
        /// </summary>
        private List<ValueInfo> m_Infos = null;

        public ValueInfoBuilder(ValueInfo owner, IValueFormatter formatter)
        {
            this.owner = owner;
            this.formatter = formatter;
        }

        public int Count { get { return Infos.Count; } }

        public ValueInfo GetValueInfo(int index)
        {
            return Infos[index];
        }

        public IEnumerator<ValueInfo> GetEnumerator()
        {
            return Infos.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Infos.GetEnumerator();
        }

        private List<ValueInfo> Infos
        {
            get
            {
                // Built on first use, so a type that holds a list of itself does not recurse
                // forever.
                lock (this)
                {
                    // Holding the lock around the null check means concurrent first callers build
                    // the list once and all get the same one.
                    if (m_Infos == null)
                        m_Infos = Build();
                }
                return m_Infos;
            }
        }

        private List<ValueInfo> Build()
        {
            List<ValueInfo> infos = new List<ValueInfo>();
            Type type = owner.type;

            switch (owner.kind)
            {
                // For a List<int> the single child describes int; a non-generic IList throws from
                // GetGenericArgument.
                case ValueInfo.Kind.List:
                    infos.Add(new ValueInfo(GetGenericArgument(type, typeof(IList<>), 0), formatter));
                    break;

                case ValueInfo.Kind.Dictionary:
                    // For a Dictionary<string, int> slot 0 describes string and slot 1 describes
                    // int.
                    infos.Add(new ValueInfo(GetGenericArgument(type, typeof(IDictionary<,>), 0), formatter));
                    infos.Add(new ValueInfo(GetGenericArgument(type, typeof(IDictionary<,>), 1), formatter));
                    break;

                case ValueInfo.Kind.Member:
                    List<Type> hierarchy = new List<Type>();
                    // Each base type is inserted at the front, so for class B : A the order is A
                    // then B; the walk stops before object or ValueType.
                    for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                        hierarchy.Insert(0, t);

                    foreach (Type t in hierarchy)
                    {
                        // DeclaredOnly collects each field once, at the level that declares it,
                        // which keeps base fields from repeating under the derived type.
                        FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                        // Metadata tokens follow declaration order, while GetFields itself
                        // promises none; sorting keeps the field order stable between runs.
                        Array.Sort(fields, delegate(FieldInfo a, FieldInfo b) { return a.MetadataToken.CompareTo(b.MetadataToken); });
                        foreach (FieldInfo info in fields)
                        {
                            // Readonly and const fields are skipped, and so is any field the
                            // formatter rejects.
                            if (info.IsInitOnly || info.IsLiteral || !formatter.IsSerializable(info))
                                continue;
                            // The child gets the FieldInfo, so its name is the field name and it
                            // may be nullable.
                            infos.Add(new ValueInfo(info.FieldType, formatter, info));
                        }
                    }
                    break;
            }

            return infos;
        }

        private static Type GetGenericArgument(Type type, Type genericInterface, int index)
        {
            // Returns the argument from the first matching generic interface among the type's
            // interfaces; throws if there is none.
            foreach (Type i in type.GetInterfaces())
            {
                if (i.IsGenericType && i.GetGenericTypeDefinition() == genericInterface)
                    return i.GetGenericArguments()[index];
            }

            throw new Exception(string.Format("{0} should be {1}", type, genericInterface.Name));
        }
    }
}

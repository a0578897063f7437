/*
 * Reads a packet body written by PacketWriteFormatter back into an object of the given type (see
 * PacketWriteFormatter for the layout). Lists, dictionaries and classes that are not marked
 * [PacketValueNullable] always come back non-null.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace BRIVONOR
{
    /// <summary>
    /// Every serializer field read in this class is cast back to this class's Serializer delegate,
    /// so each ValueInfo used here must come from GetInfo called with this formatter. Otherwise the
    /// casts in the list, dictionary and member readers throw InvalidCastException.
    /// </summary>
    public class PacketReadFormatter : IValueFormatter
    {
        /// <summary>
        /// Reads one value at the reader's position, using the ValueInfo that describes it, and
        /// returns it boxed, or null for an absent string, address or nullable value.
        /// </summary>
        delegate object Serializer(BinaryReader reader, ValueInfo valueInfo);

        /// <summary>
        /// One delegate per value kind, built once in the constructor. Each is returned unchanged
        /// by its getter below.
        /// </summary>
        Delegate BooleanDelegate;
        Delegate ByteDelegate;
        Delegate CharDelegate;
        Delegate DecimalDelegate;
        Delegate DoubleDelegate;
        Delegate Int16Delegate;
        Delegate Int32Delegate;
        Delegate Int64Delegate;
        Delegate SByteDelegate;
        Delegate SingleDelegate;
        Delegate StringDelegate;
        Delegate UInt16Delegate;
        Delegate UInt32Delegate;
        Delegate UInt64Delegate;
        Delegate DatetimeDelegate;
        Delegate IpDelegate;
        Delegate IListSerializerDelegate;
        Delegate IDictionarySerializerDelegate;
        Delegate MemberSerializerDelegate;

        /// <summary>
        /// This cache is separate from the one in PacketWriteFormatter. Serialize passes this
        /// formatter to it, so the cached ValueInfos carry the reading delegates.
        /// </summary>
        ValueInfoManager m_ValueInfoManager = new ValueInfoManager();

        //disable instantiate out of class.
        private PacketReadFormatter()
        {
            // The integral readers, bool and char pass through ToValue so an enum field gets its
            // enum type back. A char arrives as the uint16 the writer produced, so 'A' is read as
            // 65 and cast back.
            BooleanDelegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return ToValue(r.ReadBoolean(), v); });
            ByteDelegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return ToValue(r.ReadByte(), v); });
            CharDelegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return ToValue((char)r.ReadUInt16(), v); });
            // Decimal, double and single skip ToValue because no enum can have these as its
            // underlying type.
            DecimalDelegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return r.ReadDecimal(); });
            DoubleDelegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return r.ReadDouble(); });
            Int16Delegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return ToValue(r.ReadInt16(), v); });
            Int32Delegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return ToValue(r.ReadInt32(), v); });
            Int64Delegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return ToValue(r.ReadInt64(), v); });
            SByteDelegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return ToValue(r.ReadSByte(), v); });
            SingleDelegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return r.ReadSingle(); });
            StringDelegate = new Serializer(StringSerializer);
            UInt16Delegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return ToValue(r.ReadUInt16(), v); });
            UInt32Delegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return ToValue(r.ReadUInt32(), v); });
            UInt64Delegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return ToValue(r.ReadUInt64(), v); });
            // This undoes the writer's DateTime.ToBinary, so the Kind is kept along with the
            // ticks.
            DatetimeDelegate = new Serializer(delegate(BinaryReader r, ValueInfo v) { return DateTime.FromBinary(r.ReadInt64()); });
            IpDelegate = new Serializer(IpSerializer);
            IListSerializerDelegate = new Serializer(IListSerializer);
            IDictionarySerializerDelegate = new Serializer(IDictionarySerializer);
            MemberSerializerDelegate = new Serializer(MemberSerializer);
        }

        /// <summary>
        /// The constructor is private, so this field is the only instance. All readers share its
        /// ValueInfo cache.
        /// </summary>
        public static PacketReadFormatter Instance = new PacketReadFormatter();

        #region implement methods of Interface IValueFormatter

        /// <summary>
        /// This formatter does nothing extra when a ValueInfo is built.
        /// </summary>
        public void OnValueInfo(ValueInfo valueInfo)
        {
        }

        /// <summary>
        /// Returns true for every field, so this formatter adds no field filter of its own.
        /// </summary>
        public bool IsSerializable(FieldInfo info)
        {
            return true;
        }

        /// <summary>
        /// Every getter ignores bMemberValue, so top-level values and member values are read the
        /// same way.
        /// </summary>
        public Delegate GetValueSerializerBoolean(bool bMemberValue) { return BooleanDelegate; }
        public Delegate GetValueSerializerByte(bool bMemberValue) { return ByteDelegate; }
        public Delegate GetValueSerializerChar(bool bMemberValue) { return CharDelegate; }
        public Delegate GetValueSerializerDecimal(bool bMemberValue) { return DecimalDelegate; }
        public Delegate GetValueSerializerDouble(bool bMemberValue) { return DoubleDelegate; }
        public Delegate GetValueSerializerInt16(bool bMemberValue) { return Int16Delegate; }
        public Delegate GetValueSerializerInt32(bool bMemberValue) { return Int32Delegate; }
        public Delegate GetValueSerializerInt64(bool bMemberValue) { return Int64Delegate; }
        public Delegate GetValueSerializerSByte(bool bMemberValue) { return SByteDelegate; }
        public Delegate GetValueSerializerSingle(bool bMemberValue) { return SingleDelegate; }
        public Delegate GetValueSerializerString(bool bMemberValue) { return StringDelegate; }
        public Delegate GetValueSerializerUInt16(bool bMemberValue) { return UInt16Delegate; }
        public Delegate GetValueSerializerUInt32(bool bMemberValue) { return UInt32Delegate; }
        public Delegate GetValueSerializerUInt64(bool bMemberValue) { return UInt64Delegate; }
        public Delegate GetValueSerializerDatetime(bool bMemberValue) { return DatetimeDelegate; }
        public Delegate GetValueSerializerIp(bool bMemberValue) { return IpDelegate; }
        public Delegate GetIListSerializer() { return IListSerializerDelegate; }
        public Delegate GetIDictionarySerializer() { return IDictionarySerializerDelegate; }
        public Delegate GetMemberSerializer() { return MemberSerializerDelegate; }

        #endregion

        /// <summary>
        /// An enum value comes back as its enum type, read through its underlying type.
        /// </summary>
        static object ToValue(object value, ValueInfo valueInfo)
        {
            // Example: an enum with a byte underlying type is read by ByteDelegate as the byte 3.
            // Enum.ToObject then turns it into that enum's member with value 3.
            if (valueInfo.type.IsEnum)
                return Enum.ToObject(valueInfo.type, value);
            return value;
        }

        object StringSerializer(BinaryReader reader, ValueInfo valueInfo)
        {
            // A length of -1 means null and any other negative length is rejected. A length of 0
            // gives an empty string, not null. The length counts UTF-8 bytes, not characters.
            short length = reader.ReadInt16();
            if (length == -1)
                return null;
            if (length < 0)
                throw new Exception(string.Format("wrong string length : {0}, {1}", valueInfo.name, length));

            // ReadBytes returns a shorter array at the end of the stream instead of throwing, so a
            // short read is checked here.
            byte[] bytes = reader.ReadBytes(length);
            if (bytes.Length != length)
                throw new EndOfStreamException("Unable to read beyond the end of the stream.");
            return Encoding.UTF8.GetString(bytes);
        }

        object IpSerializer(BinaryReader reader, ValueInfo valueInfo)
        {
            // A count of 0 stands for a null address. IPAddress accepts 4 bytes (IPv4) or 16
            // (IPv6) and throws ArgumentException for other counts.
            byte length = reader.ReadByte();
            if (length == 0)
                return null;

            byte[] bytes = reader.ReadBytes(length);
            if (bytes.Length != length)
                throw new EndOfStreamException("Unable to read beyond the end of the stream.");
            return new IPAddress(bytes);
        }

        /// <summary>
        /// Only values marked nullable carry the leading bool. This must stay in step with
        /// WritePresence, or every later field is read from the wrong offset.
        /// </summary>
        bool ReadPresence(BinaryReader reader, ValueInfo valueInfo)
        {
            if (!valueInfo.isNullable)
                return true;

            return reader.ReadBoolean();
        }

        /// <summary>
        /// A negative count throws. A count of 0 gives an empty collection.
        /// </summary>
        short ReadCount(BinaryReader reader, ValueInfo valueInfo)
        {
            short count = reader.ReadInt16();
            if (count < 0)
                throw new Exception(string.Format("wrong count : {0}, {1}", valueInfo.name, count));
            return count;
        }

        /// <summary>
        /// The list type needs a public parameterless constructor for Activator.CreateInstance. A
        /// non-nullable list is always created, even when its count is 0.
        /// </summary>
        object IListSerializer(BinaryReader reader, ValueInfo valueInfo)
        {
            if (!ReadPresence(reader, valueInfo))
                return null;

            var list = (IList)Activator.CreateInstance(valueInfo.type);
            short count = ReadCount(reader, valueInfo);
            if (count > 0)
            {
                // Builder entry 0 describes the element type. Nested lists or classes recurse
                // through their own serializers.
                var elementInfo = valueInfo.builder.GetValueInfo(0);
                for (int i = 0; i < count; ++i)
                {
                    list.Add(((Serializer)elementInfo.serializer)(reader, elementInfo));
                }
            }
            return list;
        }

        /// <summary>
        /// Pairs arrive as key then value. Builder entry 0 describes the key and entry 1 the value.
        /// </summary>
        object IDictionarySerializer(BinaryReader reader, ValueInfo valueInfo)
        {
            if (!ReadPresence(reader, valueInfo))
                return null;

            var dictionary = (IDictionary)Activator.CreateInstance(valueInfo.type);
            short count = ReadCount(reader, valueInfo);
            if (count > 0)
            {
                var keyInfo = valueInfo.builder.GetValueInfo(0);
                var valueInfo1 = valueInfo.builder.GetValueInfo(1);
                for (int i = 0; i < count; ++i)
                {
                    object key = ((Serializer)keyInfo.serializer)(reader, keyInfo);
                    // Assigning through the indexer means a repeated key overwrites the earlier
                    // value instead of throwing.
                    dictionary[key] = ((Serializer)valueInfo1.serializer)(reader, valueInfo1);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Passing true to CreateInstance lets a class with a non-public parameterless constructor
        /// be built. Fields are read in builder order, which must match the order
        /// PacketWriteFormatter used.
        /// </summary>
        object MemberSerializer(BinaryReader reader, ValueInfo valueInfo)
        {
            if (!ReadPresence(reader, valueInfo))
                return null;

            // A struct is filled while boxed and handed back boxed.
            object obj = Activator.CreateInstance(valueInfo.type, true);
            foreach (var member in valueInfo.builder)
            {
                // SetValue on the boxed struct changes the box itself, so the returned object
                // holds every field.
                member.fieldInfo.SetValue(obj, ((Serializer)member.serializer)(reader, member));
            }
            return obj;
        }

        /// <summary>
        /// Reads one packet body of the given type from the reader's current position.
        /// </summary>
        public object Serialize(Type type, BinaryReader reader)
        {
            // The reader must sit at the start of the body, past the length and id that
            // PacketWriteFormatter.Serialize puts in front.
            ValueInfo valueInfo;
            m_ValueInfoManager.GetInfo(type, out valueInfo, this);

            // The packet itself goes through MemberSerializer, so whether it is preceded by a
            // presence bool depends on its ValueInfo's isNullable, as with any class field.
            return MemberSerializer(reader, valueInfo);
        }
    }
}

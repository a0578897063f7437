/*
 * Writes a packet object as one frame: [int16 length of the whole frame][int16 packet id][body],
 * little-endian. The body is the packet's fields in ValueInfo order:
 *   bool, byte, sbyte : 1 byte; char : uint16; other numbers : their BinaryWriter form
 *   enum              : its underlying type
 *   string            : int16 byte count of UTF-8 (-1 for null), then the bytes
 *   DateTime          : int64 (DateTime.ToBinary)
 *   IPAddress         : byte count (0 for null), then the address bytes
 *   List / Dictionary : int16 count, then the elements (key, value pairs)
 *   class / struct    : its fields in order
 * A list, dictionary or class field marked [PacketValueNullable] is preceded by a bool that says
 * whether it is there; one that is not marked is never null on the wire (null is written as empty
 * or as a new instance), so the reader always gives it back non-null.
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
    /// Uses the same delegate-per-kind layout as PacketReadFormatter. Each write method here
    /// mirrors a read method there byte for byte, so a change to one side must be made on the other
    /// too.
    /// </summary>
    public class PacketWriteFormatter : IValueFormatter
    {
        /// <summary>
        /// Writes obj, described by valueInfo, at the writer's position. Nothing is returned.
        /// Absence is encoded in the bytes themselves.
        /// </summary>
        delegate void Serializer(BinaryWriter writer, object obj, ValueInfo valueInfo);

        /// <summary>
        /// One delegate per value kind, created once in the constructor and returned by the
        /// matching getter.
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
        /// This cache is separate from PacketReadFormatter's. Serialize passes this formatter to
        /// it, so cached ValueInfos carry the writing delegates.
        /// </summary>
        ValueInfoManager m_ValueInfoManager = new ValueInfoManager();

        //disable instantiate out of class.
        private PacketWriteFormatter()
        {
            // The Convert calls take a boxed value and turn an enum member into its underlying
            // number. Example: an int-based enum member with value 3 goes through Int32Delegate as
            // the four bytes 03 00 00 00.
            BooleanDelegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(Convert.ToBoolean(o)); });
            ByteDelegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(Convert.ToByte(o)); });
            // A char is written as a 2-byte uint16 instead of BinaryWriter's UTF-8 char form, to
            // match the reader's ReadUInt16.
            CharDelegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write((ushort)Convert.ToChar(o)); });
            DecimalDelegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(Convert.ToDecimal(o)); });
            DoubleDelegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(Convert.ToDouble(o)); });
            Int16Delegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(Convert.ToInt16(o)); });
            Int32Delegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(Convert.ToInt32(o)); });
            Int64Delegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(Convert.ToInt64(o)); });
            SByteDelegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(Convert.ToSByte(o)); });
            SingleDelegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(Convert.ToSingle(o)); });
            StringDelegate = new Serializer(StringSerializer);
            UInt16Delegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(Convert.ToUInt16(o)); });
            UInt32Delegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(Convert.ToUInt32(o)); });
            UInt64Delegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(Convert.ToUInt64(o)); });
            // ToBinary packs the ticks and the Kind into one int64, which the reader restores with
            // FromBinary.
            DatetimeDelegate = new Serializer(delegate(BinaryWriter w, object o, ValueInfo v) { w.Write(((DateTime)o).ToBinary()); });
            IpDelegate = new Serializer(IpSerializer);
            IListSerializerDelegate = new Serializer(IListSerializer);
            IDictionarySerializerDelegate = new Serializer(IDictionarySerializer);
            MemberSerializerDelegate = new Serializer(MemberSerializer);
        }

        /// <summary>
        /// The constructor is private, so this is the only instance. Its ValueInfo cache is shared
        /// by every caller.
        /// </summary>
        public static PacketWriteFormatter Instance = new PacketWriteFormatter();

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
        /// bMemberValue is ignored throughout. A value is written the same way whether or not it is
        /// a member.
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
        /// Null is written as -1, which the reader turns back into null. An empty string is written
        /// as 0.
        /// </summary>
        void StringSerializer(BinaryWriter writer, object obj, ValueInfo valueInfo)
        {
            if (obj == null)
            {
                writer.Write((short)-1);
                return;
            }

            // The limit is on UTF-8 bytes, not characters. Example: "héllo" is 5 characters but 6
            // bytes, because é takes 2. The whole frame still has to fit the 32767-byte check in
            // Serialize.
            byte[] bytes = Encoding.UTF8.GetBytes((string)obj);
            if (bytes.Length > short.MaxValue)
                throw new Exception(string.Format("string is too long : {0}, {1} bytes", valueInfo.name, bytes.Length));
            writer.Write((short)bytes.Length);
            writer.Write(bytes);
        }

        /// <summary>
        /// A null address is written as a 0 count. IPv4 writes 4 address bytes after the count, and
        /// IPv6 writes 16.
        /// </summary>
        void IpSerializer(BinaryWriter writer, object obj, ValueInfo valueInfo)
        {
            if (obj == null)
            {
                writer.Write((byte)0);
                return;
            }

            byte[] bytes = ((IPAddress)obj).GetAddressBytes();
            writer.Write((byte)bytes.Length);
            writer.Write(bytes);
        }

        /// <summary>
        /// Writes the presence flag of a nullable value; returns false when nothing more is written.
        /// </summary>
        bool WritePresence(BinaryWriter writer, object obj, ValueInfo valueInfo)
        {
            // A non-nullable value gets no flag and is always written. A nullable one gets a bool,
            // followed by nothing more when it is null.
            if (!valueInfo.isNullable)
                return true;

            writer.Write(obj != null);
            return obj != null;
        }

        /// <summary>
        /// A null list that is not nullable is written with count 0, so the reader hands back an
        /// empty list.
        /// </summary>
        void IListSerializer(BinaryWriter writer, object obj, ValueInfo valueInfo)
        {
            if (!WritePresence(writer, obj, valueInfo))
                return;

            var list = obj as IList;
            int count = (list == null) ? 0 : list.Count;
            if (count > short.MaxValue)
                throw new Exception(string.Format("list is too long : {0}, {1}", valueInfo.name, count));
            writer.Write((short)count);

            if (count > 0)
            {
                // Elements are written by index with builder entry 0, which is the same entry the
                // reader uses for each element.
                var elementInfo = valueInfo.builder.GetValueInfo(0);
                for (int i = 0; i < count; ++i)
                {
                    ((Serializer)elementInfo.serializer)(writer, list[i], elementInfo);
                }
            }
        }

        /// <summary>
        /// A null dictionary that is not nullable is written with count 0. Pairs go out in the
        /// dictionary's enumeration order, each as key then value.
        /// </summary>
        void IDictionarySerializer(BinaryWriter writer, object obj, ValueInfo valueInfo)
        {
            if (!WritePresence(writer, obj, valueInfo))
                return;

            var dictionary = obj as IDictionary;
            int count = (dictionary == null) ? 0 : dictionary.Count;
            if (count > short.MaxValue)
                throw new Exception(string.Format("dictionary is too long : {0}, {1}", valueInfo.name, count));
            writer.Write((short)count);

            if (count > 0)
            {
                var keyInfo = valueInfo.builder.GetValueInfo(0);
                var valueInfo1 = valueInfo.builder.GetValueInfo(1);
                foreach (DictionaryEntry pair in dictionary)
                {
                    ((Serializer)keyInfo.serializer)(writer, pair.Key, keyInfo);
                    ((Serializer)valueInfo1.serializer)(writer, pair.Value, valueInfo1);
                }
            }
        }

        /// <summary>
        /// Fields go out in builder order, one after another with no names or separators.
        /// Reordering fields on one side only shifts every later value.
        /// </summary>
        void MemberSerializer(BinaryWriter writer, object obj, ValueInfo valueInfo)
        {
            if (!WritePresence(writer, obj, valueInfo))
                return;

            // A class that is not nullable goes out with its default field values.
            if (obj == null)
                obj = Activator.CreateInstance(valueInfo.type, true);

            // GetValue boxes each field. The Convert-based delegates above accept the box whatever
            // its exact numeric or enum type.
            foreach (var member in valueInfo.builder)
            {
                ((Serializer)member.serializer)(writer, member.fieldInfo.GetValue(obj), member);
            }
        }

        /// <summary>
        /// Serializes packet into a whole frame; the stream's buffer (GetBuffer) holds Length
        /// bytes of it.
        /// </summary>
        public MemoryStream Serialize(object packet)
        {
            // Only the top-level packet is rejected when null. Null fields inside it are handled
            // by the rules above.
            if (packet == null)
                throw new Exception("packet is null");

            ValueInfo valueInfo;
            m_ValueInfoManager.GetInfo(packet.GetType(), out valueInfo, this);

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // The 0 is a placeholder for the frame length, which is known only after the body has
            // been written.
            writer.Write((short)0);
            // PacketId is the raw wire id. Unlike GetPacketId(Type), it does not check which id
            // enum the packet belongs to.
            writer.Write(PacketAttribute.GetAttribute(packet.GetType()).PacketId);
            MemberSerializer(writer, packet, valueInfo);
            writer.Flush();

            // The limit covers the whole frame, including the 4 header bytes, because the length
            // field is an int16.
            if (stream.Length > short.MaxValue)
                throw new Exception(string.Format("packet is too long : {0}, {1} bytes", packet.GetType(), stream.Length));

            // length of the whole frame
            stream.Seek(0, SeekOrigin.Begin);
            // Example: a packet with a single int32 field gives 2 + 2 + 4 = 8 bytes, so the first
            // two bytes become 08 00.
            writer.Write((short)stream.Length);
            writer.Flush();
            // Seeking back to the end leaves Position equal to Length, so a caller that reads the
            // stream must rewind it or use GetBuffer up to Length.
            stream.Seek(0, SeekOrigin.End);

            // The writer is not disposed, so the returned stream stays open.
            return stream;
        }
    }
}

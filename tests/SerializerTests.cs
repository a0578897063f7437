// The packet serializer (BRIVONOR PacketWriteFormatter / PacketReadFormatter): every packet class
// of the project comes back field for field, and the rules for null strings and lists hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using BRIVONOR;
using Xunit;

/// <summary>
/// Each packet class is filled with generated values, written by PacketWriteFormatter, read back by
/// PacketReadFormatter and compared field for field through the log formatter's text.
/// </summary>
public class SerializerTests
{
    /// <summary>
    /// The frame starts with a short holding the whole frame's length, then a short packet id, then
    /// the body; both asserts prove the length prefix is right and that the reader consumes the
    /// body exactly, with nothing left over.
    /// </summary>
    static object RoundTrip(object packet, out short packetId)
    {
        MemoryStream frame = PacketWriteFormatter.Instance.Serialize(packet);
        // GetBuffer returns the stream's whole backing array, which can be longer than the data,
        // so the view is cut at frame.Length.
        BinaryReader reader = new BinaryReader(new MemoryStream(frame.GetBuffer(), 0, (int)frame.Length));
        Assert.Equal(frame.Length, reader.ReadInt16());
        packetId = reader.ReadInt16();
        object result = PacketReadFormatter.Instance.Serialize(packet.GetType(), reader);
        Assert.Equal(frame.Length, reader.BaseStream.Position);
        return result;
    }

    /// <summary>
    /// A single counter shared by every Sample call, so neighbouring fields get different values.
    /// </summary>
    static int s_Seed = 0;

    // A value for every kind the packets hold: numbers, bool, char, string (some null), DateTime,
    // IPAddress, enums, lists, nested classes and structs.
    static object Sample(Type type, int depth)
    {
        // n picks each value: every third string is null (n = 3, 6, …), and n = 5 gives "s5 한글",
        // whose non-ASCII text exercises the string encoding.
        int n = ++s_Seed;
        if (type == typeof(string)) return (n % 3 == 0) ? null : "s" + n + " 한글";
        if (type == typeof(bool)) return n % 2 == 0;
        if (type.IsEnum) { Array values = Enum.GetValues(type); return values.GetValue(n % values.Length); }
        if (type == typeof(char)) return (char)('A' + n % 26);
        if (type == typeof(DateTime)) return new DateTime(2014, 1, 1, 0, 0, 0, DateTimeKind.Local).AddMinutes(n);
        if (type == typeof(IPAddress)) return IPAddress.Loopback;
        // Bool and char are primitive too, so they must be handled first; n % 100 keeps the value
        // inside byte and sbyte range.
        if (type.IsPrimitive) return Convert.ChangeType(n % 100, type);
        if (typeof(IList).IsAssignableFrom(type))
        {
            IList list = (IList)Activator.CreateInstance(type);
            // Nesting stops at depth 3, where the list is left empty; shallower lists get two
            // elements.
            for (int i = 0; depth < 3 && i < 2; ++i)
                list.Add(Sample(type.GetGenericArguments()[0], depth + 1));
            return list;
        }
        // Anything else is made with its parameterless constructor, and each public instance field
        // is filled recursively one level deeper.
        object obj = Activator.CreateInstance(type);
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            field.SetValue(obj, Sample(field.FieldType, depth + 1));
        return obj;
    }

    [Fact]
    public void EveryPacketRoundTrips()
    {
        int count = 0;
        foreach (Type type in typeof(C2L_Login).Assembly.GetTypes())
        {
            PacketAttribute attr = Attribute.GetCustomAttribute(type, typeof(PacketAttribute), false) as PacketAttribute;
            if (attr == null)
                continue;

            object packet = Sample(type, 0);
            short packetId;
            object result = RoundTrip(packet, out packetId);

            Assert.Equal(attr.PacketId, packetId);
            // Comparing the log text of both packets checks every field without needing equality
            // on the packet classes.
            Assert.Equal(PacketLogFormatter.Instance.Serialize(packet), PacketLogFormatter.Instance.Serialize(result));
            ++count;
        }
        // Requiring more than 90 packets fails the test if the attribute scan finds too few
        // classes.
        Assert.True(count > 90, "packet classes found: " + count);
    }

    [Fact]
    public void NullStringStaysNullAndListsComeBackNonNull()
    {
        L2C_LoginAck ack = new L2C_LoginAck();
        ack.nickname = null;
        ack.album_cost = new List<int>();
        ack.shop_cash_items = null;

        short packetId;
        L2C_LoginAck result = (L2C_LoginAck)RoundTrip(ack, out packetId);

        Assert.Equal((short)PID_L2C.LoginAck, packetId);
        Assert.Null(result.nickname);
        Assert.Empty(result.album_cost);
        // Not marked [PacketValueNullable]: a null list comes back empty, as Network reads .Count.
        Assert.NotNull(result.shop_cash_items);
        Assert.Empty(result.shop_cash_items);
        // hostIp is never set, so it must still be null after the trip.
        Assert.Null(result.hostIp);
    }
}

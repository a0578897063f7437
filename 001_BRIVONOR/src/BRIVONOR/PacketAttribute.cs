/*
 * Tags a packet class with its id and log level. The id is given either as a member of an id enum
 * (the channel's PID_ enum) or as a plain short (the session packets), and a plain short is valid
 * under any id enum. GetPacketId checks that an enum id belongs to the enum the caller names.
 */
using System;

namespace BRIVONOR
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    public class PacketAttribute : Attribute
    {
        private object enumId;
        private short packetId;
        private PacketLogType logType;

        public PacketAttribute(object enumId)
            : this(enumId, PacketLogType.NameOnly)
        {
        }

        public PacketAttribute(object enumId, PacketLogType logType)
        {
            if (enumId == null || !enumId.GetType().IsEnum)
                throw new Exception("packet id should be enum value : " + enumId);

            this.enumId = enumId;
            this.packetId = Convert.ToInt16(enumId);
            this.logType = logType;
        }

        /// <summary>
        /// 세션 패킷용: 어떤 id enum에서도 통하는 고정 id.
        /// </summary>
        public PacketAttribute(short packetId, PacketLogType logType)
        {
            this.enumId = null;
            this.packetId = packetId;
            this.logType = logType;
        }

        public PacketLogType LogType { get { return logType; } }

        /// <summary>
        /// The id as written on the wire, whatever enum it was given in.
        /// </summary>
        public short PacketId { get { return packetId; } }

        public short GetPacketId(Type idEnum)
        {
            // An enum id must come from idEnum itself: a C2G packet cannot be sent under PID_C2L.
            if (enumId != null && enumId.GetType() != idEnum)
                throw new Exception(string.Format("packet id {0}.{1} doesn't belong to {2}", enumId.GetType().Name, enumId, idEnum));

            return packetId;
        }

        public static PacketAttribute GetAttribute(Type packetType)
        {
            object[] attrs = packetType.GetCustomAttributes(typeof(PacketAttribute), false);
            if (attrs.Length == 0)
                throw new Exception("PacketAttribute doesn't exist : " + packetType.FullName);

            return attrs[0] as PacketAttribute;
        }

        public static short GetPacketId(Type idEnum, Type packetType)
        {
            return GetAttribute(packetType).GetPacketId(idEnum);
        }

        public static PacketLogType GetLogType(Type packetType)
        {
            return GetAttribute(packetType).LogType;
        }
    }

    /// <summary>
    /// Ids of the session packets every channel shares (values from PacketID).
    /// </summary>
    public enum PacketIdOfSession : short
    {
        PacketVerify = PacketID.VerifyPacketId,
        PassedPacketVerify = PacketID.PassedVerifyPacketId,
        PacketDisconnect = PacketID.DisconnectPacketId,
        PacketHeartbeat = PacketID.HeartbeatId,
        PacketHeartbeatAck = PacketID.HeartbeatAckId,
    }

    /// <summary>
    /// Ids of the session packets of the library's own connectors (values from PacketID).
    /// </summary>
    public enum PacketBRIVONORIdOfSession : short
    {
        RelayPacketVerify = PacketID.RelayVerifyPacketId,
        MasterPacketVerify = PacketID.MasterVerifyPacketId,
        SSPacketDisconnect = PacketID.SSDisconnectPacketId,
        VersionedPacketVerify = PacketID.VersionedVerifyPacketId,
        SSConnectorPacketVerify = PacketID.SSConnectorVerifyPacketId,
    }
}

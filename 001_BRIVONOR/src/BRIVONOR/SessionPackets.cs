/*
 * Defines the session-level packets for verification, disconnection and heartbeats, each tagged
 * with an id from one of two id enums and always logged. The server-to-server, master, relay and
 * versioned variants extend the base verify and disconnect packets with extra fields, and each has
 * its own id. Heartbeat and HeartbeatAck each carry only a heartbeat_key.
 */
using System;
using System.Net;

namespace BRIVONOR
{
	[Packet((short)(PacketIdOfSession.PacketDisconnect), PacketLogType.Always)]
	public class PacketDisconnect
	{
		public int error_code;
		public string error_string = null;
		public string error_detail_string = null;

		public static string GetErrorCodeString(int error_code) {
			// A code defined in DisconnectErrorCode returns its member name, and any other code
			// returns its decimal text, so an unknown 1234 returns "1234".
			if (Enum.IsDefined(typeof(DisconnectErrorCode), error_code)) {
				return Enum.GetName(typeof(DisconnectErrorCode), error_code);
			}
			return error_code.ToString();
		}
		public string ErrorCodeString {
			get { return GetErrorCodeString(error_code); }
		}
	}

    /// <summary>
    /// This subclass has its own packet id, so a manager that looks up handlers by runtime type
    /// sends it to the SSPacketDisconnect handler, not to the PacketDisconnect one.
    /// </summary>
    [Packet((short)(PacketBRIVONORIdOfSession.SSPacketDisconnect), PacketLogType.Always)]
    public class SSPacketDisconnect : PacketDisconnect
    {
        public int userIndex;
    }

	[Packet((short)(PacketIdOfSession.PacketVerify), PacketLogType.Always)]
	public class PacketVerify
	{
		public string verify_string = null;
		public short protocol_version = 0;
	}

    [Packet((short)(PacketBRIVONORIdOfSession.SSConnectorPacketVerify), PacketLogType.Always)]
    public class SSConnectorPacketVerify : PacketVerify
    {
        public IPAddress BoundHost = null;
        public IPAddress NotifyHost = null;
        public short BoundPort = 0;
    }

    [Packet((short)(PacketBRIVONORIdOfSession.MasterPacketVerify), PacketLogType.Always)]
    public class MasterPacketVerify : PacketVerify
    {
        public ServerType server_type;
    }

    [Packet((short)(PacketIdOfSession.PassedPacketVerify), PacketLogType.Always)]
    public class PassedPacketVerify : PacketVerify
    {
        public long connection_key = 0;
    }

    [Packet((short)(PacketBRIVONORIdOfSession.RelayPacketVerify), PacketLogType.Always)]
    public class RelayPacketVerify : PassedPacketVerify
    {
        /// <summary>
        /// This is carried separately from the protocol_version inherited from PacketVerify.
        /// </summary>
        public short relay_protocol_version = 0;
    }

	/// <summary>
	/// App에 재접속시 버전체크 로직 구현시 사용.
	/// </summary>
    [Packet((short)(PacketBRIVONORIdOfSession.VersionedPacketVerify), PacketLogType.Always)]
	public class VersionedPacketVerify : PacketVerify
	{
		public string version = null;
        public short application_identifier = 0;
        public string language = null; 
	}

	[Packet((short)(PacketIdOfSession.PacketHeartbeat), PacketLogType.Always)]
	public class PacketHeartbeat
	{
		public long heartbeat_key = 0;
	}

	[Packet((short)(PacketIdOfSession.PacketHeartbeatAck), PacketLogType.Always)]
	public class PacketHeartbeatAck
	{
		public long heartbeat_key = 0;
	}
}

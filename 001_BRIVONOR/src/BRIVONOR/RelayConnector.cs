/*
 * Adds relay traffic to the key-based connector: game messages go to one user index or to every
 * user, over the same socket. Outgoing packets are checked against the relay id enum, optionally
 * logged, serialized and framed under id -762 for one user or -763 for all. Incoming frames with
 * either id are taken aside in handle_packet and handed to the relay handler manager with the
 * sender index and a broadcast flag. Everything else falls through to the base handling.
 */
using System;
using System.Net.Sockets;
using System.IO;

namespace BRIVONOR
{
    public class RelayConnector : PassedConnector
    {
        /// <summary>
        /// Enum of valid relay packet ids, taken from the manager supplied at construction.
        /// </summary>
        private Type RelayPacketIdType { get { return m_RelayPacketHandlerManager.PacketIdType; } }
        private IRelayPacketHandlerManager m_RelayPacketHandlerManager;

        public RelayConnector(string xmlFilename, bool bFile, string nodePath, string verifyString, IPacketHandlerManager packetHandlerManager, Type sendPacketIdType, IRelayPacketHandlerManager relayPacketHandlerManager)
            : base(xmlFilename, bFile, nodePath, verifyString, packetHandlerManager, sendPacketIdType)
        {
            m_RelayPacketHandlerManager = relayPacketHandlerManager;
            // Registers this connector's CheckEmptyHandler with the manager, then records the
            // relay id enum's PacketVersionAttribute version in the handshake object.
            m_RelayPacketHandlerManager.CheckEmptyHandler(CheckEmptyHandler);

            (verify as RelayPacketVerify).relay_protocol_version = BRIVONOR.PacketVersionAttribute.GetVersion(relayPacketHandlerManager.PacketIdType);
        }

        protected override PacketVerify CreateVerify()
        {
            return new RelayPacketVerify();
        }

        /// <summary>
        /// A null packet throws even when offline; when the socket is down, the call returns
        /// without sending or logging.
        /// </summary>
        public void SendRelayPacket(int userIndex, object packet)
        {
            if (packet == null)
                throw new Exception("packet is null");

            if (m_Socket == null || !m_Socket.Connected || !bConnected)
                return;

            PacketAttribute attr = PacketAttribute.GetAttribute(packet.GetType());

            short packetId = attr.GetPacketId(RelayPacketIdType);
            // Id validation happens before serialization, so a packet type whose id is not in the
            // relay enum throws before anything is written.
            if (!Enum.IsDefined(RelayPacketIdType, packetId))
                throw new Exception(string.Format("packet id:{0} is wrong, sendIndex : {1}", packetId, SendHandleCount));

            MemoryStream packetStream = PacketWriteFormatter.Instance.Serialize(packet);

            // Logs when session logging is on and the packet allows it, or always for Always
            // packets. NameOnly on either side logs just ToString, except that Always packets are
            // fully serialized.
            if (SessionLogType != SessionLogType.None && attr.LogType != PacketLogType.None || attr.LogType == PacketLogType.Always)
            {
                if (attr.LogType != PacketLogType.Always && (attr.LogType == PacketLogType.NameOnly || SessionLogType == SessionLogType.NameOnly))
                    Log.Write("[{0}] Send to relay : {1}, sendIndex : {2}", NodeName, packet.ToString(), SendHandleCount);
                else
                    Log.Write("[{0}] Send to relay : {1}, sendIndex : {2}", NodeName, PacketLogFormatter.Instance.Serialize(packet), SendHandleCount);
            }

            // send packet
            MemoryStream sendStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(sendStream);
            // The length field equals the whole frame: 2 length + 2 id + 4 index + (L - 2) payload
            // = L + 6, so a 10-byte serialized packet gives 16.
            writer.Write((short)(packetStream.Length + 6));
            writer.Write((short)(-762));
            writer.Write(userIndex);
            // Copies the serialized bytes from offset 2, dropping the serialized stream's first
            // two bytes.
            writer.Write(packetStream.GetBuffer(), 2, (int)packetStream.Length - 2);
            SendStream(sendStream);

            packetStream.Close();
        }

        public void BroadcastRelayPacket(object packet)
        {
            if (packet == null)
                throw new Exception("packet is null");

            if (m_Socket == null || !m_Socket.Connected || !bConnected)
                return;

            PacketAttribute attr = PacketAttribute.GetAttribute(packet.GetType());

            short packetId = attr.GetPacketId(RelayPacketIdType);
            if (!Enum.IsDefined(RelayPacketIdType, packetId))
                throw new Exception(string.Format("packet id:{0} is wrong, sendIndex : {1}", packetId, SendHandleCount));

            MemoryStream packetStream = PacketWriteFormatter.Instance.Serialize(packet);

            if (SessionLogType != SessionLogType.None && attr.LogType != PacketLogType.None || attr.LogType == PacketLogType.Always)
            {
                if (attr.LogType != PacketLogType.Always && (attr.LogType == PacketLogType.NameOnly || SessionLogType == SessionLogType.NameOnly))
                    Log.Write("[{0}] Send to relay : {1}, sendIndex : {2}", NodeName, packet.ToString(), SendHandleCount);
                else
                    Log.Write("[{0}] Send to relay : {1}, sendIndex : {2}", NodeName, PacketLogFormatter.Instance.Serialize(packet), SendHandleCount);
            }

            // send packet
            MemoryStream sendStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(sendStream);
            // Broadcast frames have no user index, so the length is 2 + 2 + (L - 2) = L + 2; a
            // 10-byte serialized packet gives 12.
            writer.Write((short)(packetStream.Length + 2));
            writer.Write((short)(-763));
            writer.Write(packetStream.GetBuffer(), 2, (int)packetStream.Length - 2);
            SendStream(sendStream);

            packetStream.Close();
        }

        protected override void handle_packet(object packet)
        {
            if (packet is MemoryStream)
            {
                MemoryStream packetStream = packet as MemoryStream;

                // Reads the short id at offset 2, right after the length; only ids -762 and -763
                // take the relay path.
                short relayPacketId = System.BitConverter.ToInt16(packetStream.GetBuffer(), 2);
                if (relayPacketId == -762 ||
                    relayPacketId == -763)
                {
                    // For either id, the sender index is read as an int at offset 4 and
                    // deserialization starts at offset 6; id -763 is reported as a broadcast.
                    int sendUserIndex = System.BitConverter.ToInt32(packetStream.GetBuffer(), 4);

                    packetStream.Seek(6, System.IO.SeekOrigin.Begin);
                    object relayPacket = m_RelayPacketHandlerManager.deserialize_packet(this, packetStream, RecvHandleCount, true);
                    m_RelayPacketHandlerManager.handle_relay_packet(this, sendUserIndex, relayPacketId == -763, relayPacket);
                    return;
                }
            }

            // Non-stream packets and streams with any other id get the normal handling.
            base.handle_packet(packet);
        }
    }
}

/*
 * Adapts a typed _RelayPacketHandler<PT> delegate to the relay handler base. handle_relay_packet
 * checks the packet's type, logs it under the same rules used when sending, then calls the
 * delegate with the sender index and broadcast flag.
 */
using System;

namespace BRIVONOR
{
    public class RelayPacketHandler<PT> : IRelayPacketHandler
    {
        private _RelayPacketHandler<PT> handler;

        public RelayPacketHandler(_RelayPacketHandler<PT> handler)
        {
            this.handler = handler;
        }

        public override Type PacketType { get { return typeof(PT); } }

        public override void handle_relay_packet(RelayConnector session, int sendUserIndex, bool bBroadcast, object packet)
        {
            // Type.Equals needs an exact match, so a packet whose type derives from PT is rejected
            // too.
            if (!PacketType.Equals(packet.GetType()))
                throw new Exception(string.Format("[{0}] packet doesn't matched with {1}", session.NodeName, PacketType.ToString()));

            PacketLogType logType = PacketAttribute.GetLogType(typeof(PT));
            // Logs when session logging is on and PT allows it, or whenever PT is marked Always;
            // NameOnly writes only ToString.
            if (packet != null && session.SessionLogType != SessionLogType.None && logType != PacketLogType.None || packet != null && logType == PacketLogType.Always)
            {
                if (logType != PacketLogType.Always && (logType == PacketLogType.NameOnly || session.SessionLogType == SessionLogType.NameOnly))
                    Log.Write("[{0}] Receive from {1} : {2}, recvIndex : {3}", session.NodeName, sendUserIndex, packet.ToString(), session.RecvHandleCount);
                else
                    Log.Write("[{0}] Receive from {1} : {2}, recvIndex : {3}", session.NodeName, sendUserIndex, PacketLogFormatter.Instance.Serialize(packet), session.RecvHandleCount);
            }

            handler(sendUserIndex, bBroadcast, (PT)packet);
        }
    }
}

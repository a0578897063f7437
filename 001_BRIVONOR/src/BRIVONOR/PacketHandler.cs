/*
 * Adapts a typed _PacketHandler<ST, PT> delegate to the handler base. handle_packet checks the
 * packet's type, logs it under the same rules used when sending, then calls the delegate with the
 * session cast to ST.
 */
using System;

namespace BRIVONOR
{
    public class PacketHandler<ST, PT> : IPacketHandler
        where ST : Session
    {
        private _PacketHandler<ST, PT> handler;

        public PacketHandler(_PacketHandler<ST, PT> handler)
        {
            this.handler = handler;
        }

        public override Type PacketType { get { return typeof(PT); } }

        public override void handle_packet(Session session, object packet)
        {
            if (!PacketType.Equals(packet.GetType()))
                throw new Exception(string.Format("[{0}] packet doesn't matched with {1}", session.NodeName, PacketType.ToString()));

            PacketLogType logType = PacketAttribute.GetLogType(typeof(PT));
            if (session.SessionLogType != SessionLogType.None && logType != PacketLogType.None || logType == PacketLogType.Always)
            {
                if (logType != PacketLogType.Always && (logType == PacketLogType.NameOnly || session.SessionLogType == SessionLogType.NameOnly))
                    Log.Write("[{0}] Receive : {1}, recvIndex : {2}", session.NodeName, packet.ToString(), session.RecvHandleCount);
                else
                    Log.Write("[{0}] Receive : {1}, recvIndex : {2}", session.NodeName, PacketLogFormatter.Instance.Serialize(packet), session.RecvHandleCount);
            }

            handler((ST)session, (PT)packet);
        }
    }
}

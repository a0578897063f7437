/*
 * Base of the handler managers: keeps one handler per packet id of the id enum given to the
 * constructor, reads a packet from a frame (the short id first, then the body through the id's
 * handler) and dispatches a packet object to its handler by the id of its runtime type.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BRIVONOR
{
    public abstract class IPacketHandlerManager
    {
        private Type packetIdType;
        private CheckEmptyHandlerType checkEmptyHandlerType = CheckEmptyHandlerType.Log;

        protected Dictionary<short, IPacketHandler> m_Handlers = new Dictionary<short, IPacketHandler>();

        protected IPacketHandlerManager(Type packetIdType)
        {
            if (packetIdType.IsEnum == false)
                throw new Exception("packetIdType should be enum");

            this.packetIdType = packetIdType;
        }

        public Type PacketIdType { get { return packetIdType; } }

        public abstract Type SessionType { get; }

        /// <summary>
        /// Sets what CheckEmptyHandler() does when an id of the enum has no handler.
        /// </summary>
        public void CheckEmptyHandler(CheckEmptyHandlerType type)
        {
            checkEmptyHandlerType = type;
        }

        /// <summary>
        /// Every id of PacketIdType needs a handler; missing ones are logged (Log, Manual) or throw
        /// (Exception). Returns true when none is missing.
        /// </summary>
        public bool CheckEmptyHandler()
        {
            List<string> emptyList = new List<string>();
            foreach (object id in Enum.GetValues(packetIdType))
            {
                if (!m_Handlers.ContainsKey(Convert.ToInt16(id)))
                    emptyList.Add(id.ToString());
            }

            if (emptyList.Count == 0)
                return true;

            string message = string.Format("[{0}] handler doesn't exist : {1}", packetIdType.Name, string.Join(", ", emptyList.ToArray()));
            if (checkEmptyHandlerType == CheckEmptyHandlerType.Exception)
                throw new Exception(message);

            Log.WriteError(message);
            return false;
        }

        public object deserialize_packet(Session session, MemoryStream stream, long recvIndex, bool bClose)
        {
            BinaryReader reader = new BinaryReader(stream);
            short packetId = reader.ReadInt16();

            IPacketHandler handler;
            if (!m_Handlers.TryGetValue(packetId, out handler))
            {
                if (bClose)
                    reader.Close();
                throw new Exception(string.Format("[{0}] Packet handler doesn't exist, packetId : {1}, recvIndex : {2}", packetIdType.Name, packetId, recvIndex));
            }

            return handler.deserialize_packet(session, reader, recvIndex, bClose);
        }

        public void handle_packet(Session session, object packet)
        {
            if (!SessionType.IsInstanceOfType(session))
                throw new Exception(string.Format("session {0} is not {1}", session.GetType(), SessionType));

            short packetId = PacketAttribute.GetPacketId(packetIdType, packet.GetType());
            IPacketHandler handler;
            if (!m_Handlers.TryGetValue(packetId, out handler))
                throw new Exception("Packet handler doesn't exist:" + packet.ToString());

            handler.handle_packet(session, packet);
        }
    }
}

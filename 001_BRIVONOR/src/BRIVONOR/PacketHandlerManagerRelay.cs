/*
 * Handles packets that arrive through a RelayConnector, where each packet comes with a sender user
 * index and a broadcast flag. Because of this, dispatch goes through handle_relay_packet rather
 * than the ordinary session path. The abstract base fixes that entry point, and the generic
 * manager finds the handler by the packet's runtime type and passes on all three values.
 */
using System;

namespace BRIVONOR
{
    public abstract class IRelayPacketHandlerManager : IPacketHandlerManager
    {
        public abstract void handle_relay_packet(RelayConnector session, int sendUserIndex, bool bBroadcast, object packet);

        // this method must not be called
        // Connector로부터의 Packet은 다른 방법으로 처리후 handle_relay_packet을 호출해야 한다.
        private void handle_packet(Session session, object packet)
        {
        }

        protected IRelayPacketHandlerManager(Type packetIdType)
            : base(packetIdType)
        {
        }
    }

    public class RelayPacketHandlerManager<ST> : IRelayPacketHandlerManager
        where ST : RelayConnector
    {
        public RelayPacketHandlerManager(Type packetIdType)
            : base(packetIdType)
        {
        }

        public override Type SessionType
        {
            get { return typeof(ST); }
        }

        /// <summary>
        /// The same one-handler-per-id rule applies here, but the handler gets no session, only the
        /// sender index, the broadcast flag and the packet.
        /// </summary>
        public void AddHandler<PT>(_RelayPacketHandler<PT> handler)
        {
            short packetId = PacketAttribute.GetPacketId(PacketIdType, typeof(PT));
            if (m_Handlers.ContainsKey(packetId))
                throw new Exception("Already exist packetId : " + typeof(PT).FullName);
            m_Handlers.Add(packetId, new RelayPacketHandler<PT>(handler));
        }

        public override void handle_relay_packet(RelayConnector session, int sendUserIndex, bool bBroadcast, object packet)
        {
            // The id comes from packet.GetType(), so an instance of a subclass resolves to its own
            // id rather than its base class's, and a null packet throws here.
            short packetId = PacketAttribute.GetPacketId(PacketIdType, packet.GetType());
            IPacketHandler handler;
            // An id with no registered handler throws rather than being dropped, so a type meant
            // to be ignored must be registered with AddDummyHandler.
            if (!m_Handlers.TryGetValue(packetId, out handler))
                throw new Exception("Packet handler doesn't exist:" + packet.ToString());

            ((IRelayPacketHandler)handler).handle_relay_packet(session, sendUserIndex, bBroadcast, packet);
        }

        public void AddDummyHandler<PT>()
        {
            AddHandler<PT>(DummyHandler);
        }

        private void DummyHandler<PT>(int sendUserIndex, bool bBroadcast, PT packet)
        {

        }
    }
}

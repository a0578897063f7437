/*
 * Relay handlers receive packets through handle_relay_packet; the inherited handle_packet is
 * overridden to do nothing.
 */
namespace BRIVONOR
{
    public abstract class IRelayPacketHandler : IPacketHandler
    {
        public abstract void handle_relay_packet(RelayConnector session, int sendUserIndex, bool bBroadcast, object packet);

        protected IRelayPacketHandler() { }
        public override void handle_packet(BRIVONOR.Session session, object packet) { }
    }
}

using BRIVONOR;
namespace O2JamCommon
{
    /// <summary>
    /// Game server connection. Incoming packets are dispatched by PID_G2C ids, and outgoing packets
    /// use PID_C2G ids.
    /// </summary>
    public class GameServer : PassedConnector
    {
        /// <summary>
        /// Set while a song's start has been paid for and its result is not yet acknowledged.
        /// </summary>
        public bool bPlayState = false;

        public GameServer(string xml)
            : base(xml, false, "GameConnector", "O2JamU", new PacketHandlerManager<GameServer>(typeof(PID_G2C)), typeof(PID_C2G))
        {
        }

        public void AddHandler<PT>(_PacketHandler<GameServer, PT> handler)
        {
            ((PacketHandlerManager<GameServer>)m_PacketHandlerManager).AddHandler<PT>(handler);
        }

        /// <summary>
        /// Registers a packet type with no handler attached.
        /// </summary>
        public void AddDummyHandler<PT>()
        {
            ((PacketHandlerManager<GameServer>)m_PacketHandlerManager).AddDummyHandler<PT>();
        }
    }
}

/*
 * Registers handlers for one session type ST, each keyed by the short id that PacketAttribute
 * derives from the packet type within the id enum given to the constructor; handlers are kept in
 * m_Handlers, which comes from the base class.
 */
using System;

namespace BRIVONOR
{
    public class PacketHandlerManager<ST> : IPacketHandlerManager
        where ST : Session
    {
        public PacketHandlerManager(Type packetIdType)
            : base(packetIdType)
        {
        }

        public override Type SessionType
        {
            get { return typeof(ST); }
        }

        public virtual void AddHandler<PT>(_PacketHandler<ST, PT> handler)
        {
            short packetId = PacketAttribute.GetPacketId(PacketIdType, typeof(PT));
            // Only one handler is allowed per packet id, so a second type that maps to the same id
            // throws instead of replacing the first.
            if (m_Handlers.ContainsKey(packetId))
                throw new Exception("Already exist packetId : " + typeof(PT).FullName);
            m_Handlers.Add(packetId, new PacketHandler<ST, PT>(handler));
        }

        /// <summary>
        /// Registers a handler that does nothing, so packets of type PT get an id entry and are
        /// then ignored.
        /// </summary>
        public void AddDummyHandler<PT>()
        {
            AddHandler<PT>(DummyHandler);
        }

        private void DummyHandler<PT>(ST session, PT packet)
        {

        }
    }
}

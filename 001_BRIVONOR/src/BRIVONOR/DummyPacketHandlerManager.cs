/*
 * Manager that gives its base PID as the packet id type, reports ST as the session type and adds
 * no handlers itself.
 */
using System;

namespace BRIVONOR
{
    public class DummyPacketHandlerManager<ST, PID> : IPacketHandlerManager
        where ST : Session
    {
        public DummyPacketHandlerManager()
            : base(typeof(PID))
        {
        }

        public override Type SessionType { get { return typeof(ST); } }
    }
}

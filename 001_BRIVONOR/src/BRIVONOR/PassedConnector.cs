/*
 * Connector whose handshake carries a long connection key. The key starts at zero. The
 * three-argument ConnectTo stores the key it is given just before calling the two-argument
 * ConnectTo, so each connection attempt carries its own key.
 */
using System;
using System.Net.Sockets;

namespace BRIVONOR
{
    public class PassedConnector : Connector
    {
        public PassedConnector(string xmlFilename, bool bFile, string nodePath, string verifyString, IPacketHandlerManager packetHandlerManager, Type sendPacketIdType)
            : base(xmlFilename, bFile, nodePath, verifyString, packetHandlerManager, sendPacketIdType)
        {
            (verify as PassedPacketVerify).connection_key = 0;
        }

        protected override PacketVerify CreateVerify()
        {
            return new PassedPacketVerify();
        }

        public virtual void ConnectTo(string hostname, int port, long connectionKey)
        {
            (verify as PassedPacketVerify).connection_key = connectionKey;

            ConnectTo(hostname, port);
        }
    }
}

/*
 * Connector whose handshake object carries a version string, a short application identifier and a
 * language string. The constructor copies all three into verify, which the cast expects to be the
 * VersionedPacketVerify that CreateVerify returns. Nothing in this class changes them afterward.
 */
using System;
using System.Net.Sockets;

namespace BRIVONOR
{
    public class VersionedConnector : Connector
    {
        public VersionedConnector(string xmlFilename, bool bFile, string nodePath, string verifyString, IPacketHandlerManager packetHandlerManager, Type sendPacketIdType, string version, short application_identifier, string language)
            : base(xmlFilename, bFile, nodePath, verifyString, packetHandlerManager, sendPacketIdType)
        {
            VersionedPacketVerify tmpVerify = verify as VersionedPacketVerify;

            tmpVerify.version = version;
            tmpVerify.application_identifier = application_identifier;
            tmpVerify.language = language;
        }

        protected override PacketVerify CreateVerify()
        {
            return new VersionedPacketVerify();
        }
    }
}

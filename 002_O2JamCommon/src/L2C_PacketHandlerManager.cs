/*
 * Handler manager for VersionedConnector, built over the PID_L2C packet id type.
 */
using System.Net.Sockets;

using BRIVONOR;

internal class L2C_PacketHandlerManager : PacketHandlerManager<VersionedConnector>
{
	public L2C_PacketHandlerManager()
		: base( typeof(PID_L2C) )
	{}
}

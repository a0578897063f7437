/*
 * Requests the player's album list, sending the isNeedAnyInfo flag.
 */
using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.RequestMyAlbumList)]
public class C2G_RequestMyAlbumList
{
	public bool isNeedAnyInfo;

}

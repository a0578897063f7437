/*
 * Packet body for FindAccountAck, carrying a user id and a return code.
 */
using BRIVONOR;

[PacketAttribute( PID_L2C.FindAccountAck )]
public class L2C_FindAccountAck
{
	public string user_id;
	public int return_code;
}

/*
 * Packet body for FindPasswordAck, carrying only a return code.
 */
using BRIVONOR;

[PacketAttribute(PID_L2C.FindPasswordAck)]
public class L2C_FindPasswordAck {
	public int return_code;
}

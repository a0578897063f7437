/*
 * Requests a random play, sending a coin amount as a long.
 */
using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.RequestRandomPlay)]
public class C2G_RequestRandomPlay
{
	public long coin;
};

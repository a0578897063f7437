/*
 * Payment request packet that carries a single cpParam string.
 */
using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.RequestChinaMobilePayment)]
public class C2G_RequestChinaMobilePayment
{
	public string cpParam;
};

using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.RequestPromotion)]
public class C2G_RequestPromotion
{
};

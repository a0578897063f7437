using BRIVONOR;

//toy
[PacketAttribute(PID_C2G.RequestPlayerSimplyInfo)]
public class C2G_RequestPlayerSimplyInfo
{
};

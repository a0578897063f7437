using BRIVONOR;
//정보갱신

[PacketAttribute(PID_C2G.RequestMyMissionInfo)]
public class C2G_RequestMyMissionInfo
{
}

using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.GetRefreshedMyInfo)]
public class C2G_GetRefreshedMyInfo
{

};

using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.GameConfigSettings)]
public class C2G_GameConfigSettings
{

};

using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.RequestChinaMobileCpparam)]
public class C2G_RequestChinaMobileCpparam
{
};

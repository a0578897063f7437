using BRIVONOR;

//toy
[PacketAttribute(PID_C2G.RequestReviewWrite)]
public class C2G_RequestReviewWrite
{
};

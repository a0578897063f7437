using BRIVONOR;

//toy
[PacketAttribute(PID_C2G.RequestAccountRegist)]
public class C2G_RequestAccountRegist
{
    /// <summary>
    /// Account registration with id, password and email.
    /// </summary>
    public string user_id;
    public string user_pw;
    public string user_email;   //Android 오픈 마켓 397880 추가
};


/// <summary>
/// ORIGINAL CS FILE : P_LoginLogout.cs
/// 패킷 번호 :     PID_G2C: :RequestAccountRegistAck 
/// 위치         :     PID_G2C.cs 의 RequestAccountRegistAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestAccountRegistAck)]
public class G2C_RequestAccountRegistAck
{
	/// <summary>
	/// Server-made id, sent with SDK purchases for server verification.
	/// </summary>
	public string user_id;		//서버에서 생성해서 넘겨주는 유저 id    ex) sdk를 통해 유료 구매시 서버에 인증받기 위해 넘겨주는 값
	public int return_code;         // 결과. 0이면 성공 0이 아니오면 실패.			
}

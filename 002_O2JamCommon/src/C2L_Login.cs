using BRIVONOR;

//signal
[PacketAttribute(PID_C2L.Login)]
public class C2L_Login
{
    public LoginPlattform login_platform;	// eLoginMethod 으로 캐스팅
	public string usn;				// snsID
	public string login_id;
	public string password;
	public string email;			// Formal 의 경우 입력
	public bool	isFormal;			// Formal, Guest 구분 (Guest 는 false)
	/// <summary>
	/// Only formal logins may fill this; guest logins leave it at zero.
	/// </summary>
	public int contain_userIndex;  // Formal 인 경우에 값이 들어 갈 수있다.

    public string device_type;		// 디바이스 타입
    public string device_serial;	// 디바이스 번호: Udid
    public string os_version;		// OS 버전

    public string push_token;       //디바이스 토큰 (NSData 타입)
    public string location;         // 플레이어 핸드폰 지역

    public string language;			// :클라이언트 언어

    public string game_version;		//게임 버전 ( iOS 의 경우는, 애플리케이션 버전정보 )
	public string application_keystone;		// 게임 버전/애플리케이션의 키스톤 값 ( 폴라리스, Android 만 원스토어 )

	public bool isCarrierDataNetwork;	// 데이터망 사용여부
};

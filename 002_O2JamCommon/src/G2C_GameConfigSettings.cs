
/// <summary>
/// ORIGINAL CS FILE : P_LoginLogout.cs
/// 패킷 번호 :     PID_G2C.GameConfigSettingsAck
/// 위치         :     PID_G2C.cs 의 GameConfigSettingsAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.GameConfigSettingsAck)]
public class G2C_GameConfigSettings
{
    /// <summary>
    /// Server feature switches; each true means the feature is used.
    /// </summary>
    public bool isAddPopcorn;       // 노래 추가기능(팝콘)      true-사용함    false-사용안함
    public bool isAddFresca;        // 노래 추가기능(프레스카)  true-사용함    false-사용안함
    public bool isWebPurchase;      // 노래 구매 방식           true-웹          false-노래 결제 연동
    public bool isOnLBS;            // 위치기반 사용여부        true-LBS사용     false-LBS미사용
    public bool isUseLifeGauge;     // 곡결과 라이프 게이지     true-사용        false-미사용
    public bool isInMobiUse;        // 인모비 사용여부          true-사용        false-미사용
    public string ownCountry;       // 해당 아이피가 속한 국가		
    /// <summary>
    /// Review interval and reward control the song review prompt.
    /// </summary>
    public int review_interval;     // 노래 리뷰 주기
    public int review_reward;       // 노래 리뷰 포상
    /// <summary>
    /// Spare values with no set meaning.
    /// </summary>
    public int preParam1;           // 여유 파라미터값 1
    public int preParam2;           // 여유 파라미터값 2
    public int preParam3;           // 여유 파라미터값 3
    public int preParam4;           // 여유 파라미터값 4
    public int preParam5;           // 여유 파라미터값 5
}

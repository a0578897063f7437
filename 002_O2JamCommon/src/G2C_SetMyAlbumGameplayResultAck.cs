using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicPlayResult.cs
/// 패킷 번호 :     PID_G2C: :SetMyAlbumGameplayResultAck 
/// 위치         :     PID_G2C.cs 의 SetMyAlbumGameplayResultAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.SetMyAlbumGameplayResultAck)]
public class G2C_SetMyAlbumGameplayResultAck
{
    /// <summary>
    /// Extra amounts from the location service, on top of each song's reward.
    /// </summary>
    public long added_gem;          // LBS에 의해서 보상이 추가된 부분.
    public long added_exp;          // LBS에 의해서 경험치 보상이 추가된 부분.
    public List<P_SongAddedGemList> list;    // 각 곡에 따른 추가보상

    public long reward_exp;    //곡별 경험치 총합
    public long now_exp;       //최종 경험치
    public byte now_level;     //레벨
    public bool beLevelUp;     //레벨업?
    public long next_level_exp;      // 다음 레벨
    public long current_level_exp;   // 현재 레벨
    public List<LevelUpReward> levelupRewardInfo;                   // 레벨업 보상받기
}

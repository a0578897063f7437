using System;
using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicPlayResult.cs
/// 패킷 번호 :     PID_G2C: :SetGameplayResultAck 
/// 위치         :     PID_G2C.cs 의 SetGameplayResultAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.SetGameplayResultAck)]
public class G2C_SetGameplayResultAck
{
    public string album_title;   //앨범의 타이틀
    public DateTime album_release_date; //앨범의 추가된 날짜
    
    public int best_score;                  // 베스트 점수
    public string top_ranker_nickname;      // 1등 닉네임
    public int top_ranker_level;            // 1등 레벨
    public int top_ranker_best_score;       // 1등 점수
    public string top_ranker_country;       // 1등 국가정보

    public byte grade;                      // 곡평가등급
    public long reward_gem;                 // 젬보상
    /// <summary>
    /// Coin left after the play cost.
    /// </summary>
    public long now_coin;                   // 기존 코인 소비 후

    public bool is_new_record;              // 새 기록.
    /// <summary>
    /// Both costs are valid only for type 2 cash songs.
    /// </summary>
    public byte purchase_type;              // 구매 정보이며 0번은 기본 무료곡, 1번은 유료곡, 2는 캐쉬곡임.    
    public int purchase_gem_cost;           // 젬으로 구매한 가격이며 purchase_type이 2번 캐쉬곡일 경우만 유효함.
    public int purchase_origin_cost;        // 원래 가격이며 purchase_type이 2번 캐쉬곡일 경우만 유효함.

    public string LBS_Response_string;     // 위치기반 서비스 실패사유
    /// <summary>
    /// A value of 0 means the mute setting is left as it is.
    /// </summary>
    public string LBS_Response_pre_value;   // 위치기반 서비스 실패사유 사운드값. 0이면 음소거조정안함     
    
    public long reward_exp;    // 유저 경험치 보상
    public long now_exp;       //최종 경험치
    public byte now_level;     //레벨
    public long next_level_exp;      // 다음 레벨
    public long current_level_exp;   // 현재 레벨
    public bool beLevelUp;     // 레벨업? 
    /// <summary>
    /// Rewards for each level gained; beLevelUp flags a level-up.
    /// </summary>
    public List<LevelUpReward> levelupRewardInfo;                   // 레벨업 보상받기
}

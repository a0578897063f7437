using System;


/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :RequestMusicRankingMyRankingAck 
/// 위치         :     PID_G2C.cs 의 RequestMusicRankingMyRankingAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestMusicRankingMyRankingAck)]
public class G2C_RequestMusicRankingMyRankingAck
{
    public string album_title;       //앨범의 타이틀                            
    public DateTime album_release_date; //앨범의 추가된 날짜
    
    public int best_score;              // 해당 음악에 대한 최고 점수        
    public string top_ranker_nickname;     // 랭킹 1등의 닉네임    
    public int top_ranker_best_score;      // 랭킹 1등의 점수
    public string top_ranker_country;      // 랭킹 1등의 국가정보    
    public byte top_ranker_level;          // 랭킹 1등의 레벨

    /// <summary>
    /// 0 free, 1 paid, 2 cash; both costs are valid only for 2.
    /// </summary>
    public byte purchase_type;      // 구매 정보이며 0번은 기본 무료곡, 1번은 유료곡, 2는 캐쉬곡임.
    public int purchase_gem_cost;   // 젬으로 구매한 가격이며 purchase_type이 2번 캐쉬곡일 경우만 유효함.
    public int origin_purchase_cost;   // 원래 가격이며 purchase_type이 2번 캐쉬곡일 경우만 유효함.

}

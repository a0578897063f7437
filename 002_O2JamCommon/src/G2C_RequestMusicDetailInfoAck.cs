using System;
using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_MusicList.cs
/// 패킷 번호 :     PID_G2C: :RequestMusicDetailInfoAck 
/// 위치         :     PID_G2C.cs 의 RequestMusicDetailInfoAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.RequestMusicDetailInfoAck)]
public class G2C_RequestMusicDetailInfoAck
{
    public string album_title;   //앨범의 타이틀
    public DateTime album_release_date; //앨범의 추가된 날짜

    public int best_score;      // 해당 음악에 대한 최고 점수
    /// <summary>
    /// 0 to 5 maps from highest to lowest grade.
    /// </summary>
    public byte grade;          // 자신의 최고 기록 달성도. 0부터 5까지 sss-ss-sa-a-b-c
    public bool isPerfect;      //100% 달성 여부

    public byte purchase_type;          // 구매 정보이며 0번은 기본 무료곡, 1번은 유료곡, 2는 캐쉬곡임.
    /// <summary>
    /// Both costs are valid only when purchase_type is 2.
    /// </summary>
    public int purchase_gem_cost;       // 젬으로 구매한 가격이며 purchase_type이 2번 캐쉬곡일 경우만 유효함.
    public int purchase_origin_cost;    // 원래 가격이며 purchase_type이 2번 캐쉬곡일 경우만 유효함.
    /// <summary>
    /// Top five ranks only.
    /// </summary>
    public List<_GetRankInfo>  rankList;    // 1~5등까지의 # 번호, 레벨, 닉네임, 점수    
}

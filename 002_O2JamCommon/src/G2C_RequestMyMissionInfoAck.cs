using System;
using System.Collections.Generic;


/// <summary>
/// ORIGINAL CS FILE : P_TicketShopPacket.cs
/// 패킷 번호 :     PID_G2C: :RequestMyMissionInfoAck 
/// 위치         :     PID_G2C.cs 의 RequestMyMissionInfoAck
/// </summary>
[BRIVONOR.Packet(PID_G2C.RequestMyMissionInfoAck)]
public class G2C_RequestMyMissionInfoAck
{
	/// <summary>
	/// Current mission progress and its reset time.
	/// </summary>
	public Reward missionInfo;		// 유저가 플레이한 횟수(히스토리) 정보
	public DateTime nextResetTime;	// 서버 시간 기준으로 초기화 되는 시간
	public bool is_Completed;		// 해당 미션까지 게임 플레이를 완료한 경우 true 
	public List<MyMissionInfo> myMissionInfo;	// 미션 반복별 미션 정보
}

using System;


/// <summary>
/// ORIGINAL CS FILE : P_CashPurchase.cs
/// 패킷 번호 :     PID_G2C: :BuyCashItemAck 
/// 위치         :     PID_G2C.cs 의 BuyCashItemAck
/// </summary>

[BRIVONOR.Packet(PID_G2C.BuyCashItemAck)]            
public class G2C_BuyCashItemAck
{
    /// <summary>
    /// post_process true means nothing more is needed; status is valid only when it is false.
    /// </summary>
    public ShopCashItemType type;       // 상품타입
    public bool post_process;           // true   : 포스트 프로세스 불필요.
                                        // false  : 포스트 프로세스 필요
    public int status;                  // 결제 진행상태값. post_process사 false일 경우만 유효하다.
    public int add_data;                // 임시로 사용하는 추가값(의미가 없음)    
    /// <summary>
    /// Total cash the player should hold: inherited cash plus the cash just granted.
    /// </summary>
    public long added_cash;             // 유저가 가져야 하는 캐쉬, 상속 캐쉬+지급 캐쉬    

    public DateTime added_ticket_expired_at; //충전한 하루이용권의 만료시간

}

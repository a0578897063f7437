/*
 * Adds the chip's first property to the game manager's JamTime when the chip activates. On
 * deactivation it records the resulting JamTime, truncated to an int, as the passive use value.
 */
using UnityEngine;

public class ChipJamTime : ChipInGameInterface
{
    // 추가될 시간
    private float   m_fAddTime;
    
    // 일회성
    public override void Init(ChipInfo _Info)
    {
        base.Init(_Info);

        // "일회용"

        m_nUsedPassive = 0;

        m_fAddTime = m_Info.nProperty[0];
    }

    public override void Active()
    {
        base.Active();

        // 애니는 필요없다!?
        // 그대로 주면된다.
        O2Singleton<GamePlayManager>.Ptr.JamTime += m_fAddTime;  

        // 확인용
        Debug.Log( "CHIP CHIP CHIP JamTime - : " + O2Singleton<GamePlayManager>.Ptr.JamTime );
    }

    // 사실 쓰지 않아도 되지만 혹시나 해서
    public override void DeActive()
    {
        base.DeActive();
         m_nUsedPassive = (int)O2Singleton<GamePlayManager>.Ptr.JamTime;
    }
}

/*
 * Lowers the game manager's TotalDamage by the chip's first property when the chip activates. On
 * deactivation it records the resulting TotalDamage, truncated to an int, as the passive use
 * value.
 */
using UnityEngine;

public class ChipLiteShield : ChipInGameInterface
{
    // 차감될 방어도
    private float   m_fShield;

    public override void Init( ChipInfo _Info )
    {
        base.Init(_Info);

        // 일회용이 아니다
        // 곡 시작시에 이펙트 발동
        // 곡 끝날시에 이펙트 비활성화

        m_nUsedPassive = 0;

        m_fShield = m_Info.nProperty[0];
    }

    public override void Active()
    {
        base.Active();

        O2Singleton<GamePlayManager>.Ptr.TotalDamage -= m_fShield;
    }

    public override void DeActive()
    {
        base.DeActive();
        
        m_nUsedPassive = (int)O2Singleton<GamePlayManager>.Ptr.TotalDamage;
    }
}

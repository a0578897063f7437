/*
 * Turns on the game manager's one-touch mode on activation; Init first resets the passive use
 * value to zero.
 */
using UnityEngine;

public class ChipOneTouch : ChipInGameInterface
{
    public override void Init( ChipInfo _Info )
    {
        base.Init(_Info);

        m_nUsedPassive = 0;
    }

    public override void Active()
    {
        base.Active();
        O2Singleton<GamePlayManager>.Ptr.OnOneTouch(true);
    }
}

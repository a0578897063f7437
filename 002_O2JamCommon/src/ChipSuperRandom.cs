using UnityEngine;

public class ChipSuperRandom : ChipInGameInterface
{
    public override void Init( ChipInfo _Info )
    {
        base.Init(_Info);
        O2Singleton<GamePlayManager>.Ptr.m_pattern = GlobalEnum.CHIP.SuperRandom;
    }
}

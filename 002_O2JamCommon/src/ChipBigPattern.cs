/*
 * Initializes the chip normally, then sets GamePlayManager's current pattern to the big-pattern
 * chip.
 */
using UnityEngine;

public class ChipBigPattern : ChipInGameInterface
{
    public override void Init(ChipInfo _Info)
    {
        base.Init(_Info);

        GamePlayManager.Ptr.m_pattern = GlobalEnum.CHIP.BigPattern;
    }
}

/*
 * Sets the game manager's note pattern to Random as soon as the chip is initialized.
 */
using UnityEngine;

public class ChipRandom : ChipInGameInterface
{
    public ChipRandom() { }

    public override void Init( ChipInfo _Info )
    {
        base.Init(_Info);

        O2Singleton<GamePlayManager>.Ptr.m_pattern = GlobalEnum.CHIP.Random;
    }
}

/*
 * Sets the game manager's note pattern to Mirror as soon as the chip is initialized.
 */
using UnityEngine;

public class ChipMirror : ChipInGameInterface
{
    public override void Init( ChipInfo _Info )
    {
        base.Init(_Info);
        
        O2Singleton<GamePlayManager>.Ptr.m_pattern = GlobalEnum.CHIP.Mirror;
    }
    
}

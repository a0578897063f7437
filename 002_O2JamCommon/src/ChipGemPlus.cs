/*
 * Passive item whose activation only resets its passive usage tally to zero.
 */
using UnityEngine;

public class ChipGemPlus : ChipInGameInterface {

    public override void Active() {
        base.Active();

        m_nUsedPassive = 0;
    }
}

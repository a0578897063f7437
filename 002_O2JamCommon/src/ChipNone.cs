/*
 * Adds nothing to ChipInGameInterface, so every call runs its base behaviour.
 */
using UnityEngine;

public class ChipNone : ChipInGameInterface
{    
}

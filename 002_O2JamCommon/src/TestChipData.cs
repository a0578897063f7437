using UnityEngine;

// ChipInfo stands twice; the game builds the fuller copy in ChipInGameInterface.cs, so this one
// stays out of the build.
#if TEST_CHIP_INFO
/// <summary>
/// Serializable so chip entries can be edited in the inspector.
/// </summary>
[System.Serializable]
public class ChipInfo
{
    public GlobalEnum.CHIP m_chip_id;
}
#endif
/// <summary>
/// Holds a chip list set up in the inspector.
/// </summary>
public class TestChipData : O2Singleton<TestChipData> 
{
    public ChipInfo[] m_chipData;
}

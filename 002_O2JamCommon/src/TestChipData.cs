using UnityEngine;

/// <summary>
/// Serializable so chip entries can be edited in the inspector.
/// </summary>
[System.Serializable]
public class ChipInfo
{
    public GlobalEnum.CHIP m_chip_id;
}
/// <summary>
/// Holds a chip list set up in the inspector.
/// </summary>
public class TestChipData : O2Singleton<TestChipData> 
{
    public ChipInfo[] m_chipData;
}

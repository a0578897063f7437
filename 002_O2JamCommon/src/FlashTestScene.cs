using UnityEngine;

/// <summary>
/// Test scene that starts a play session with chips picked by index from the test chip data.
/// </summary>
public class FlashTestScene : UnityBehaviour {
    public int  m_nActiveChipDataIdx;
    public int  m_nPassiveChipDataIdx;
    public int  m_nPatternChipDataIdx;

    public Transform m_camera;
    public bool m_bPotrait = true;

    public GamePlayManager m_manager;


	// Use this for initialization
	void Start () 
    {
        // Orientation is set before Init so the manager starts in the chosen layout.
        if( m_bPotrait )
            m_manager.m_Orientation = ScreenOrientation.Portrait;
        else
            m_manager.m_Orientation = ScreenOrientation.LandscapeLeft;

        // An index beyond the table leaves that chip empty (no chip, as GameTestScene plays), so
        // any slot can be left empty by a large index; a negative index still throws.
        ChipInfo activeChip =  new ChipInfo();        
        if( O2Singleton<TestChipData>.Ptr.m_chipData.Length  > m_nActiveChipDataIdx )
        {
            activeChip = O2Singleton<TestChipData>.Ptr.m_chipData[m_nActiveChipDataIdx];
        }

        ChipInfo passiveChip = new ChipInfo();
        if (O2Singleton<TestChipData>.Ptr.m_chipData.Length > m_nPassiveChipDataIdx)
        {
            passiveChip = O2Singleton<TestChipData>.Ptr.m_chipData[m_nPassiveChipDataIdx];
        }

        ChipInfo patternChip = new ChipInfo();
        if (O2Singleton<TestChipData>.Ptr.m_chipData.Length > m_nPatternChipDataIdx)
        {
            patternChip = O2Singleton<TestChipData>.Ptr.m_chipData[m_nPatternChipDataIdx];
        }


        // Caps the frame rate at 60 for this test session.
        Application.targetFrameRate = 60;
        m_manager.Init();
        // The chips are set after Init and before InitGameData, so they are in place when the game
        // data is built.
        m_manager.SetChipData( activeChip, passiveChip, patternChip  );        
        m_manager.InitGameData(null, null, null);       // music asset handle.
        return;
           
        
	}

}

/*
 * Starts a gameplay session on its own. It sets the manager's orientation, passes three default
 * ChipInfo objects, maps each clip under its name plus ".mp3", then initializes the manager, loads
 * the chart at m_strFilePath + m_strFileName and starts play.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTestScene : UnityBehaviour
{
	public int m_nActiveChipDataIdx = 0;
	public int m_nPassiveChipDataIdx = 0;
	public int m_nPatternChipDataIdx = 0;
	public Transform m_camera;
	public GamePlayManager m_manager;
	public string m_strFilePath;
	public string m_strFileName;

	public bool m_bPotrait = true;
	public List<AudioClip> m_MP3Data;
	// Use this for initialization
	void Start ()
	{
		if(m_bPotrait) {
			m_manager.m_Orientation = ScreenOrientation.Portrait;
		}
		else {
			m_manager.m_Orientation = ScreenOrientation.Landscape;
		}

		ChipInfo actChip = new ChipInfo();
		ChipInfo pasChip = new ChipInfo();
		ChipInfo patChip = new ChipInfo();
        Application.targetFrameRate = 60;

        Dictionary<string, AudioClip> dic = new Dictionary<string, AudioClip>();
        foreach (var clip in m_MP3Data)
        {
            Debug.Log(" clip.name - " + clip.name);
            // Dictionary.Add throws ArgumentException if two clips have the same name.
            dic.Add(clip.name + ".mp3", clip);
        }

	    m_manager.Init();
        m_manager.SetChipData(actChip, pasChip, patChip);
	    m_manager.InitGameData(m_strFilePath + m_strFileName, dic);
        m_manager.Play(140, true);

	}
}

/*
 * Shared base for in-game items, plus their setup data. ChipInfo carries an item id, a gem value
 * and a list of integer properties that each item reads by position. The base class defines the
 * lifecycle the manager calls (Init, SetTransformOfEffect, Active, Tick, OnClick, DeActive) and
 * holds usage tallies the manager reads at the end. It also provides prefab and sound loading
 * helpers. Its static counters and changed flags are shared by every item instance.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ChipInfo
{
    public GlobalEnum.CHIP eID = GlobalEnum.CHIP.None;
    public int nGem;
    /// <summary>
    /// Read by index, e.g. ChipFlashBack takes entries 0 and 1, so the list must be at least that
    /// long.
    /// </summary>
    public List<int> nProperty;

	public byte visiableLevel = 0;
		
		
    public ChipInfo()
    {
        nProperty = new List<int>();
    }
}

public class ChipInGameEnum
{
    // ACTIVE
    public enum eFLASHBACK { TUNE, NUMBER, END }
    public enum eEXPLOSION { TUNE, NUMBER, JUDGE_RESULT, COOLDOWN, END }
    public enum eMISSCARE { TIME, NUMBER, ORIGIN_RESULT, TRANS_RESULT, END }
    public enum eJAMCOMBOTIME { SUSTAINMENT_TIME, END }
    public enum eMEDICINE { NUMBER, ORIGIN_RESULT, TRANS_RESULT, END }
    public enum eLIFERECOVERY { LIFE, NUMBER, END }
    public enum eGEMPLUS {  END }

    // PASSIVE
    public enum eRELIEVE_JUDDGE { TIME, NUMBER, EXCELLENT_JUDDGE, GOOD_JUDDGE, END }
    public enum eONETOUCH { END }
    public enum eLITESHIELD { SHIELD }
}

public class ChipInGameInterface : UnityBehaviour
{
    protected const string CHIP_RESOURCE_PATH = "_CHIP";
    protected const string AUDIO_RESOURCE_PATH = "_Audio";

    protected ChipInfo m_Info;
    protected NoteRenderer m_NoteRenderer;
    protected bool m_bActive;

    /// <summary>
    /// Static, so shared by all items and kept between games; nothing here resets them.
    /// </summary>
    protected static bool m_bChangedNumActive = false;
    protected static bool m_bChangedNumPassive;
    protected static bool m_bChangedNumPattern;
    protected static int m_nNumActive;
    protected static int m_nNumPassive;
    protected static int m_nNumPattern;

    protected AudioClip m_clpAudio;

    /// <summary>
    /// Float tally of active use; ChipInGameManager.End truncates it to int.
    /// </summary>
    protected float m_fUsedActive;
    protected int m_nUsedPassive;

    public bool IsActive { get { return m_bActive; } }

    public float UsedActive()
    {
        return m_fUsedActive;
    }

    public int UsedPassive()
    {
        return m_nUsedPassive;
    }

    public virtual void Init(ChipInfo _Info)
    {
        m_Info = _Info;
        Debug.Log("CHIP : " + m_Info.eID.ToString());
    }

    public virtual void Active()
    {
    }

    public virtual void Tick()
    {
    }

    public virtual void DeActive()
    {
        UnLoadAudioResource();
    }

    /// <summary>
    /// The default click only marks the item active; ChipFlashBack overrides it.
    /// </summary>
    public virtual void OnClick(IUIObject _Obj)
    {
        m_bActive = true;
    }

    /// <summary>
    /// Instantiates the prefab as a child of the parent with zero local position and rotation, then
    /// rescales all its GUI objects. On non-HD devices it flags textured sprites as half textures.
    /// Logs and returns null when the prefab is not found.
    /// </summary>
    protected GameObject LoadPrefab(GameObject _objParent, string _strPath)
    {
        GameObject _objPrefab = GUI_Base.PrefabLoad(_strPath);
        if (_objPrefab == null)
        {
            Debug.Log("LoadPrefab() _strPath - " + _strPath);
            return null;
        }

        Debug.Log("objPrefab - : " + _objPrefab.name);
        Debug.Log("objParent - : " + _objParent.name);

        GameObject _objInstance = (GameObject)Object.Instantiate(_objPrefab);
        _objInstance.transform.parent = _objParent.transform;
        _objInstance.transform.localPosition = Vector3.zero;
        _objInstance.transform.localEulerAngles = Vector3.zero;

        List<GameObject> _lsGUIObject = new List<GameObject>();
        EZCamera.GetAllGUIObject(_objInstance, ref _lsGUIObject, false);
        EZCamera.Rescale(ref _lsGUIObject);

        if (!GlobalData.IsHD())
        {
            for (int i = 0; i < _lsGUIObject.Count; ++i)
            {
                SimpleSprite _sprite = _lsGUIObject[i].GetComponent<SimpleSprite>();
                if (_sprite != null && _sprite.renderer.material.mainTexture != null)
                {
                    _sprite.IsHalfTexture = true;
                }
            }
        }

        return _objInstance;
    }

    protected void LoadAudioResource(string _strAudio)
    {
        // The clip is looked up as "_Audio/<name>"; if that fails, m_clpAudio stays null and the
        // failure is only logged.
        m_clpAudio = Resources.Load(AUDIO_RESOURCE_PATH + "/" + _strAudio) as AudioClip;

        if (m_clpAudio == null)
        {
            Debug.Log(string.Format("LoadAudioResource failed... - : {0}", _strAudio));
        }
    }

    private void UnLoadAudioResource()
    {
        // Only drops the reference; nothing is unloaded here.
        m_clpAudio = null;
    }

    protected void PlayOnClickedSound()
    {
        PB_Audio.PlayOneShotSound(m_clpAudio);
    }

    public virtual void SetTransformOfEffect(GameObject[] _aobjSocket)
    {
    }
}

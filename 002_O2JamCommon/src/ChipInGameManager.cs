/*
 * Singleton that owns a game's one active, one passive and one pattern item. Init loads each
 * item's prefab from a path built from a kind prefix and the item id, and initialises the items
 * only if all three loaded. SetTransformOfEffect, Active, Tick, OnButtonClick and End then forward
 * to the items. Active enables ticking. End deactivates the items, copies their usage tallies and
 * the game's total into its own properties, destroys them and stops ticking, so those properties
 * stay readable after the game.
 */
using UnityEngine;

public class ChipInGameManager
{
    const string CHIP_RESOURCE_PATH = "_CHIP";
    const string CHIP_ACTIVE_LEAD = "active";
    const string CHIP_PASSIVE_LEAD = "passive";
    const string CHIP_PATTERN_LEAD = "pattern";
    const string CHIP_NONE_LEAD = "chip";

    private ChipInGameInterface m_ChipInGameActive;
    private ChipInGameInterface m_ChipInGamePassive;
    private ChipInGameInterface m_ChipInGamePattern;

    private int m_nUsedActive;
    private int m_nUsedPassive;
    private int m_nTotalUsedResultAdapter;
	
	public int UsedActive         { get { return m_nUsedActive; } }
	public int UsedPassive        { get { return m_nUsedPassive; } }
	public int TotalUsedResultAdapter { get { return m_nTotalUsedResultAdapter; } }
	
    private bool m_bInit = false;

    /// <summary>
    /// Created on first access and never replaced.
    /// </summary>
    private static ChipInGameManager _instance;
    public static ChipInGameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ChipInGameManager();
            }

            return _instance;
        }
    }

    private void Clear()
    {
    }

    /// <summary>
    /// The path is "_CHIP/&lt;lead&gt;_&lt;id&gt;", except that a NONE id uses the "chip" prefix,
    /// giving "_CHIP/chip_NONE". Logs and returns null when the instance has no
    /// ChipInGameInterface.
    /// </summary>
    ChipInGameInterface LoadPrefab(ChipInfo _Info, string _Lead)
    {
        string _strPath;

        // The none chip's prefab keeps the name "chip_NONE" although the member is written None.
        if (_Info.eID == GlobalEnum.CHIP.None)
            _strPath = string.Format("{0}_{1}", CHIP_NONE_LEAD, _Info.eID.ToString().ToUpper());
        else
			_strPath = string.Format("{0}_{1}", _Lead, _Info.eID.ToString());
		
        GameObject _objAsset = GUI_Base.PrefabLoad(string.Format("{0}/{1}", CHIP_RESOURCE_PATH, _strPath ));
        GameObject _objInstance = Object.Instantiate(_objAsset) as GameObject;
        ChipInGameInterface _Component = _objInstance.GetComponent<ChipInGameInterface>();

        _objAsset = null;
        // Runs after Instantiate, once the local asset reference has been cleared.
        Resources.UnloadUnusedAssets();

        if (_Component != null)
        {
            return _Component;
        }
        else
        {
            Debug.Log(string.Format("{0} : LoadPrefab failed...", _Info.eID.ToString()));
            return null;
        }
    }
	
    public void Init(ChipInfo _ActiveInfo, ChipInfo _PassiveInfo, ChipInfo _PatternInfo )
	{
		Debug.Log("Init( ChipInfo _ActiveInfo, ChipInfo _PassiveInfo, ChipInfo _PatternInfo )" );
		
        m_ChipInGameActive = LoadPrefab(_ActiveInfo, CHIP_ACTIVE_LEAD);
        m_ChipInGamePassive = LoadPrefab(_PassiveInfo, CHIP_PASSIVE_LEAD);
        m_ChipInGamePattern = LoadPrefab(_PatternInfo, CHIP_PATTERN_LEAD);

        // All three must load; otherwise none is initialised and m_bInit is false.
        if (m_ChipInGameActive == null || m_ChipInGamePassive == null || m_ChipInGamePattern == null)
        {
            m_bInit = false;
            if (m_ChipInGameActive != null) { Object.DestroyImmediate(m_ChipInGameActive.gameObject, true); m_ChipInGameActive = null; }
            if (m_ChipInGamePassive != null) { Object.DestroyImmediate(m_ChipInGamePassive.gameObject, true); m_ChipInGamePassive = null; }
            if (m_ChipInGamePattern != null) { Object.DestroyImmediate(m_ChipInGamePattern.gameObject, true); m_ChipInGamePattern = null; }
            Debug.Log("ChipInGameManager Init failed...");
            return;
        }

        m_ChipInGameActive.Init(_ActiveInfo);
        m_ChipInGamePassive.Init(_PassiveInfo);
        m_ChipInGamePattern.Init(_PatternInfo);
    }
	
    public void SetTransformOfEffect(GameObject[] _aobjSocket)
    {
        // Expects a successful Init, which leaves all three items or none, so the active item
        // stands for all three.
        if (m_ChipInGameActive == null)
        {
            Debug.LogError("ChipInGameManager::Init() failed...");
            return;
        }

        m_ChipInGameActive.SetTransformOfEffect(_aobjSocket);
        m_ChipInGamePassive.SetTransformOfEffect(_aobjSocket);
        m_ChipInGamePattern.SetTransformOfEffect(_aobjSocket);
    }

    public void Active()
    {
        // Ticking begins here rather than in Init, so items run only after their Active setup.
        if (m_ChipInGameActive == null)
            return;

        m_bInit = true;

        m_ChipInGameActive.Active();
        m_ChipInGamePassive.Active();
        m_ChipInGamePattern.Active();
    }

    public void Tick()
    {
        if (!m_bInit)
            return;

        m_ChipInGameActive.Tick();
        m_ChipInGamePassive.Tick();
        m_ChipInGamePattern.Tick();
    }

    public void End()
    {
        m_ChipInGameActive.DeActive();
        m_ChipInGamePassive.DeActive();
        m_ChipInGamePattern.DeActive();

        // Tallies are read after DeActive but before destruction. The active tally is truncated,
        // so 4.5 becomes 4.
        m_nUsedActive = (int)m_ChipInGameActive.UsedActive();
        m_nUsedPassive = m_ChipInGamePassive.UsedPassive();
        m_nTotalUsedResultAdapter = O2Singleton<GamePlayManager>.Ptr.TotalUsedResultAdapter;

        // Destroys the instances at once; the fields still refer to them until the next Init.
        Object.DestroyImmediate(m_ChipInGameActive.gameObject, true);
        Object.DestroyImmediate(m_ChipInGamePassive.gameObject, true);
        Object.DestroyImmediate(m_ChipInGamePattern.gameObject, true);

        m_bInit = false;
    }

    public void OnButtonClick(IUIObject _Obj)
    {
        // Only the active item receives button clicks.
        m_ChipInGameActive.OnClick(_Obj);
    }
}

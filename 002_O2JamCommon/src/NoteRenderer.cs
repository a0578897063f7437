/*
 * Draws the falling notes of a rhythm game and relays score, combo, gauge and effect display calls
 * to a loaded common UI object. ResoureceLoad must run first: it loads material textures and
 * creates the GameCommonUI that Init and most relay methods dereference. Init builds pools of
 * hidden sprites, 60 short notes and 7 long notes per channel, each long note having body, start
 * and end pieces, and measures each lane from its start, end and check-line transforms. Each
 * DrawNote call then places one note along its lane's direction. In landscape mode a pooled slot
 * stays bound to a note id across frames; in portrait mode slots are handed out in order each
 * frame and Tick hides the leftovers. UpdateUI applies queued effect, score, combo and result
 * requests, spreading them across three consecutive calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoteRenderer : O2Singleton<NoteRenderer>
{
    /// <summary>
    /// Number of long-note slots pooled per channel; a channel can show at most this many long
    /// notes at once.
    /// </summary>
    public static readonly int m_nMaxLongNoteCount = 7;
    /// <summary>
    /// Size of the single short-note pool shared by all channels.
    /// </summary>
    public static readonly int m_nMaxNoteCount = 60;

    public static readonly string IMAGE_RESOURCE_PATH = "NoteMaterialImages";
    public static readonly string PREFABS_RESOURCE_PATH = "NotePrefabs";
    
    /// <summary>
    /// Each material receives a texture named after the material when ResoureceLoad runs, and loses
    /// it in UnloadMaterialTextures.
    /// </summary>
    public Material[] m_Materials = new Material[0];
    public Material m_perfactMaterial;
    public string m_strCommonUIPrefab;
    public string m_strPerfectPrefab;

    private GameCommonUI m_commonUI;

    private bool m_bComboGageKeepEffect;
    /// <summary>
    /// The setter toggles the combo-keep effect object, so it requires m_commonUI to exist.
    /// PlayBitEffect reads the flag to replay the effect on each beat.
    /// </summary>
    public bool ComboGageKeepEffect
    {
        get
        {
            return m_bComboGageKeepEffect;
        }
        set
        {
            if (value)
            {
                m_commonUI.m_jamComboKeepEffect.gameObject.active = true;
            }
            else
            {
                m_commonUI.m_jamComboKeepEffect.gameObject.active = false;
            }

            m_bComboGageKeepEffect = value;
        }
    }

    
    public string m_strGameOverPrefab;
    public Material m_gameOverMaterial;

    /// <summary>
    /// Landscape bookkeeping for one pooled sprite slot. nIndex is the slot in the short or
    /// per-channel long pool, and the other fields cache the last applied position and scale so
    /// small changes can skip transform writes.
    /// </summary>
    class RenderInfo
    {
        public float fStartScale;
        public float fEndScale;

        public Vector3 vStartPosition;
        public Vector3 vEndPosition;

        public int nIndex;
        
        public bool bLongNote;

        /// <summary>
        /// Reset on acquisition; DrawLandscapeNote never reads it.
        /// </summary>
        public float fHeight;
    }

    /// <summary>
    /// Selects DrawLandscapeNote over DrawPortraitNote and disables Tick's per-frame hiding, since
    /// landscape slots are released by id instead.
    /// </summary>
    public bool m_IsLandscape;

    public Animation[] m_bitEffect;
    public PackedSprite[] m_NoteLine;


    public Transform[] m_start;
    /// <summary>
    /// Captured from m_start in Init; portrait and landscape positions are measured from m_endPos
    /// and the check line instead.
    /// </summary>
    Vector3[] m_startPos;
    public Transform[] m_end;
    Vector3[] m_endPos;
    public Transform[] m_checkLine;

    public GameObject[] m_LongNote;
    Transform[] m_LongNoteTr;
    public GameObject[] m_LongNoteStart;
    public GameObject[] m_LongNoteEnd;

    Vector2[] m_LongNoteSize;
    Vector3[] m_LongNoteStartSize;
    Vector3[] m_LongNoteEndSize;

    public GameObject m_note;
    public PackedSprite[] m_effect;

    public GameObject m_objLRelieveJuddge;
    public GameObject m_objRRelieveJuddge;

    PackedSprite[] m_arrNote;
    Transform[] m_arrNoteTr;
    
    SimpleSprite[][] m_arrLongNote;
    Transform[][] m_arrLongNoteTr;

    PackedSprite[][] m_arrLongNoteStart;
    Transform[][] m_arrLongNoteStartTr;

    PackedSprite[][] m_arrLongNoteEnd;
    Transform[][] m_arrLongNoteEndTr;

    PerfectUI m_perfectUI;
    
    float[] m_fHeight;
    float[] m_fDummySpace;

    /// <summary>
    /// Portrait only: number of short-note slots used so far this frame. Tick resets it to 0. It
    /// also feeds the z offset that layers overlapping sprites.
    /// </summary>
    int m_currentIndex;
    /// <summary>
    /// Portrait only: per-channel count of long-note slots used this frame, reset by Tick.
    /// </summary>
    int[] m_currentLongIndex;

    bool m_bInit;

    /// <summary>
    /// Height of the long-note body template sprite. It is the unit that converts distances into
    /// body scale and UV coordinates.
    /// </summary>
    float m_fOriginHeight;

    O2Input input;
    eINPUTSTATE[] state;
    /// <summary>
    /// Unit vector per lane pointing from the check line toward the lane start, along which every
    /// note is offset.
    /// </summary>
    Vector3[] m_noteDir;
    Transform tr;

    /// <summary>
    /// Scale applied at the far end of the lane (t = 1 in Callinear); m_fEndScale applies at t = 0.
    /// </summary>
    public float m_fStartScale = 1f;
    public float m_fEndScale = 1f;

    public float[] Height
    {
        get { return m_fHeight; }
    }

    public float[] DummySpace
    {
        get { return m_fDummySpace; }
    }

    /// <summary>
    /// Sign multiplier for the landscape UV computation: 1 normally, -1 on LandscapeRight, where
    /// the x axis of the lane is flipped.
    /// </summary>
    float f = 1;
    Vector3 tempVector = Vector3.zero;
    /// <summary>
    /// While true, every landscape position and scale is rewritten each draw; while false, writes
    /// happen only past the change thresholds.
    /// </summary>
    bool bOptionImage = true;
    
    /// <summary>
    /// Per channel, maps the caller's note id to the pooled slot currently showing it (landscape
    /// only).
    /// </summary>
    Dictionary<int, RenderInfo>[] m_noteRenderInfo;
    /// <summary>
    /// Free short-note slots; the first entry is taken on acquire, and released slots are appended.
    /// </summary>
    List<RenderInfo> m_sleepNote;
    List<RenderInfo>[] m_sleepLongNote;

    /// <summary>
    /// Swaps each material reference for its localized counterpart in place through the ref
    /// parameter, before any texture is assigned.
    /// </summary>
    protected override void DoAwake()
    {
        base.DoAwake();
        for (int i = 0; i < m_Materials.Length; ++i)
        {
            LocalizeManager.Ptr.GetLocalizeMaterial(ref m_Materials[i]);
        }
    }
    
    /// <summary>
    /// Textures are loaded first so the instantiated UI renders with them.
    /// </summary>
    public void ResoureceLoad()
    {
        LoadMaterialTextures();

        //CommonUI Load
        GameObject objCommonUI = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/" + m_strCommonUIPrefab);
        GameObject go = (GameObject)GameObject.Instantiate(objCommonUI);
        m_commonUI = go.GetComponent<GameCommonUI>();
        
        Transform tr = m_commonUI.transform;
        tr.parent = this.transform;
        tr.localPosition = Vector3.zero;
        // The renderer root is turned 180 degrees on LandscapeRight, and only here; other
        // orientations keep whatever rotation it already has, apart from LandscapeLeft which is
        // reset to zero.
        if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
        {
            this.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
        }
        else if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft)
        {
            this.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }

        // Dropping the prefab reference lets UnloadUnusedAssets release the prefab asset, since
        // only the instance is still needed.
        objCommonUI = null;
        
        Resources.UnloadUnusedAssets();
    }
    
    protected override void DoOnDestroy()
    {
        Debug.Log("NoteRenderer Destroy");

        base.DoOnDestroy();
    }

    /// <summary>
    /// After this, m_bInit is false, so every draw and tick call returns early until Init runs
    /// again.
    /// </summary>
    public void UnloadResources()
    {
        UnloadMaterialTextures();
        UnloadObject();
    }

    Rect tempRect = new Rect(0, 0, 0, 0);
    bool bBigPattern;
    Vector3 v = Vector3.zero;
    
    /// <summary>
    /// First call: builds all sprite pools and per-lane arrays. Later calls: only deactivate the
    /// templates again. Both paths then re-measure the lanes from the current transforms, reset the
    /// common UI and re-register effect callbacks. Requires ResoureceLoad first, because
    /// m_commonUI.Init is called unconditionally.
    /// </summary>
    public void Init()
    {
        tempRect.Set(0, 0, 0, 0);
        // Cached for the whole round; the draw methods consult it to decide short-note scaling.
        bBigPattern = GlobalData.Instance.ChipPatternSelected == GlobalEnum.CHIP.BigPattern ? true : false;
        v = Vector3.zero;
        
        if (m_bInit == false)
        {
            m_bDrawPlayEffect = new bool[m_start.Length];
            m_bInit = true;

            // All pooled clones are parented to the same parent as the first long-note template,
            // not to this object.
            tr = m_LongNote[0].transform.parent;
            
            m_arrNote = new PackedSprite[m_nMaxNoteCount];
            m_arrNoteTr = new Transform[m_nMaxNoteCount];
            m_sleepNote = new List<RenderInfo>();
            
            for (int i = 0; i < m_nMaxNoteCount; ++i)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(m_note);
                Transform tr2 = obj.transform;
                tr2.parent = this.tr;
                tr2.localRotation = Quaternion.identity;
                // Clones start far off screen and hidden, so an unused slot never shows at the
                // origin.
                tr2.position = new Vector3(999, 999, 999);
                tr2.localScale = m_note.transform.localScale;

                m_arrNote[i] = obj.GetComponent<PackedSprite>();
                m_arrNote[i].Hide(true);
                m_arrNoteTr[i] = obj.transform;

                RenderInfo render = new RenderInfo();
                render.nIndex = i;
                m_sleepNote.Add(render);
            }
            // The template itself is turned off; only the clones are ever drawn.
            m_note.SetActiveRecursively(false);

            int nLength = m_LongNote.Length;
            m_arrLongNote = new SimpleSprite[nLength][];
            m_arrLongNoteStart = new PackedSprite[nLength][];
            m_arrLongNoteEnd = new PackedSprite[nLength][];
            
            m_currentLongIndex = new int[m_LongNote.Length];

            m_LongNoteTr = new Transform[nLength];

            m_arrLongNoteTr = new Transform[nLength][];
            m_arrLongNoteStartTr = new Transform[nLength][];
            m_arrLongNoteEndTr = new Transform[nLength][];

            m_LongNoteSize = new Vector2[nLength];
            m_LongNoteStartSize = new Vector3[nLength];
            m_LongNoteEndSize = new Vector3[nLength];

            // Read from the template before its UVs are reset; every channel shares this single
            // reference height.
            m_fOriginHeight = m_LongNote[0].GetComponent<SimpleSprite>().height;

            m_noteRenderInfo = new Dictionary<int, RenderInfo>[nLength];
            m_sleepLongNote = new List<RenderInfo>[nLength];
            
            for (int i = 0; i < nLength; ++i)
            {
                m_sleepLongNote[i] = new List<RenderInfo>();
                m_noteRenderInfo[i] = new Dictionary<int, RenderInfo>();

                m_LongNoteTr[i] = m_LongNote[i].transform;

                m_arrLongNote[i] = new SimpleSprite[m_nMaxLongNoteCount];
                m_arrLongNoteStart[i] = new PackedSprite[m_nMaxLongNoteCount];
                m_arrLongNoteEnd[i] = new PackedSprite[m_nMaxLongNoteCount];


                m_arrLongNoteTr[i] = new Transform[m_nMaxLongNoteCount];
                m_arrLongNoteStartTr[i] = new Transform[m_nMaxLongNoteCount];
                m_arrLongNoteEndTr[i] = new Transform[m_nMaxLongNoteCount];

                SimpleSprite sprite = m_LongNote[i].GetComponent<SimpleSprite>();
                // The template's UVs are reset to the full texture before cloning so every clone
                // starts with the full rectangle; landscape drawing later narrows it per note.
                tempRect.Set(0, 0, 1, 1);

                sprite.SetUVs(tempRect);
                sprite.UpdateUVs();

                for (int j = 0; j < m_nMaxLongNoteCount; ++j)
                {
                    RenderInfo render = new RenderInfo();
                    render.nIndex = j;
                    m_sleepLongNote[i].Add(render);

                    GameObject obj = (GameObject)GameObject.Instantiate(m_LongNote[i]);
                    Transform tr2 = obj.transform;
                    tr2.parent = this.tr;
                    tr2.localRotation = Quaternion.identity;
                    tr2.position = new Vector3(999, 999, 999);
                    tr2.localScale = Vector3.one;

                    m_arrLongNote[i][j] = obj.GetComponent<SimpleSprite>();
                    m_arrLongNote[i][j].Hide(true);
                    m_arrLongNoteTr[i][j] = obj.transform;

                    obj = (GameObject)GameObject.Instantiate(m_LongNoteStart[i]);
                    tr2 = obj.transform;
                    tr2.parent = this.tr;
                    tr2.localRotation = Quaternion.identity;
                    tr2.position = new Vector3(999, 999, 999);
                    tr2.localScale = Vector3.one;

                    m_arrLongNoteStart[i][j] = obj.GetComponent<PackedSprite>();
                    m_arrLongNoteStart[i][j].Hide(true);
                    m_arrLongNoteStartTr[i][j] = obj.transform;


                    obj = (GameObject)GameObject.Instantiate(m_LongNoteEnd[i]);
                    tr2 = obj.transform;
                    tr2.parent = this.tr;
                    tr2.localRotation = Quaternion.identity;
                    tr2.position = new Vector3(999, 999, 999);
                    tr2.localScale = Vector3.one;

                    m_arrLongNoteEnd[i][j] = obj.GetComponent<PackedSprite>();
                    m_arrLongNoteEnd[i][j].Hide(true);
                    m_arrLongNoteEndTr[i][j] = obj.transform;
                }

                m_LongNote[i].SetActiveRecursively(false);
                m_LongNoteStart[i].SetActiveRecursively(false);
                m_LongNoteEnd[i].SetActiveRecursively(false);

                // Sizes are sampled from clone 0 of each channel; the start-cap size packs its y
                // offset into z.
                m_LongNoteSize[i] = new Vector2(m_arrLongNote[i][0].width, m_arrLongNote[i][0].height);
                m_LongNoteStartSize[i] = new Vector3(m_arrLongNoteStart[i][0].width, m_arrLongNoteStart[i][0].height, m_arrLongNoteStart[i][0].offset.y);
                m_LongNoteEndSize[i] = new Vector3(m_arrLongNoteEnd[i][0].width, m_arrLongNoteEnd[i][0].height, m_arrLongNoteEnd[i][0].offset.y);
            }

            // Lane geometry arrays are indexed by channel and sized from m_start, so m_end and
            // m_checkLine must have at least as many entries.
            m_fHeight = new float[m_start.Length];
            m_startPos = new Vector3[m_start.Length];
            m_noteDir = new Vector3[m_start.Length];

            m_endPos = new Vector3[m_end.Length];
        }
        else
        {
            m_note.SetActiveRecursively(false);

            int nLength = m_LongNote.Length;
            for (int i = 0; i < nLength; ++i)
            {
                m_LongNote[i].SetActiveRecursively(false);
                m_LongNoteStart[i].SetActiveRecursively(false);
                m_LongNoteEnd[i].SetActiveRecursively(false);
            }
        }

        m_commonUI.Init();

        ComboGageKeepEffect = false;

        int nLength2 = m_start.Length;
        for (int i = 0; i < nLength2; ++i)
        {
            // Lane length is the world distance from start to end. Example: start at y = 600 and
            // end at y = 100 gives a height of 500.
            v = m_start[i].position - m_end[i].position;
            m_fHeight[i] = v.magnitude;
            m_startPos[i] = m_start[i].position;
            // Direction points from the check line toward the start, so a positive grid value
            // moves a note up the lane, away from the judge point.
            m_noteDir[i] = m_startPos[i] - m_checkLine[i].position;
            m_noteDir[i].Normalize();
        }

        nLength2 = m_end.Length;
        for (int i = 0; i < nLength2; ++i)
        {
            m_endPos[i] = m_end[i].position;
        }

        nLength2 = m_effect.Length;
        for (int i = 0; i < nLength2; ++i)
        {
            m_effect[i].gameObject.SetActiveRecursively(false);
            // When an effect animation finishes, its object is deactivated again, so PlayEffect
            // can retrigger it later.
            m_effect[i].SetAnimCompleteDelegate(AnimCompleteDelegate);
        }

        input = O2Singleton<O2Input>.Ptr;
    }

    public void InitDummySpace()
    {
        m_fDummySpace = new float[m_start.Length];

        int nLength = m_start.Length;
        for (int i = 0; i < nLength; ++i)
        {
            v = m_checkLine[i].position - m_endPos[i];
            m_fDummySpace[i] = v.magnitude;
            m_fDummySpace[i] = m_fDummySpace[i] / m_fHeight[i];
        }
    }

    /// <summary>
    /// Called once per frame after the portrait draws. Slots below the current counter were used
    /// this frame; still-visible slots above it are left over from a frame that drew more, and are
    /// hidden. The counters then restart at 0. It also shows each lane's key-press line while its
    /// key is held.
    /// </summary>
    public void Tick()
    {
        if (m_bInit == false)
            return;

        if (m_IsLandscape == false)
        {
            //note 비활성화
            int nLength = m_arrNote.Length;
            for (int i = m_currentIndex; i < nLength; ++i)
            {
                // Used slots are contiguous from index 0, so the first hidden slot ends the
                // leftover run.
                if (m_arrNote[i].IsHidden())
                {
                    break;
                }
                else
                {
                    m_arrNote[i].Hide(true);
                }
            }
            m_currentIndex = 0;

            //long note 비활성화
            int nLength2 = 0;
            nLength = m_arrLongNote.Length;
            for (int j = 0; j < nLength; ++j)
            {
                nLength2 = m_arrLongNote[j].Length;
                for (int i = m_currentLongIndex[j]; i < nLength2; ++i)
                {
                    if (m_arrLongNote[j][i].IsHidden())
                    {
                        break;
                    }
                    else
                    {
                        m_arrLongNote[j][i].Hide(true);
                        m_arrLongNoteStart[j][i].Hide(true);
                        m_arrLongNoteEnd[j][i].Hide(true);
                    }
                }
                m_currentLongIndex[j] = 0;
            }
        }
        
        if (input == null)
            return;
        state = input.KeyState;
        if (state == null)
            return;

        // Key state is indexed by lane, so KeyState must hold at least as many entries as
        // m_NoteLine.
        int nLength3 = m_NoteLine.Length;
        for (int i = 0; i < nLength3; ++i)
        {
            if (state[i] == eINPUTSTATE.STATE_NONE)
            {
                m_NoteLine[i].Hide(true);
            }
            else
            {
                m_NoteLine[i].Hide(false);
            }
        }
    }

    public void TouchDelegate(EZValueChangedDelegate del)
    {
        m_commonUI.TouchDelegate(del);
    }
    public void ShakeVisible(bool visible)
    {
        m_commonUI.ShakeVisible(visible);
    }

    public void TouchVisible(bool visible)
    {
        m_commonUI.TouchVisible(visible);
    }
    #region Chip Img Control

    public void ShakeImageVisible(bool _bVisible)
    {
        m_commonUI.ShakeImageVisible(_bVisible);
    }

    public void TouchImageVisible(bool _bVisible)
    {
        m_commonUI.TouchImageVisible(_bVisible);
    }

    #endregion
    public void PlayBitEffect()
    {
        if (m_bInit == false)
            return;

        int nLength = m_bitEffect.Length;
        for (int i = 0; i < nLength; ++i)
        {
            m_bitEffect[i].Play();
        }

        // Reactivates and restarts the combo-keep effect on each beat while the flag is set.
        if (ComboGageKeepEffect)
        {
            m_commonUI.m_jamComboKeepEffect.gameObject.active = true;
            m_commonUI.m_jamComboKeepEffect.Play();
        }
    }

    bool[] m_bDrawPlayEffect;

    /// <summary>
    /// Only queues the hit effect for the lane; UpdateUI plays it on that lane's turn. Repeated
    /// calls before then collapse into one play.
    /// </summary>
    public void PlayEffect(int nChannel)
    {
        if (m_bInit == false)
            return;

        m_bDrawPlayEffect[nChannel] = true;
    }

    public void AnimCompleteDelegate(SpriteBase obj)
    {
        obj.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Returns every landscape slot on every channel to its free pool and hides all its sprite
    /// pieces, leaving each channel's map empty.
    /// </summary>
    public void ClearRenderInfo()
    {

        for (int i = 0; i < m_noteRenderInfo.Length; ++i)
        {
            foreach (KeyValuePair<int, RenderInfo> pair in m_noteRenderInfo[i])
            {
                if (pair.Value.bLongNote)
                {
                    m_arrLongNote[i][pair.Value.nIndex].Hide(true);
                    m_arrLongNoteStart[i][pair.Value.nIndex].Hide(true);
                    m_arrLongNoteEnd[i][pair.Value.nIndex].Hide(true);
                    m_sleepLongNote[i].Add(pair.Value);
                }
                else
                {
                    m_arrNote[pair.Value.nIndex].Hide(true);
                    m_sleepNote.Add(pair.Value);
                }
            }

            m_noteRenderInfo[i].Clear();
        }
    }

    /// <summary>
    /// Releases one landscape note by the caller's id. Unknown ids are ignored, so a repeated
    /// removal does nothing.
    /// </summary>
    public void RemoveRenderInfo(int nChannel, int nIndex)
    {
        if (m_noteRenderInfo[nChannel].ContainsKey(nIndex))
        {
            RenderInfo render = m_noteRenderInfo[nChannel][nIndex];

            if (render.bLongNote)
            {
                m_arrLongNote[nChannel][render.nIndex].Hide(true);
                m_arrLongNoteStart[nChannel][render.nIndex].Hide(true);
                m_arrLongNoteEnd[nChannel][render.nIndex].Hide(true);
                m_sleepLongNote[nChannel].Add(render);
            }
            else
            {
                m_arrNote[render.nIndex].Hide(true);
                m_sleepNote.Add(render);
            }

            m_noteRenderInfo[nChannel].Remove(nIndex);
        }
    }

    bool bUpdateHeight;
    /// <summary>
    /// Places one note in landscape mode. A note id keeps its pooled slot across frames until
    /// removed. When the pool for that kind is empty, the note is simply not drawn. Grid values are
    /// reshaped by CalLandscapePos so notes speed up toward the check line, and scale is
    /// interpolated along the same curve.
    /// </summary>
    public void DrawLandscapeNote(DrawInfo info)
    {
        f = 1f;
        if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
        {
            f = -1f;
        }

        int nChannel = info.nChannel;

        // Lazily computed on the first landscape draw, after Init has measured the lanes.
        if (m_fDummySpace == null)
        {
            InitDummySpace();
        }

        // Usable length from check line to lane start. Example: height 500 and dummy 0.1 give 450,
        // and a grid of 0.1 becomes 0, the check line.
        float fHeight = (1f - m_fDummySpace[nChannel]) * m_fHeight[nChannel];
        info.fGrid = info.fGrid - m_fDummySpace[nChannel];

        // Start-cap height as a fraction of the body reference height. It is trimmed from the note
        // length so the cap does not extend the note.
        float fTemp3 = m_LongNoteStartSize[nChannel].y / m_fOriginHeight;
        


        tempVector = Vector3.zero;
        tempRect.Set(0, 0, 0, 0);

        if (info.nType == (int)ENOTETYPE.eTYPE_LONGNOTESTART)
        {
            //long note
            RenderInfo render;
            if (m_noteRenderInfo[nChannel].ContainsKey(info.nIndex))
            {
                render = m_noteRenderInfo[nChannel][info.nIndex];
            }
            else
            {
                if (m_sleepLongNote[nChannel].Count == 0)
                    return;

                // A new id takes the first free slot, and its cache is zeroed before use.
                render = m_sleepLongNote[nChannel][0];

                render.bLongNote = true;
                render.fStartScale = 0;
                render.fEndScale = 0;
                render.fHeight = 0;
                render.vEndPosition = Vector3.zero;
                render.vStartPosition = Vector3.zero;

                m_sleepLongNote[nChannel].RemoveAt(0);
                m_noteRenderInfo[nChannel].Add(info.nIndex, render);
            }
                

            int nIdx = render.nIndex;

            // Length is clamped at 0, so a note shorter than its cap collapses to zero length
            // instead of inverting.
            info.fHeight -= fTemp3;
            if (info.fHeight < 0)
                info.fHeight = 0;

            // The start cap is the tail end (grid + length) and the end cap sits at the grid
            // position. Both go through the same curve, so the on-screen length shrinks near the
            // check line.
            float fStart = info.fGrid + info.fHeight;
            fStart = CalLandscapePos(fStart);
            float fEnd = CalLandscapePos(info.fGrid);

            // Start
            v = m_noteDir[nChannel] * (fStart * fHeight);

            // O2Distance is squared, so 2.56 is a move of about 1.6 units. The body is recomputed
            // only when the start cap actually moves.
            if (bOptionImage || O2Distance(v, render.vStartPosition) > 2.5600002f)
            {
                bUpdateHeight = true;
                render.vStartPosition = v;
                
                // Negative z from slot plus frame counter stacks overlapping sprites so later
                // slots draw in front.
                tempVector.Set(0, 0, -(nIdx + m_currentIndex));
                m_arrLongNoteStartTr[nChannel][nIdx].position = m_checkLine[nChannel].position + v + tempVector;
            }
            else
            {
                bUpdateHeight = false;
            }

            // Example with m_fEndScale 1 and m_fStartScale 0.5: fStart 0 gives 1, fStart 1 gives
            // 0.5.
            float fScale = Callinear(m_fEndScale, m_fStartScale, fStart);
            if (bOptionImage || O2Abs(render.fStartScale - fScale) > 0.014f)
            {
                render.fStartScale = fScale;
                tempVector.Set(fScale, fScale, 1);
                m_arrLongNoteStartTr[nChannel][nIdx].localScale = tempVector;
            }

            m_arrLongNoteStart[nChannel][nIdx].Hide(false);

            //End
            v = m_noteDir[nChannel] * (fEnd * fHeight);

            fScale = Callinear(m_fEndScale, m_fStartScale, fEnd);
            // Near the check line, under 1.7 units away, the end cap is always moved, so it does
            // not lag at the judge point.
            if (bOptionImage || O2Distance(v, render.vEndPosition) > 2.5600002f || (fEnd * fHeight) < 1.7f)
            {
                render.vEndPosition = v;
                
                tempVector.Set(0, 0, -(nIdx + m_currentIndex));

                m_arrLongNoteEndTr[nChannel][nIdx].position = m_checkLine[nChannel].position + v + tempVector; 
            }
            if (bOptionImage || O2Abs(render.fEndScale - fScale) > 0.014f)
            {
                render.fEndScale = fScale;
                tempVector.Set(fScale, fScale, 1);
                m_arrLongNoteEndTr[nChannel][nIdx].localScale = tempVector;
            }

            m_arrLongNoteEnd[nChannel][nIdx].Hide(false);
            //~End

            if (bUpdateHeight)
            {
                // Vertical span between the caps in units of the template height becomes the
                // body's y scale, stretching one template-height sprite across the gap.
                float fTemp = m_arrLongNoteStartTr[nChannel][nIdx].localPosition.y - m_arrLongNoteEndTr[nChannel][nIdx].localPosition.y;
                fTemp /= m_fOriginHeight;

                // The body is centred between the caps on x, while y and z come from the channel's
                // template, z shifted by the slot so bodies layer.
                float fCenter = (m_arrLongNoteStartTr[nChannel][nIdx].position.x + m_arrLongNoteEndTr[nChannel][nIdx].position.x) * 0.5f;
                tempVector.Set(fCenter, m_LongNoteTr[nChannel].position.y, m_LongNoteTr[nChannel].position.z - nIdx);
                m_arrLongNoteTr[nChannel][nIdx].position = tempVector;

                tempVector.Set(1, fTemp, 1);
                m_arrLongNoteTr[nChannel][nIdx].localScale = tempVector;

                //height
                fStart = (m_endPos[nChannel].x - m_arrLongNoteStartTr[nChannel][nIdx].position.x) / m_fOriginHeight;
                // The distance of each cap from the lane end, in template heights with the
                // orientation sign, gives the texture window. The body's UV rectangle runs from
                // fEnd with height fStart minus fEnd.
                fStart *= f;
                fEnd = (m_endPos[nChannel].x - m_arrLongNoteEndTr[nChannel][nIdx].position.x) / m_fOriginHeight;
                fEnd *= f;
                fHeight = fStart - fEnd;
                tempRect.Set(0, fEnd, 1, fHeight);
                m_arrLongNote[nChannel][nIdx].SetUVs(tempRect);
                m_arrLongNote[nChannel][nIdx].Hide(false);
                m_arrLongNote[nChannel][nIdx].UpdateUVs();
                //~height
            }
        }
        else
        {
            // short note
            RenderInfo info2;
            if (m_noteRenderInfo[nChannel].ContainsKey(info.nIndex))
            {
                info2 = m_noteRenderInfo[nChannel][info.nIndex];
            }
            else
            {
                if (m_sleepNote.Count == 0)
                    return;
                // The first free short slot is bound to this id, and its animation is set to the
                // lane's frames once on acquisition.
                info2 = m_sleepNote[0];

                info2.bLongNote = false;
                info2.fStartScale = 0;
                info2.vStartPosition = Vector3.zero;

                m_sleepNote.RemoveAt(0);
                m_noteRenderInfo[nChannel].Add(info.nIndex, info2);

                m_arrNote[info2.nIndex].PlayAnim(nChannel);
            }

            int nIdx = info2.nIndex;

            float fTemp2 = CalLandscapePos(info.fGrid);
            // Lerps from 1 at the check line to m_fStartScale at the far end. Example: curve value
            // 0.5 with m_fStartScale 0.6 gives 0.8.
            float fScale = Callinear(1, m_fStartScale, fTemp2);
            fTemp2 *= fHeight;

            v = m_noteDir[nChannel] * fTemp2;
            if (bOptionImage || O2Distance(v, info2.vStartPosition) > 2.5600002f)
            {
                info2.vStartPosition = v;
                tempVector.Set(0, 0, -(nIdx + m_currentLongIndex[nChannel]));

                m_arrNoteTr[nIdx].position = m_checkLine[nChannel].position + v + tempVector;
            }

            if (bOptionImage || O2Abs(info2.fStartScale - fScale) > 0.014f)
            {
                info2.fStartScale = fScale;
                tempVector.Set(fScale, fScale, 1);
                // With the big chip pattern, landscape short notes keep unit scale instead of
                // shrinking with distance.
                if (bBigPattern == true)
                {
                    m_arrNoteTr[nIdx].localScale = Vector3.one;
                }
                else
                {
                    m_arrNoteTr[nIdx].localScale = tempVector;
                }
            }

            m_arrNote[info2.nIndex].Hide(false);
        }
    }

    /// <summary>
    /// Maps a linear grid value to a lane fraction that compresses near the check line. Example: 1
    /// gives 1.0, 0 gives 0. Input is clamped at -0.15, giving -0.84, which keeps the denominator
    /// at 0.25 or more and away from zero at -0.4.
    /// </summary>
    public float CalLandscapePos(float fGrid)
    {
        if (fGrid < -0.15f)
            fGrid = -0.15f;

        return -0.56f / (fGrid + 0.4f) + 1.4f;
    }

    /// <summary>
    /// Same curve offset by 1 instead of 1.4. Example: 1 gives 0.6, 0 gives -0.4, and -0.15 or
    /// below gives -1.24.
    /// </summary>
    public float CalPortraitPos(float fGrid)
    {
        if (fGrid < -0.15f)
            fGrid = -0.15f;

        return -0.56f / (fGrid + 0.4f) + 1f;
    }

    /// <summary>
    /// Linear interpolation: t = 0 returns start, t = 1 returns end, and values outside 0..1
    /// extrapolate.
    /// </summary>
    public float Callinear(float start, float end, float t)
    {
        return (1 - t) * start + t * end;
    }

    /// <summary>
    /// Places one note in portrait mode, taking the next slot of this frame's counter. Positions
    /// are linear in grid along the lane from the end point. Once this frame's slots run out,
    /// further notes are dropped; for short notes a warning is logged.
    /// </summary>
    public void DrawPortraitNote(DrawInfo info)
    {
        tempRect.Set(0, 0, 0, 0);
        int nChannel = info.nChannel;

        v = Vector3.zero;
        tempVector = Vector3.zero;

        

        if (info.nType == (int)ENOTETYPE.eTYPE_LONGNOTESTART) //Long Note
        {
            int nIdx = m_currentLongIndex[nChannel];
            if (nIdx >= m_arrLongNote[nChannel].Length)
                return;

            // Half of the body length left after removing two cap heights, clamped at 0. Example:
            // lane 500, note length 0.2 gives 100; a cap height of 10 leaves 80, so the half is
            // 40.
            float fTemp = m_fHeight[nChannel] * info.fHeight;
            fTemp -= m_arrLongNoteStart[nChannel][nIdx].height * 2;
            fTemp /= 2;

            if (fTemp < 0)
                fTemp = 0;

            // Body centre. Continuing the example, grid 0.1 gives 50 + 40 = 90. The end cap then
            // lands at 50 and the start cap at 130.
            float fTemp2 = info.fGrid * m_fHeight[nChannel] + fTemp;


            //꼬리 핵심
            m_arrLongNote[nChannel][nIdx].SetSize(m_arrLongNote[nChannel][nIdx].width, 2 * fTemp);

            // The UV height grows with body length (80 / 6 ≈ 13.3 in the example), so the texture
            // repeats rather than stretches as the body lengthens.
            float fTemp3 = 2 * fTemp / 6;
            tempRect.Set(0, 0, 1, fTemp3);
            m_arrLongNote[nChannel][nIdx].SetUVs(tempRect);

            v = m_noteDir[nChannel] * fTemp2;
            tempVector.Set(0, 0, -(nIdx + m_currentIndex));
            m_arrLongNoteTr[nChannel][nIdx].position = m_endPos[nChannel] + v + tempVector;
            m_arrLongNote[nChannel][nIdx].Hide(false);

            v = m_noteDir[nChannel] * (fTemp2 - fTemp);
            m_arrLongNoteEnd[nChannel][nIdx].Hide(false);

            tempVector.Set(0, 0, -(nIdx + m_currentIndex));
            m_arrLongNoteEndTr[nChannel][nIdx].position = m_endPos[nChannel] + v + tempVector;

            v = m_noteDir[nChannel] * (fTemp2 + fTemp);
            tempVector.Set(0, 0, -(nIdx + m_currentIndex));
            m_arrLongNoteStartTr[nChannel][nIdx].position = m_endPos[nChannel] + v + tempVector;
            m_arrLongNoteStart[nChannel][nIdx].Hide(false);


            m_currentLongIndex[nChannel]++;
        }
        else  //Short Note
        {
            int nIdx = m_currentIndex;
            if (nIdx >= m_arrNote.Length)
            {
                Debug.LogWarning("nIdx >= m_arrNote.Length");
                return;
            }

            // Animation is switched only when the slot last showed another lane, because slots are
            // reused across lanes frame to frame.
            if (m_arrNote[nIdx].CurAnimIndex != nChannel)
            {
                m_arrNote[nIdx].PlayAnim(nChannel);
            }


            float fTemp = info.fGrid * m_fHeight[nChannel];
            m_arrNote[nIdx].Hide(false);
            v = m_noteDir[nChannel] * fTemp;
            tempVector.Set(0, 0, -(nIdx + m_currentLongIndex[nChannel]));
            m_arrNoteTr[nIdx].position = m_endPos[nChannel] + v + tempVector;

            // The counter advances only after a successful draw, so Tick's leftover hiding sees
            // exactly the slots used.
            m_currentIndex++;

            //크기RATE 계산
            if (bBigPattern == true)
            {
                // The big pattern scales notes by the portrait curve from 1 toward 2. Example:
                // grid 1 gives 1.6.
                float fTemp2 = CalPortraitPos(info.fGrid);
                float fScale = Callinear(1, 2, fTemp2);
                tempVector.Set(fScale, fScale, 1);
                m_arrNoteTr[nIdx].localScale = tempVector;
                
            }
        }
    }

	public void DrawNote(DrawInfo info)
    {
        if (m_bInit == false)
            return;

        if (m_IsLandscape)
        {
            DrawLandscapeNote(info);
        }
        else
        {
            DrawPortraitNote(info);
        }

        
    }
	
    /// <summary>
    /// Returns the squared distance with no square root, so thresholds compared against it are
    /// squared lengths.
    /// </summary>
    private float O2Distance(Vector3 _vec3A, Vector3 _vec3B)
    {
        return (_vec3A.x - _vec3B.x) * (_vec3A.x - _vec3B.x) 
             + (_vec3A.y - _vec3B.y) * (_vec3A.y - _vec3B.y) 
             + (_vec3A.z - _vec3B.z) * (_vec3A.z - _vec3B.z);
    }
    
    private float O2Abs(float _fOri)
    {
        return (_fOri > 0) ? _fOri : (_fOri * -1f);
    }

    System.DateTime dateTime;
    System.TimeSpan timeSpan;

    int m_ndrawIndex;
    /// <summary>
    /// Handles one of three slots per call, cycling 0, 1, 2: lane-0 effect and score, then lane-1
    /// and lane-3 effects and combo, then result and lane-2 and lane-4 effects. A queued request
    /// therefore waits up to three calls. Lanes 2 to 4 are length-checked, so setups with fewer
    /// lanes skip them.
    /// </summary>
    public void UpdateUI()
    {
        if (m_ndrawIndex == 0)
        {
            if (m_bDrawPlayEffect[0])
            {
                m_bDrawPlayEffect[0] = false;
                m_effect[0].gameObject.SetActiveRecursively(true);
                m_effect[0].PlayAnim(0);
            }

            if (m_bDrawScore)
            {
                m_commonUI.DrawScore(m_nScore);
                m_bDrawScore = false;
            }
        }
        else if (m_ndrawIndex == 1)
        {
            if (m_bDrawPlayEffect[1])
            {
                m_bDrawPlayEffect[1] = false;
                m_effect[1].gameObject.SetActiveRecursively(true);
                m_effect[1].PlayAnim(0);
            }

            if (m_bDrawCombo)
            {
                m_commonUI.DrawCombo(m_nCombo, m_comboType);
                m_bDrawCombo = false;
            }


            if (m_bDrawPlayEffect.Length > 3 && m_bDrawPlayEffect[3])
            {
                m_bDrawPlayEffect[3] = false;
                m_effect[3].gameObject.SetActiveRecursively(true);
                m_effect[3].PlayAnim(0);
            }
        }
        else if (m_ndrawIndex == 2)
        {
            if (m_bDrawResult)
            {
                m_commonUI.DrawNoteResult(m_result);
                m_bDrawResult = false;
            }

            if (m_bDrawPlayEffect.Length > 2 && m_bDrawPlayEffect[2])
            {
                m_bDrawPlayEffect[2] = false;
                m_effect[2].gameObject.SetActiveRecursively(true);
                m_effect[2].PlayAnim(0);
            }

            if (m_bDrawPlayEffect.Length > 4 && m_bDrawPlayEffect[4])
            {
                m_bDrawPlayEffect[4] = false;
                m_effect[4].gameObject.SetActiveRecursively(true);
                m_effect[4].PlayAnim(0);
            }
        }

        ++m_ndrawIndex;
        if (m_ndrawIndex > 2)
            m_ndrawIndex = 0;
    }

	bool m_bDrawResult;
	eCHECKRESULT m_result;
	/// <summary>
	/// Immediate mode also clears any pending queued result, so an older value is not redrawn on a
	/// later UpdateUI pass. Otherwise only the latest result is kept.
	/// </summary>
	public void DrawNoteResult(eCHECKRESULT result, bool bImmediately = false)
	{
        if (m_bInit == false)
            return;

		if (bImmediately)
		{
			m_bDrawResult = false;
	        m_commonUI.DrawNoteResult(result);
		}
		else
		{
			m_bDrawResult = true;
			m_result = result;
		}
	}

    bool m_bDrawScore;
	int m_nScore;
    /// <summary>
    /// Always deferred; only the last score set before the next slot-0 pass is drawn.
    /// </summary>
    public void DrawScore(int nScore)
    {
        m_bDrawScore = true;
		m_nScore = nScore;
    }

    bool m_bDrawCombo;
    int m_nCombo;
    eCHECKRESULT m_comboType;
    /// <summary>
    /// Same immediate-or-queued scheme as DrawNoteResult, keeping only the latest combo and type.
    /// </summary>
    public void DrawCombo(int nCombo, eCHECKRESULT eType, bool bImmediately = false)
    {
        if (bImmediately)
        {
            m_commonUI.DrawCombo(nCombo, eType);
            m_bDrawCombo = false;
        }
        else
        {
            m_bDrawCombo = true;
            m_nCombo = nCombo;
            m_comboType = eType;
        }
    }

    public void PlayComboEffect(int nJam)
    {
        m_commonUI.PlayComboEffect(nJam);
    }
    
    /// <summary>
    /// Takes a 1-based gauge number and converts it to the 0-based gauge array index; 0 would index
    /// -1.
    /// </summary>
    public void PlayComboGageEffect(int nJam)
    {
        nJam -= 1;
        m_commonUI.m_comboGage[nJam].PlayJamEffect();
    }
    
    public void SetComboDisableImg(int nGage)
    {
        Debug.Log("SetComboDisableImg - " + nGage);
        m_commonUI.SetComboDisableImg(nGage);
    }

    public void SetComboGage(int nJam, int nJamGage, float fValue)
    {
        m_commonUI.SetComboGage(nJam, nJamGage, fValue);
    }

    public void CleanComboGage()
    {
        m_commonUI.CleanComboGage();
    }

    void OnDrawGizmos()
    {
    }

    /// <summary>
    /// While bOptionImage is true, the texture is assigned even when null. Otherwise a null texture
    /// turns the background object off.
    /// </summary>
    public void setBackGroundImage(Texture2D tex)
    {
        if (bOptionImage || tex != null)
            m_commonUI.m_backGround.renderer.material.mainTexture = tex;
        else
            m_commonUI.m_backGround.active = false;
    }

    public void SetReadyCount(int nNum)
    {
        m_commonUI.SetReadyCount(nNum);
    }

    /// <summary>
    /// The texture is loaded into the material only when effects are enabled; the prefab is
    /// instantiated and played either way. The instance is kept in m_perfectUI so IsPlayPerfectAni
    /// can poll it.
    /// </summary>
    public void PlayPerfectAni(PerfectEffectEnd perfectEffectEnd)
    {
        if (GlobalData.Instance.OptionEffect)
        {
            // Non-HD devices load the variant of each image with the "-half" suffix.
            string strHalf = (!GlobalData.IsHD()) ? "-half" : string.Empty;
            Texture2D texTemp = BytesImage.Load(IMAGE_RESOURCE_PATH + "/" + m_perfactMaterial.name + strHalf);
            m_perfactMaterial.mainTexture = texTemp;
        }

        GameObject objPerfectPrefab = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/" + m_strPerfectPrefab);
        GameObject go = (GameObject)GameObject.Instantiate(objPerfectPrefab);
        m_perfectUI = go.GetComponent<PerfectUI>();
        
        // The overlay is turned -90 degrees on LandscapeRight and +90 on LandscapeLeft, opposite
        // signs so it reads upright in both.
        if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
        {
            go.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
        }
        else if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft)
        {
            go.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        }

        EZCamera.Rescale(go);
        m_perfectUI.Play(perfectEffectEnd);
    }

    /// <summary>
    /// True only while the last created perfect overlay exists and is active.
    /// </summary>
    public bool IsPlayPerfectAni()
    {
        if ((m_perfectUI != null) && (m_perfectUI.active))
        {
            return true;
        }

        return false;
    }

    void LoadMaterialTextures()
    {
        for (int i = 0, n = m_Materials.Length; i < n; ++i)
        {
            string strHalf = (!GlobalData.IsHD()) ? "-half" : string.Empty;
            Texture2D texTemp = BytesImage.Load(IMAGE_RESOURCE_PATH + "/" + m_Materials[i].name + strHalf);
            Debug.Log(IMAGE_RESOURCE_PATH + "/" + m_Materials[i].name + strHalf);
            m_Materials[i].mainTexture = texTemp;
        }
    }

    void UnloadMaterialTextures()
    {
        int nLength = m_Materials.Length;
        for (int i = 0; i < m_Materials.Length; ++i)
        {
            // Destroys the texture assets themselves, with destroying assets allowed, not just the
            // references.
            Object.DestroyImmediate(m_Materials[i].mainTexture, true);
            m_Materials[i].mainTexture = null;
        }
        // Both the material array and the perfect material become null here, so this runs once per
        // load.
        m_Materials = null;

        
        Object.DestroyImmediate(m_perfactMaterial.mainTexture, true);
        m_perfactMaterial.mainTexture = null;
        m_perfactMaterial = null;

        m_commonUI.m_backGround.renderer.material.mainTexture = null;

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Drops the pool and geometry references and clears m_bInit, so later draw calls return early.
    /// Resources are then unloaded and a garbage collection is forced.
    /// </summary>
    public void UnloadObject()
    {
        m_startPos = null;
        m_endPos = null;
        m_LongNoteTr = null;

        m_LongNoteSize = null;
        m_LongNoteStartSize = null;
        m_LongNoteEndSize = null;

        m_arrNote = null;
        m_arrNoteTr = null;

        m_arrLongNote = null;
        m_arrLongNoteTr = null;
        m_arrLongNoteStart = null;
        m_arrLongNoteStartTr = null;
        m_arrLongNoteEnd = null;
        m_arrLongNoteEndTr = null;

        m_bInit = false;

        Object.DestroyImmediate(m_commonUI);
        m_commonUI = null;

        Resources.UnloadUnusedAssets();

        System.GC.Collect();
    }

    public void PlayMissCombo(int nCombo)
    {
        m_commonUI.PlayMissCombo(nCombo);
    }

    public void PlayMissGage()
    {
        m_commonUI.PlayMissGage();
    }

    #region Chip Img Control

    public void SetChipIcon(string strActive, string strPassive, string strPattern)
    {
        m_commonUI.SetChipIcon(strActive, strPassive, strPattern);
    }

    public void SetChipButtonControl(bool _bEnable)
    {
        m_commonUI.SetChipButtonControl(_bEnable);
    }

    public void SetChipButtonDelegate(EZValueChangedDelegate _Del)
    {
        m_commonUI.SetChipButtonDelegate(_Del);
    }

    public void OnJudgementAdapter(bool _bActive)
    {
        m_commonUI.OnJudgementAdapter(_bActive);
    }

    public GameObject[] GetTransformOfEffect()
    {
        return m_commonUI.m_objChipSocket;
    }

    #endregion
    
    public void VisibleLifeGauge(bool bVisible)
	{
		m_commonUI.VisibleLifeGauge(bVisible);
	}
	
	public void SetLifeGauge(float value)
	{
		m_commonUI.SetLifeGauge(value);		
	}

    /// <summary>
    /// Always loads the texture, unlike PlayPerfectAni. The overlay is rotated for the device
    /// orientation, rescaled, parented under this renderer and started. The callback is attached to
    /// the receiver on the new instance.
    /// </summary>
    public void PlayGameOverAni(GameOverEventReceiver.delegateAnimationEnd aniEnd)
    {
        string strHalf = (!GlobalData.IsHD()) ? "-half" : string.Empty;
        Texture2D texTemp = BytesImage.Load(IMAGE_RESOURCE_PATH + "/" + m_gameOverMaterial.name + strHalf);
        m_gameOverMaterial.mainTexture = texTemp;

        GameObject objGameOverPrefab = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/" + m_strGameOverPrefab);
        GameObject go = (GameObject)GameObject.Instantiate(objGameOverPrefab);

        if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
        {
            go.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
        }
        else if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft)
        {
            go.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        }

        EZCamera.Rescale(go);

        go.transform.parent = this.transform;
        go.animation.Play();
        go.GetComponent<GameOverEventReceiver>().m_onAnimationEnd = aniEnd;
    }

    public void PlayDangerAni()
    {
        m_commonUI.PlayDangerAni();
    }
}

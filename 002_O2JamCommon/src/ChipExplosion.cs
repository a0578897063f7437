/*
 * An in-game chip that, when clicked while the song plays, gives one preset result to every
 * unjudged note from each note channel's current position up to a fixed number of grid units
 * ahead. Init reads the result, span, use count and cooldown from the chip info.
 * SetTransformOfEffect must then load the effect, flash, counter and cooldown objects that the
 * click path uses. Tick later reports the judged notes to GamePlayManager one at a time on a
 * BPM-based interval, and once the span has passed it turns the judgement adapters back off.
 */
using UnityEngine;

/// <summary>
///  판정 결과 (explosionResult)
///  - 0 : perfect
///  - 1 : great
///  - 2 : good
///  - 3 : bad 
/// </summary>
public class ChipExplosion : ChipInGameInterface
{
    /// <summary>
    /// State for one activation: excellectCombo counts results still to report, comboUpdateTime is
    /// the interval between reports, and explosionEndGrid is the last grid position covered.
    /// </summary>
    private struct ExplosionProperty
    {
        public eCHECKRESULT explosionResult;
        public int nCoolDown;
        public int excellectCombo;
        public float comboUpdateTime;
        public float explosionEndGrid;

        public int tunesCount;
       
        public int remainCount;
    }

    public string CHIP_RESOURCE_EFFECT_L;
    public string CHIP_RESOURCE_EFFECT_R;
    public string CHIP_RESOURCE_FLASH;
    public string CHIP_RESOURCE_NUMBER;
    public string CHIP_RESOURCE_COOLDOWN;
    public string CHIP_RESOURCE_SOUND;

    private string m_strPrefab;

    // Effect1
    private GameObject m_objFlash;
    private EZAnimate m_aniFlash;

    // Effect2
    private Effect_Explosion m_EffectScript;
    private GameObject m_objEffect;

    // Remain Count
    private PackedSprite m_imgNumber;
    private GameObject m_objNumber;

    // Cool Down.
    private ChipInGameCoolDown m_cigCoolDown;
    private GameObject m_objCoolDown;

    private bool m_bUpdate;
    private ExplosionProperty m_Property = new ExplosionProperty();

    // manager
    private NoteManager m_noteManager;
    private GamePlayManager m_gamePlayManager;
    private NoteRenderer m_noteRender;

    private float m_currentTime;

    public override void Init(ChipInfo _Info)
    {
        m_noteManager = NoteManager.Ptr;
        m_gamePlayManager = GamePlayManager.Ptr;
        m_noteRender = NoteRenderer.Ptr;

        base.Init(_Info);

        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft)
        {
            m_strPrefab = CHIP_RESOURCE_EFFECT_L;
        }
        else
        {
            m_strPrefab = CHIP_RESOURCE_EFFECT_R;
        }

        // nProperty layout: 0 is the span in grid units, 1 the uses left, 2 the result applied to
        // notes, and 3 the cooldown handed to the cooldown effect.
        m_Property.tunesCount = _Info.nProperty[0];
        m_Property.explosionResult = (eCHECKRESULT)_Info.nProperty[2];
        m_Property.nCoolDown = _Info.nProperty[3];
        // A result ordered after CHECK_EXCELLENT only logs an error; initialization continues with
        // that value.
        if ( m_Property.explosionResult > eCHECKRESULT.CHECK_EXCELLENT)
            Debug.LogError("[ChipExplosion] Check Explosion Property");

        m_Property.remainCount = _Info.nProperty[1];
        m_bUpdate = false;
        m_fUsedActive = 0f;

        LoadAudioResource(CHIP_RESOURCE_SOUND);
    }


    /// <summary>
    /// Socket 4 holds the center effect and the flash, socket 0 the remaining-uses number, and
    /// socket 5 the cooldown; the flash hides itself through OnEndFlash when its first transition
    /// ends.
    /// </summary>
    public override void SetTransformOfEffect(GameObject[] _aobjSocket)
    {
        base.SetTransformOfEffect(_aobjSocket);
        // Effect - Center Effect

        Debug.Log("ChipExplosion.SetEffectCenter");
        string path = string.Format("{0}/{1}", CHIP_RESOURCE_PATH, m_strPrefab);
        m_objEffect = LoadPrefab(_aobjSocket[4], path);
        m_EffectScript = m_objEffect.GetComponent<Effect_Explosion>();
        m_EffectScript.Init();
        m_EffectScript.gameObject.SetActiveRecursively(false);

        // Effect - Upper
        path = string.Format("{0}/{1}", CHIP_RESOURCE_PATH, CHIP_RESOURCE_FLASH);
        m_objFlash = LoadPrefab(_aobjSocket[4], path);
        m_aniFlash = m_objFlash.GetComponent<EZAnimate>();

        EZTransition _transition = m_aniFlash.GetTransition(0);
        _transition.AddTransitionEndDelegate(OnEndFlash);

        m_aniFlash.gameObject.active = false;

        // Icon - Remain event count.
        path = string.Format("{0}/{1}", CHIP_RESOURCE_PATH, CHIP_RESOURCE_NUMBER);
        m_objNumber = LoadPrefab(_aobjSocket[0], path);
        m_imgNumber = m_objNumber.GetComponent<PackedSprite>();
        m_imgNumber.PlayAnim(m_Property.remainCount.ToString());

        //Effect - CoolDown.
        path = string.Format("{0}/{1}", CHIP_RESOURCE_PATH, CHIP_RESOURCE_COOLDOWN);
        m_objCoolDown = LoadPrefab(_aobjSocket[5], path);
        m_cigCoolDown = m_objCoolDown.GetComponent<ChipInGameCoolDown>();
        m_cigCoolDown.Init(m_Info.eID, m_Property.nCoolDown);
    }


    /// <summary>
    /// 노트의 처리를 폭시커에 맞게 바꾸어줍니다.
    /// </summary>
    private void Explosion()
    {
        // Both adapters stay on until Tick sees the current grid pass explosionEndGrid.
        m_gamePlayManager.UnlimitedResultAdapter = true;
        m_noteRender.OnJudgementAdapter(true);

        int[] currentIndex = m_noteManager.FinalNoteIndex;
        int nTotalCombo = 0;

        O2Mode mode = m_noteManager.Mode;
        O2BPMCalculator bpm = m_noteManager.BPM;

        // Upate Combo Time.
        m_Property.comboUpdateTime = (1 / 12f) * bpm.BPM;
        // The interval is BPM divided by 12, so BPM 120 gives 10, which Tick counts down by
        // Time.smoothDeltaTime.
        m_currentTime = m_Property.comboUpdateTime; // start frame 에 바로 콤보가 처리되는 것을 막기 위해서
        

        // For example, a current grid of 40.5 with a span of 8 covers notes whose tune plus grid
        // is at most 48.5.
        m_Property.explosionEndGrid = bpm.CurrentGrid + m_Property.tunesCount;
        for (int ch = 0; ch < currentIndex.Length; ++ch)
        {
            // note channel이 아니면 체크할 필요 없음.
            int nType = mode.trackInfo[ch].nType;
            if (nType != 2)
                continue;

            int nChannelSTPointer = currentIndex[ch];
            PlayInfo[][] noteInfo = m_noteManager.NoteInfo;

            // Scans from the channel's current entry and stops at the first null entry or the
            // first note beyond explosionEndGrid.
            for (int p = nChannelSTPointer; p < noteInfo[ch].Length; ++p)
            {
                PlayInfo pi = noteInfo[ch][p];

                if (pi == null)
                {   
                   break;
                }

                O2NoteInfo TempNoteInfo = mode.trackInfo[pi.m_nChannel].noteInfo[pi.m_nGridIndex];

                // 폭시커 그리드를 넘으면 아무리해도 판정을 체크안할테니
                if ((m_Property.explosionEndGrid) < TempNoteInfo.nTune + TempNoteInfo.fGrid)
                    break;

                // 이미 판정이 난것들은 건너 뛴다.
                if (pi.m_result != eCHECKRESULT.CHECK_NONE)
                    continue;

                // A stray long-note end only advances the channel's pointer; a plain note gets the
                // result and one combo, and also advances the pointer.
                if (pi.m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
                {
                    currentIndex[ch] = p + 1;
                }
                else if (pi.m_eType == ENOTETYPE.eTYPE_NOTE)
                {
                    pi.m_result = m_Property.explosionResult;
                    ++nTotalCombo;
                    currentIndex[ch] = p + 1;
                }
                else if (pi.m_eType == ENOTETYPE.eTYPE_LONGNOTESTART)
                {
                    // 원샷 노트는 무조건 다지나간다.
                    ++nTotalCombo;

                    // END 노트라면 Head + Tail 방식이기에 한번더 끝나는지 체크하지 않아도 된다.
                    while (true)
                    {
                        // Starting at the long-note start itself, every entry up to and including
                        // its end gets the result, and the scan resumes after the end; the whole
                        // long note counts as one combo.
                        pi = noteInfo[ch][p];
                        pi.m_result = m_Property.explosionResult;

                        if (pi.m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
                        {
                            currentIndex[ch] = p + 1;
                            break;
                        }
                        else
                            ++p;
                    }
                }
            }
        }

        // Render info is cleared after all channels are judged, and the combo total is then stored
        // for Tick to report.
        m_noteRender.ClearRenderInfo();
        m_Property.excellectCombo = nTotalCombo;
    }

    /// <summary>
    /// After base handling, does nothing while the song is not playing. Each use lowers the
    /// counter: reaching 0 disables the control and swaps the chip icon to the selected chip's name
    /// plus "_Disable", while any other value starts the cooldown (2 uses left becomes 1 and cools
    /// down). The flash, the center effect and the judging pass then start.
    /// </summary>
    public override void OnClick(IUIObject _Obj)
    {
        base.OnClick(_Obj);

        if (m_noteManager.BPM.Play == false)
            return;

        m_bUpdate = true;

        PlayOnClickedSound();

        m_Property.remainCount -= 1;
        if (m_Property.remainCount <= 0)
        {
            _Obj.controlIsEnabled = false;
            m_Property.remainCount = 0;

            string offState = string.Format("{0}_{1}", GlobalData.Instance.ChipActiveSelected.ToString(), "Disable");
            NoteRenderer.Ptr.SetChipIcon(offState, null, null);
        }
        else
        {
            m_cigCoolDown.Active(_Obj);            
        }
        
        m_imgNumber.PlayAnim(m_Property.remainCount.ToString());
        m_fUsedActive += m_Property.tunesCount;

        // To On : Flash
        m_aniFlash.PlayAnim("Play");

        // To On : Center Effect
        m_EffectScript.AniStart();

        // 노트 상태를 판정......................
        Explosion();
    }

    /// <summary>
    /// The cooldown ticks every frame; the rest runs only after a click.
    /// </summary>
    public override void Tick()
    {
        m_cigCoolDown.Tick();

        if (m_bUpdate == false)
            return;

        m_EffectScript.Tick();

        if (m_noteManager.BPM.CurrentGrid > m_Property.explosionEndGrid)
        {
            m_noteRender.OnJudgementAdapter(false);
            m_bUpdate = false;
            m_gamePlayManager.UnlimitedResultAdapter = false;
        }
        else
        {
            // Reports one result per interval: when the countdown drops below zero, NoteResulte is
            // called with channel -1 and the preset result, the countdown resets and the remaining
            // count falls, so 3 stored results take three intervals. Once the grid passes the end,
            // reporting stops even if excellectCombo is above zero, and the next activation
            // overwrites the count.
            if (m_Property.excellectCombo <= 0)
                return;
            
            if (m_currentTime < 0)
            {
                
                m_gamePlayManager.NoteResulte( -1 , m_Property.explosionResult, false, false, false);
                m_currentTime = m_Property.comboUpdateTime;
                --m_Property.excellectCombo;
            }
            else
            {
                m_currentTime -= Time.smoothDeltaTime;
            }
        }
    }

    /// <summary>
    /// Destroys the four objects loaded in SetTransformOfEffect, so that method must have run
    /// first.
    /// </summary>
    public override void DeActive()
    {
        base.DeActive();

        Debug.Log("DestroyImmediate( m_objCoolDown );");
        DestroyImmediate(m_objFlash);
        DestroyImmediate(m_objEffect);
        DestroyImmediate(m_objNumber);
        DestroyImmediate(m_objCoolDown);
    }


    private void OnEndFlash(EZTransition transition)
    {
        this.m_aniFlash.gameObject.active = false;
    }
}

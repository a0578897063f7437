/*
 * Rewind item. While idle, Tick keeps a fixed ring of snapshots, one per quarter grid; each holds
 * tempo state, score, passive count and per-lane note positions. A click goes through OnClick and
 * FlashBackUse, which pick the snapshot a set number of grids back, settle long-note bookkeeping
 * and pause the note manager. While m_bActive is set, Tick runs the rewind: it speeds up
 * backwards, restores the saved state at the target grid, goes one more grid, then resumes music
 * and starts a cooldown. Call order is Init, then SetTransformOfEffect, then Active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChipFlashBack : ChipInGameInterface
{
    public string CHIP_RESOURCE_SOUND;

    public string m_strLandscapePrefab;
    public string m_strPortraitPrefab;
    public string m_strActiveNumberPrefab;
    public string m_strCoolDownPrefab;

    private Effect_FlashBack m_effectScript;
    private PackedSprite m_imgNumber;
    private ChipInGameCoolDown m_cooldownScript;

    /// <summary>
    /// Fixed-size pool of snapshots, oldest at the front. Tick recycles the front entry for each
    /// new save. FlashBackUse drains it into a list and always puts every entry back, so the count
    /// stays at m_nSaveGridCount.
    /// </summary>
    private Queue<SaveGridState> m_pSaveGridState = new Queue<SaveGridState>();

    private SaveGridState m_targetGrid;

    /// <summary>
    /// Grid spacing between snapshots, and also the divisor that turns m_fFlashBackRange into a
    /// number of snapshots to step back.
    /// </summary>
    public float m_fSaveGridRange = 0.25f;
    /// <summary>
    /// Init overwrites the inspector value with a pool size derived from the item properties.
    /// </summary>
    public int m_nSaveGridCount = 36;
    /// <summary>
    /// Last quarter-grid step that was saved. A new snapshot is taken only when the current step
    /// exceeds it, and a finished rewind sets it back to the target's saveCount so saving restarts
    /// from there.
    /// </summary>
    private int m_nSaveCount;

    /// <summary>
    /// Added to m_fVelocity for each second of smoothed frame time during a rewind, so the amount
    /// passed to Rewind grows from zero.
    /// </summary>
    public float m_fAcceleration = 0.1f;
    public float m_fVelocity;
    /// <summary>
    /// Grids to rewind per use; Init replaces it with nProperty[0].
    /// </summary>
    public float m_fFlashBackRange = 2f;

    /// <summary>
    /// Uses left. The number sprite shows it, and each successful use decrements it.
    /// </summary>
    private int m_nItemCount = 0;

    private NoteManager m_noteManager;
    private GamePlayManager m_gamePlayManager;
    private NoteRenderer m_noteRender;

    private Vector3 m_vecNumberPosition;

    private GameObject m_objEffect;
    private GameObject m_objNumber;
    private GameObject m_objCoolDown;

    /// <summary>
    /// Set once the rewind reaches the target grid and the saved state is restored, so the restore
    /// runs only once per use.
    /// </summary>
    private bool m_bFlashBackComplete;

    /// <summary>
    /// Ready flag. InitFlashBack and each use clear it; Tick sets it again once play is past grid 3
    /// or past the last target.
    /// </summary>
    private bool m_bUseble;

    private int m_nNumber;

    public override void Init(ChipInfo _Info)
    {
        base.Init(_Info);
		
		m_fFlashBackRange = _Info.nProperty[0];

		// Snapshots per use cover the range plus one grid. With nProperty[0] = 2 and nProperty[1]
		// = 3 this gives (2 + 1) / 0.25 = 12 per use and 36 in all.
		int _nCount = (int)(( _Info.nProperty[0] + 1 ) / m_fSaveGridRange) ;

        m_nSaveGridCount = _Info.nProperty[1] * _nCount;

        m_nItemCount = _Info.nProperty[1];

        // Must follow the size calculation, because InitFlashBack fills the pool up to
        // m_nSaveGridCount.
        InitFlashBack();

        m_targetGrid.Init();

        // Until these are set, Tick returns at once.
        m_noteManager = O2Singleton<NoteManager>.Ptr;
        m_gamePlayManager = O2Singleton<GamePlayManager>.Ptr;
        m_noteRender = O2Singleton<NoteRenderer>.Ptr;

        // Usage tally restarts each game; OnClick adds the range to it on each successful use.
        m_fUsedActive = 0f;

        LoadAudioResource(CHIP_RESOURCE_SOUND);
    }

    /// <summary>
    /// Brings the pool to m_nSaveGridCount cleared snapshots. It builds the pool when empty;
    /// otherwise it cycles that many existing entries in place, which requires the pool to hold at
    /// least that many.
    /// </summary>
    public void InitFlashBack()
    {
        if (m_pSaveGridState.Count == 0)
        {
            for (int i = 0; i < m_nSaveGridCount; ++i)
            {
                SaveGridState _saveGrid = new SaveGridState();
                _saveGrid.Init();
                m_pSaveGridState.Enqueue(_saveGrid);
            }
        }
        else
        {
            for (int i = 0; i < m_nSaveGridCount; ++i)
            {
                SaveGridState _saveGrid = m_pSaveGridState.Dequeue();
                _saveGrid.Init();
                m_pSaveGridState.Enqueue(_saveGrid);
            }
        }

        m_nSaveCount = 0;
        m_bUseble = false;
    }

    public override void Active()
    {
        base.Active();

        // Opening cooldown is 3 divided by the tempo's BPM value, e.g. 3 / 120 = 0.025. OnClick
        // refuses while it runs.
        float _fMaxTime = m_noteManager.BPM.BPM;
        _fMaxTime = 3f / _fMaxTime;

        m_cooldownScript.Init(m_Info.eID, _fMaxTime);
        m_cooldownScript.Active();
    }

    /// <summary>
    /// Tries to start a rewind and returns whether it did. Every refusal re-queues all snapshots in
    /// their original order. On success the item is consumed, the note manager is paused at the
    /// target's speed and tempo, and each lane's note position is moved to the saved one.
    /// </summary>
    public bool FlashBackUse()
    {
        if (m_bUseble == false)
            return false;

        if (m_nItemCount < 1)
            return false;

        if (m_noteManager.IsPlayMusic() == false)
            return false;

        // Refuses until at least m_fFlashBackRange grids have played, e.g. at grid 1.5 with a
        // range of 2.
        float _fCheckGrid = m_noteManager.BPM.CurrentGrid - m_fFlashBackRange;

        if (_fCheckGrid < 0f)
            return false;

        // 타겟 그리드 찾기
        List<SaveGridState> _lsCheckGrid = new List<SaveGridState>();

        while (m_pSaveGridState.Count != 0)
        {
            _lsCheckGrid.Add(m_pSaveGridState.Dequeue());
        }

        float _fOffsetCount = m_fFlashBackRange / m_fSaveGridRange;

        // The target sits that many saves before the newest. A range of 2 gives 2 / 0.25 = 8, so
        // with 36 entries the index is 36 - 8 - 1 = 27, eight saves older than the newest at 35.
        int _nIndex = _lsCheckGrid.Count - Mathf.RoundToInt(_fOffsetCount) - 1;

        // _nIndex가 0보다 작다는건 뒤로 감을 시간이 없다는 뜻.  
        if (_nIndex < 0)
        {
            for (int i = 0; i < _lsCheckGrid.Count; ++i)
            {
                m_pSaveGridState.Enqueue(_lsCheckGrid[i]);
            }
            return false;
        }
        
        // 타겟 그리드의 currentGrid가 0이라는건 저장되지 않은 값을 읽어왔다는 뜻
        if (_lsCheckGrid[_nIndex].bpm.CurrentGrid == 0f)
        {
            for (int i = 0; i < _lsCheckGrid.Count; ++i)
            {
                m_pSaveGridState.Enqueue(_lsCheckGrid[i]);
            }
            return false;
        }
        else
        {
            m_targetGrid.Init();
            // Copied before the pool entries are cleared further down, so m_targetGrid keeps the
            // state after that reset.
            m_targetGrid.Copy(_lsCheckGrid[_nIndex]);

            if (m_targetGrid.bpm.CurrentGrid < 1)
            {
                m_targetGrid.Init();
            }
        }

        // 타겟 그리드가 현재 그리드보다 크다는건 현재 건 firstGrid 일 때뿐
        if (m_targetGrid.bpm != null && m_targetGrid.bpm.CurrentGrid > m_noteManager.BPM.CurrentGrid)
        {
            for (int i = 0; i < _lsCheckGrid.Count; ++i)
            {
                m_pSaveGridState.Enqueue(_lsCheckGrid[i]);
            }
            return false;
        }
        else
        {
            // From here the use is committed.
            m_bUseble = false;
            //N Renderer 처리
            string _strIcon = string.Format("{0}_{1}", (GlobalData.Instance.ChipActiveSelected).ToString(), "Disable");
            // Shows the disabled icon, named "<selected chip>_Disable"; Tick switches back to the
            // plain name when the item is ready again.
            O2Singleton<NoteRenderer>.Ptr.SetChipIcon(_strIcon, null, null);

            m_bFlashBackComplete = false;

            // 사용했을 때 카운트
            m_nItemCount--;
            m_imgNumber.PlayAnim(m_nItemCount.ToString());

            m_fVelocity = 0f;

            m_noteManager.BPM.Speed = m_targetGrid.bpm.Speed;
            m_noteManager.BPM.Tempo = m_targetGrid.bpm.Tempo;
            // Pausing stops normal play, so Tick's rewind branch moves the grid until Resume.
            m_noteManager.Pause();

            // Per lane, a saved position that points at a long-note head is settled before the
            // grid is recovered. If the head's current result equals the snapshot's stored
            // judgment, the long note is scored into the snapshot score. If the head has since
            // become a miss, the stored judgment's count drops by one and a miss is added. Either
            // way the position moves past the whole long note. Both walks require a NOTE_TAIL to
            // follow the head in that lane.
            PlayInfo[][] _aNoteInfo = m_noteManager.NoteInfo;
            //   noteIndex 보정해주기
            for (int i = 0; i < m_noteManager.FinalNoteIndex.Length; ++i)
            {
                // LongNote 관련 체크
                if (_aNoteInfo[i].Length > m_targetGrid.noteIndex[i] && _aNoteInfo[i][m_targetGrid.noteIndex[i]].m_eType == ENOTETYPE.eTYPE_LONGNOTESTART)
                {
                    // 세이브 그리드에서 판단 결과가 Excellent혹은 Good인 경우 채운다 점수를
                    if (_aNoteInfo[i][m_targetGrid.noteIndex[i]].m_result == m_targetGrid.noteJudgment[i])
                    {
                        // One long-note score for the snapshot's jam level is added per note
                        // before the tail. A head, two body notes and a tail add it three times.
                        while (_aNoteInfo[i][m_targetGrid.noteIndex[i]].m_eType != ENOTETYPE.eTYPE_LONGNOTEEND)
                        {
                            if (m_targetGrid.noteJudgment[i] == eCHECKRESULT.CHECK_EXCELLENT)
                                m_targetGrid.gameScore.Score += m_gamePlayManager.m_nLongExcellent[m_targetGrid.gameScore.m_nJam];
                            else if (m_targetGrid.noteJudgment[i] == eCHECKRESULT.CHECK_GOOD)
                                m_targetGrid.gameScore.Score += m_gamePlayManager.m_nLongGood[m_targetGrid.gameScore.m_nJam];
                            else
                                Debug.Log("!!!!!!!!!!!! W T F");

                            m_targetGrid.noteIndex[i]++;
                        }
                        // Steps over the tail, so the recovered position is the note after the
                        // long note.
                        m_targetGrid.noteIndex[i]++;
                    }
                    // 세이브 그리드에서 판단 결과가 Miss인 경우 빼주게된다  Excellent혹은 Good을 빼주고 Miss를 세워준다
                    // 그리고 해당되는 ,note_tail을 찾아서 넘겨줘야한다.
                    else if (_aNoteInfo[i][m_targetGrid.noteIndex[i]].m_result == eCHECKRESULT.CHECK_MISS)
                    {
                        // note_head 부터
                        if (m_targetGrid.noteJudgment[i] == eCHECKRESULT.CHECK_EXCELLENT)
                            m_targetGrid.gameScore.m_nExcellentCount--;
                        else if (m_targetGrid.noteJudgment[i] == eCHECKRESULT.CHECK_GOOD)
                            m_targetGrid.gameScore.m_nGoodCount--;
                        else Debug.Log("!!!!!!!!!!!!!!!!!!!!!! W T F ");

                        m_targetGrid.gameScore.m_nMissCount++;
                        m_targetGrid.gameScore.ComboCount = m_targetGrid.gameScore.ComboCount;

                        m_targetGrid.noteIndex[i]++;
                        while (_aNoteInfo[i][m_targetGrid.noteIndex[i]].m_eType != ENOTETYPE.eTYPE_LONGNOTEEND)
                        {
                            m_targetGrid.noteIndex[i]++;
                        }
                        m_targetGrid.noteIndex[i]++;
                    }
                    else
                    {
                        Debug.Log("!!!!!!!!!!!! W T F");
                    }
                }

                // Every lane is recovered to its saved position, whether adjusted or not.
                m_noteManager.RecoveryGrid(i, m_targetGrid.noteIndex[i]);
            }

            // 현재 남아있는 pSaveGridState를 정리한다 ( 뒤로 감았으니 )
            for (int i = _nIndex; i < _lsCheckGrid.Count; ++i)
            {
                // The target and all newer snapshots are cleared and queued first, so Tick
                // overwrites them before anything else.
                _lsCheckGrid[i].Init();
                m_pSaveGridState.Enqueue(_lsCheckGrid[i]);
            }

            for (int i = 0; i < _nIndex; ++i)
            {
                // Older snapshots go to the back and still hold valid earlier states for a later
                // use.
                m_pSaveGridState.Enqueue(_lsCheckGrid[i]);
            }
			
			PlayOnClickedSound();
            // Jam combo touch stays off for the whole rewind; Tick turns it back on when play
            // resumes.
            O2Singleton<GamePlayManager>.Ptr.m_bEnableJamcomboTouch = false;
            return true;
        }
    }

    /// <summary>
    /// Every frame the cooldown advances first. Then, while idle, Tick refreshes readiness and
    /// records snapshots; while m_bActive is set, it runs one step of the rewind.
    /// </summary>
    public override void Tick()
    {
        if (m_noteManager == null)
            return;

        m_cooldownScript.Tick();

        if (m_bActive == false)
        {
            if (m_bUseble == false && m_nItemCount > 0)
            {
                // Ready once play is past grid 3, or once play has moved beyond the last rewind's
                // target grid.
                if (m_noteManager.BPM.CurrentGrid > 3f)
                {
                    m_bUseble = true;
                    O2Singleton<NoteRenderer>.Ptr.SetChipIcon(GlobalData.Instance.ChipActiveSelected.ToString(), null, null);
                }

                if (m_targetGrid.bpm != null && m_targetGrid.bpm.CurrentGrid < m_noteManager.BPM.CurrentGrid)
                {
                    m_bUseble = true;
                    O2Singleton<NoteRenderer>.Ptr.SetChipIcon(GlobalData.Instance.ChipActiveSelected.ToString(), null, null);
                }
            }

            if (m_nItemCount > 0)
            {
                // SaveGridCount가 늘어났는데 현재 보관하고 있는 그리드카운트가 더 작다면 교체해준다.
                // 40개를 1바퀴에 도는 녀석에 0.25간격으로 보관해둔다.
                // 현재 그리드를 구해 두 값을 나눈 몫이 현재 그리드 카운트보다 크다면 집어넣는다....
                float _fCurrentGrid = m_noteManager.BPM.CurrentGrid; 
                // Quarter-grid step index, e.g. grid 5.6 / 0.25 = 22. At most one snapshot is
                // taken per tick, even if several steps passed.
                int _nSaveCount = (int)(_fCurrentGrid / m_fSaveGridRange);

                if (_nSaveCount > m_nSaveCount)
                {
                    m_nSaveCount = _nSaveCount;

                    if (m_pSaveGridState.Count == 0)
                    {
                        Debug.Log("if (m_pSaveGridState.Count == 0)");
                    }
                    // Reuses the oldest snapshot, so the pool always holds the latest
                    // m_nSaveGridCount saves.
                    SaveGridState _saveGrid = m_pSaveGridState.Dequeue();
                    _saveGrid.bpm.Copy(m_noteManager.BPM);
                    _saveGrid.gameScore.Copy(m_gamePlayManager.GameScore);
                    _saveGrid.gameScore.Score = m_gamePlayManager.GameScore.Score;
                    _saveGrid.saveCount = m_nSaveCount;
                    _saveGrid.nPassiveCount = ChipInGameInterface.m_nNumPassive;

                    // 초기화안되는 부분 해결
                    if (_saveGrid.noteIndex == null)
                    {
                        Debug.Log(" @@ m_noteManager.FinalNoteIndex.Length - " + m_noteManager.FinalNoteIndex.Length);
                        // Note arrays are sized to the lane count the first time a slot is used.
                        _saveGrid.noteIndex = new int[m_noteManager.FinalNoteIndex.Length];
                        _saveGrid.noteJudgment = new eCHECKRESULT[m_noteManager.FinalNoteIndex.Length];
                    }

                    int _nNoteIndex = 0;

                    PlayInfo[][] _aNoteInfo = m_noteManager.NoteInfo;
                    for (int i = 0; i < m_noteManager.FinalNoteIndex.Length; i++)
                    {
                        // Per lane, the scan moves from FinalNoteIndex to the first note still
                        // unjudged (CHECK_NON). If that note is a long-note head, the result of
                        // the note just before it is stored as the lane's judgment for
                        // FlashBackUse to compare against.
                        _nNoteIndex = m_noteManager.FinalNoteIndex[i];
                        // 현재 노트 인덱스에 대하여, 가장 최근 이전에 판정한 노트 인덱스값을 구해온다.

                        while (_aNoteInfo[i].Length > _nNoteIndex)
                        {
                            if (_aNoteInfo[i][_nNoteIndex].m_result == eCHECKRESULT.CHECK_NONE)
                                break;

                            _nNoteIndex++;
                        }

                        if (_nNoteIndex > 0 && _nNoteIndex < _aNoteInfo[i].Length && _aNoteInfo[i][_nNoteIndex].m_eType == ENOTETYPE.eTYPE_LONGNOTESTART)
                        {
                            _saveGrid.noteJudgment[i] = _aNoteInfo[i][_nNoteIndex - 1].m_result;
                        }

                        _saveGrid.noteIndex[i] = _nNoteIndex;
                    }

                    m_pSaveGridState.Enqueue(_saveGrid);
                }
            }
        }
        else
        {
            // 시작 판정을 위한 계산
            if (m_noteManager.BPM.CurrentGrid <= m_targetGrid.bpm.CurrentGrid - 1f)
            {
                // Final phase, reached once play is one grid before the target, e.g. target 20.0
                // and current 19.0 or lower. Play resumes from there, one grid before the restored
                // position.
                GamePlayManager.ScoreState _GameScore = m_targetGrid.gameScore;

                // Cooldown after a rewind is the range divided by the BPM value, e.g. 2 / 120.
                float _fMaxTime = m_fFlashBackRange / m_noteManager.BPM.BPM;

                m_cooldownScript.Init(m_Info.eID, _fMaxTime);
                m_cooldownScript.Active();

                if (m_gamePlayManager.IsJamcomboActive())
                {
                    // Adds the rewound time span, divided by JamTime, to the saved jam time, then
                    // rebuilds the gauge fraction from it. A span of 1.5 with a JamTime of 3 adds
                    // 0.5.
                    float _fDifferenceTime = (m_targetGrid.bpm.CurrentTime - m_noteManager.BPM.CurrentTime) / m_gamePlayManager.JamTime;
                    _GameScore.m_tempJamTime += _fDifferenceTime;

                    _GameScore.m_fJamComboGage = _GameScore.m_tempJamTime / m_gamePlayManager.JamTime;

                    m_gamePlayManager.SetGameScore(_GameScore);

                    m_noteRender.ComboGageKeepEffect = false;
                    m_noteRender.CleanComboGage();
                    m_noteRender.SetComboDisableImg(-1);
                    m_noteRender.SetComboGage(_GameScore.m_nJam, _GameScore.m_nJam - 1, _GameScore.m_fJamComboGage);
                }
                else
                {
                    m_noteRender.CleanComboGage();
                    // 쉐이크 미션 일 때
                    if (_GameScore.JamComboCount > 0)
                    {
						// When the restored score has a JamComboCount above zero, the prompt is
						// shown again: shake if the G-sensor option is on, touch otherwise.
						if (GlobalData.Instance.OptionGSensor != 0)
						{
                            O2Singleton<NoteRenderer>.Ptr.ShakeVisible(true);
                            O2Singleton<NoteRenderer>.Ptr.ShakeImageVisible(true);
                        }
                        else
                        {
                            O2Singleton<NoteRenderer>.Ptr.TouchVisible(true);
                            O2Singleton<NoteRenderer>.Ptr.TouchImageVisible(true);
                        }
                    }
                    else
                    {
                        O2Singleton<NoteRenderer>.Ptr.ShakeVisible(false);
                        O2Singleton<NoteRenderer>.Ptr.TouchVisible(false);
                    }

                    m_noteRender.SetComboDisableImg(_GameScore.JamComboCount - 1);
                    m_noteRender.SetComboGage(_GameScore.JamComboCount, _GameScore.JamComboCount, _GameScore.m_fJamComboGage);
                    // The keep effect is on only when the count equals the number of gauge steps
                    // and effects are enabled.
                    if (_GameScore.JamComboCount == m_gamePlayManager.m_fJamGage.Length
                        && GlobalData.Instance.OptionEffect == true)
                    {
                        m_noteRender.ComboGageKeepEffect = true;
                    }
                    else
                    {
                        m_noteRender.ComboGageKeepEffect = false;
                    }
                }


                OnFlashBackEnd();
                O2Singleton<GamePlayManager>.Ptr.m_bEnableJamcomboTouch = true;
                m_bFlashBackComplete = false;
                m_bActive = false;
                O2Singleton<NoteRenderer>.Ptr.ClearRenderInfo();
                // Resumes play, then realigns the main audio to the rewound time so sound and
                // notes match.
                m_noteManager.Resume();
                m_noteManager.SetMainSoundTime(m_noteManager.BPM.CurrentTime);
            }
            // 되감기 중 판정( 한바퀴 도는 부분 )
            else if (!m_bFlashBackComplete && m_noteManager.BPM.CurrentGrid <= m_targetGrid.bpm.CurrentGrid)
            {
                // Restore phase, run once per use on reaching the target grid. Score, passive
                // count, save counter and the full tempo state come from the snapshot, and
                // rewinding goes on afterwards.
                m_bFlashBackComplete = true;
                GamePlayManager.ScoreState _GameScore = m_targetGrid.gameScore;
                m_nSaveCount = m_targetGrid.saveCount;

                m_gamePlayManager.SetGameScore(_GameScore);
                m_gamePlayManager.SetScore(_GameScore.Score);
                // Marks the shared static passive counter as changed before overwriting it.
                ChipInGameInterface.m_bChangedNumPassive = true;
                ChipInGameInterface.m_nNumPassive = m_targetGrid.nPassiveCount;
                m_noteManager.BPM.Copy(m_targetGrid.bpm);
                O2Singleton<NoteRenderer>.Ptr.ClearRenderInfo();
            }
            // 되감는 시간
            else
            {
                // Rewind phase. Speed grows each tick, e.g. 0.1 × 0.016 adds about 0.0016 per
                // frame at roughly 60 frames per second.
                m_fVelocity += m_fAcceleration * Time.smoothDeltaTime;

                m_noteManager.Rewind(m_fVelocity);

                O2Singleton<NoteRenderer>.Ptr.ClearRenderInfo();
            }
        }
    }

    /// <summary>
    /// Creates the effect, number and cooldown objects under sockets 4, 0 and 5, so the array needs
    /// at least six entries. Must run after Init, which sets m_gamePlayManager, and before Active,
    /// which uses m_cooldownScript.
    /// </summary>
    public override void SetTransformOfEffect(GameObject[] _aobjSocket)
    {
        base.SetTransformOfEffect(_aobjSocket);

        string _strPath;

        if (m_gamePlayManager.m_Orientation == ScreenOrientation.Landscape)
        {
            _strPath = string.Format("{0}/{1}", CHIP_RESOURCE_PATH, m_strLandscapePrefab);
        }
        else
        {
            _strPath = string.Format("{0}/{1}", CHIP_RESOURCE_PATH, m_strPortraitPrefab);
        }

        m_objEffect = LoadPrefab(_aobjSocket[4], _strPath);
        m_effectScript = m_objEffect.GetComponent<Effect_FlashBack>();
        // The effect stays hidden until a use succeeds.
        m_effectScript.gameObject.SetActiveRecursively(false);

        _strPath = string.Format("{0}/{1}", CHIP_RESOURCE_PATH, m_strActiveNumberPrefab);
        m_objNumber = LoadPrefab(_aobjSocket[0], _strPath);
        m_imgNumber = m_objNumber.GetComponent<PackedSprite>();
        // The number sprite's animation is named by the remaining count, e.g. "3".
        m_imgNumber.PlayAnim(m_nItemCount.ToString());

        _strPath = string.Format("{0}/{1}", CHIP_RESOURCE_PATH, m_strCoolDownPrefab);
        m_objCoolDown = LoadPrefab(_aobjSocket[5], _strPath);
        m_cooldownScript = m_objCoolDown.GetComponent<ChipInGameCoolDown>();
    }

    /// <summary>
    /// Ignored while music is stopped, during a rewind or during cooldown. A successful use shows
    /// the effect and sets m_bActive, so Tick starts rewinding.
    /// </summary>
    public override void OnClick(IUIObject _Obj)
    {
        if (m_noteManager.BPM.Play == false)
            return;

        if (m_bActive == true || m_cooldownScript.IsActive() == true)
        {
            Debug.Log("Actice - : " + m_bActive + " CoolDown - : " + m_cooldownScript.IsActive());
            return;
        }

        if (FlashBackUse())
        {
            m_effectScript.gameObject.SetActiveRecursively(true);
            m_effectScript.AniStart();
            m_bActive = true;
            // The tally grows by the range per use: two uses with range 2 give 4, which
            // ChipInGameManager.End reads.
            m_fUsedActive += m_fFlashBackRange;

            Debug.Log("FlashBackUse()");
        }
        else
        {
            m_bActive = false;
        }
    }

    public override void DeActive()
    {
        // The base call drops the audio clip; the three created objects are then destroyed at once
        // and unused assets released.
        base.DeActive();

        Object.DestroyImmediate(m_objEffect);
        Object.DestroyImmediate(m_objNumber);
        Object.DestroyImmediate(m_objCoolDown);

        Resources.UnloadUnusedAssets();
    }

    private void OnFlashBackEnd()
    {
        // Called when play resumes after a rewind.
        m_effectScript.AniEnd();
        Debug.Log("OnFlashBackEnd()");
    }
}

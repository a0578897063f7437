/*
 * Plays one chart. It turns the loaded XML chart into per-lane arrays of PlayInfo entries,
 * advances an O2BPMCalculator clock each Tick while keeping it close to the main audio clip, fires
 * sound, speed and tempo events, and judges key input against note times. The expected order is a
 * LoadNoteData overload, then Play, which runs Init, then Tick every frame. KeyDownCheck,
 * KeyPressCheck, KeyUpCheck and the automatic miss pass in NoteLifeProcess all share three pieces
 * of state: the per-lane cursors in m_finalNoteIdx, each entry's m_result, and the hold flags in
 * m_bKeyPress.
 */
using UnityEngine;

using System;
using System.Collections.Generic;


public class NoteManager : O2Singleton<NoteManager>
{
    /// <summary>
    /// Play stores the selected difficulty here minus one, and Init compares it with each mode's
    /// nDifficuty.
    /// </summary>
    private int m_nDifficulty = 1;
    /// <summary>
    /// Base window sizes. ResetGrid and OnReliveJuddge multiply them by BPM to get the grid-unit
    /// windows that NoteCheck uses.
    /// </summary>
    public float m_fMiss;
    public float m_fGood;
    public float m_fExcellent;

    /// <summary>
    /// Index of the first chart channel of note type, or -1 until InitNoteData finds one. A key
    /// lane index is the channel index minus this value.
    /// </summary>
    private int m_nStartNotePos = -1;

    private int m_nSpeed;

    /// <summary>
    /// Judgement-time offset converted to grid units by InitCheckLine. ChannelProcess fires auto
    /// sound channels this much earlier and uses it to offset the clip's start position.
    /// </summary>
    private float m_modifiCheckGrid;

    public float m_fPortraitDefaultSpeed = 2f;
    public float m_fLandscapeDefaultSpeed = 2f;

    /// <summary>
    /// Miss, good and excellent windows in grid units. NoteCheck scales them by the clock's Speed
    /// before comparing.
    /// </summary>
    private float m_fMissGrid;
    private float m_fGoodGrid;
    private float m_fExcellentGrid;

    public O2NoteData m_noteData;
    public string m_mainSound = string.Empty;

    /// <summary>
    /// Length of the visible note span in grid units, computed by ResetGrid from BPM, beat count
    /// and scroll speed. TuneProcess adds it to the start grid.
    /// </summary>
    private float m_fMaxGrid;
    /// <summary>
    /// Maps an audio index from the chart to its clip. It is filled by InitAudioData, and a null
    /// map means the play has no audio at all.
    /// </summary>
    private Dictionary<int, AudioClip> m_audio;

    /// <summary>
    /// Per-lane offsets in grid units, written only through the DummySpace setter.
    /// </summary>
    private float[] m_fDummySpace;
    private O2BPMCalculator m_bpm;

    /// <summary>
    /// Clock time at which position 0 of the main clip falls. SoundSync and SetMainSoundTime
    /// compare the clip's time against the clock through this value.
    /// </summary>
    public float m_fMusicStartTime = 0f;

    private float m_fStartGrid;
    private float m_fEndGrid;

    public GameEnd m_gameEnd;
    public NoteEventDelegate m_noteEvent;
    public TrackProcess m_trackProcess;
    public TrackProcess m_inputProcess;
    public ChangeBit m_changeBit;

    /// <summary>
    /// 각 채널마다 노트 정보를 저장하는 리스트
    /// </summary>
    private PlayInfo[][] m_lstNoteInfo;

    /// <summary>
    /// 각 채널마다 어느 노트가 제일 처음인지 저장하는 변수
    /// 처리가 완료된 노트는 판정하지 않기 위해
    /// </summary>
    private int[] m_finalNoteIdx;
    /// <summary>
    /// Maps a chart key lane to the lane whose list receives its notes. It is an identity, reversed
    /// or shuffled mapping, set up by InitKeyChannel.
    /// </summary>
    private int[] m_keyChannel;

    /// <summary>
    /// 롱노트 사용중인 트랙 락
    /// </summary>
    private float[] m_keyLock;

    private int m_keyCount;
    private O2Mode m_mode;
    private NoteRenderer m_noteRenderer;

    /// <summary>
    /// Count of playable notes, where a long note counts once for its start.
    /// </summary>
    private int m_nMaxNoteCount;

    /// <summary>
    /// Per key lane flag that is true while a long note is being held. KeyDownCheck sets it and
    /// KeyPressCheck or KeyUpCheck clears it.
    /// </summary>
    private bool[] m_bKeyPress;

    public float m_fDemoPlayLength;
    /// <summary>
    /// True for a demo play. Tick then fades out and ends at m_fDemoPlayLength, and InitNoteData
    /// keeps only notes up to that point, apart from BGM and sound-end entries.
    /// </summary>
    private bool m_bDemo = true;
    private readonly float DemoFadeOutLength = 2f;

    /// <summary>
    /// Reset to 0 at the start of each ChannelProcess pass.
    /// </summary>
    public int m_inputCheckIndex;
    /// <summary>
    /// Clock-to-audio drift recorded by SoundSync. Tick spends it as a single small delta-time
    /// nudge and then clears it.
    /// </summary>
    private float syncDelta;
    /// <summary>
    /// Rotates from 0 to 5, one step per ChannelProcess pass, so NoteLifeProcess runs for key lane
    /// N only on the passes where this equals N.
    /// </summary>
    private int m_nLifeProcessIndex;

    #region 판정 스킵 관련 변수
    /// <summary>
    /// Substitute results handed out by the ResultAdapter methods when the matching mbOnAdapter
    /// flag is set.
    /// </summary>
    eCHECKRESULT mTransMiss;
    eCHECKRESULT mTransGood;
    eCHECKRESULT mTransExcellent;
    /// <summary>
    /// Set whenever a substitute result is returned. CheckUsedAdapter reads it and clears it.
    /// </summary>
    public bool mbOnAdapter;
    bool mbOnAdapterMiss;
    bool mbOnAdapterGood;
    bool mbOnAdapterExcellent;
    bool mbOnAdapterLongNote;
    #endregion 판정 스킵 관련 변수

    #region Property method
    public int Speed
    {
        get { return m_nSpeed; }
    }

    public float ModifiCheckGrid
    {
        get { return m_modifiCheckGrid; }
    }

    public float MissGrid
    {
        get { return m_fMissGrid; }
        set { m_fMissGrid = value; }
    }
    public float GoodGrid
    {
        get { return m_fGoodGrid; }
        set { m_fGoodGrid = value; }
    }

    public float ExcellentGrid
    {
        get { return m_fExcellentGrid; }
        set { m_fExcellentGrid = value; }
    }

    public float MaxGrid
    {
        get { return m_fMaxGrid; }
        set { m_fMaxGrid = value; }
    }

    public float[] DummySpace
    {
        get { return m_fDummySpace; }
        // The setter scales each incoming value by m_fMaxGrid, so MaxGrid must already be current:
        // 0.1 with a MaxGrid of 8 stores 0.8. The array is reallocated only when the length
        // changes.
        set
        {
            int nLength = value.Length;
            if (m_fDummySpace == null || m_fDummySpace.Length != nLength)
            {
                m_fDummySpace = null;
                m_fDummySpace = new float[nLength];
            }

            for (int i = 0; i < nLength; ++i)
                m_fDummySpace[i] = value[i] * m_fMaxGrid;
        }
    }

    public O2BPMCalculator BPM
    {
        get { return m_bpm; }
    }

    public int StartNotePos
    {
        get { return m_nStartNotePos; }
    }

    public float StartGrid
    {
        get { return m_fStartGrid; }
    }

    public float EndGrid
    {
        get { return m_fEndGrid; }
    }

    public PlayInfo[][] NoteInfo
    {
        get { return m_lstNoteInfo; }
    }

    public int[] FinalNoteIndex
    {
        get { return m_finalNoteIdx; }
    }

    public int KeyCount
    {
        get { return m_keyCount; }
    }

    public O2Mode Mode
    {
        get { return m_mode; }
    }

    public int MaxNotecount
    {
        get { return m_nMaxNoteCount; }
    }

    public bool[] KeyPress
    {
        get { return m_bKeyPress; }
    }
    #endregion Property method

    /// <summary>
    /// Creates the clock once. Later awakes keep the existing calculator.
    /// </summary>
    protected override void DoAwake()
    {
        if (m_bpm == null)
            m_bpm = new O2BPMCalculator();
    }

    /// <summary>
    /// 매 Update/Tick 처리
    /// TuneProcess(현재위치 계산)와 ChannelProcess(노트 체크 및 효과 처리)를 수행
    /// </summary>
    public void Tick()
    {
        // Runs before the clock moves, so events and judgements this frame use the grid position
        // from the end of the previous Tick.
        ChannelProcess();

        if (m_bpm.Play && m_mode != null)
        {
            int currentTune = (int)m_bpm.CurrentGrid;

            if (m_bDemo)
            {
                // Demo: after m_fDemoPlayLength, the volume falls linearly over DemoFadeOutLength
                // grid units, so 0.5 past the end gives 1 - 0.5 / 2 = 0.75. Past the whole fade,
                // the volume is restored to 1 for the next play and the game ends with true.
                if (m_bpm.CurrentGrid > m_fDemoPlayLength + DemoFadeOutLength)
                {
                    PB_Audio.SetMusicVolume(1);

                    Stop();

                    if (m_gameEnd != null)
                        m_gameEnd(true);
                }
                else if (m_bpm.CurrentGrid > m_fDemoPlayLength)
                {
                    float fPlayTemp = m_bpm.CurrentGrid - m_fDemoPlayLength;
                    float fTemp = 1 - (fPlayTemp / DemoFadeOutLength);
                    if (m_audio != null)
                    {
                        PB_Audio.SetMusicVolume(fTemp);
                    }
                }
            }
            else if(currentTune > m_mode.nNumTune)
            {
                Stop();

                if (! m_noteRenderer.IsPlayPerfectAni() && m_gameEnd != null)
                    m_gameEnd(false);
            }

            // 마디가 바껴진 경우 싱크 처리를 우선적으로 수행한다.
	        bool bResult = false;
			// A change of beat triggers the m_changeBit callback and a drift measurement.
			// SoundSync returns false on every path, so the clock always advances in the block
			// below.
			if( BPM.CurrentBit != BPM.PrevBit )
			{
                if (m_changeBit != null)
                    m_changeBit();

				bResult = SoundSync();
			}

            // 싱크 처리를 하지 않은 경우
			if( !bResult )
			{
                float fDeltaTime = Time.smoothDeltaTime;

                // Drift is corrected by at most 0.001 per frame. A syncDelta of 0.02 makes this
                // frame's delta smoothDeltaTime + 0.001. Drift between 0.0001 and 0.001 is cleared
                // without any change. Either way syncDelta is zeroed, and it is set again only at
                // the next beat change.
                if (syncDelta > 0.0001f || syncDelta < -0.0001f)
                {
                    if (syncDelta > 0.001f)
                        fDeltaTime = Time.smoothDeltaTime + 0.001f;
                    else if (syncDelta < -0.001f)
                        fDeltaTime = Time.smoothDeltaTime - 0.001f;

                    syncDelta = 0f;
                }
                else
                    fDeltaTime = Time.smoothDeltaTime;


                // AudioSource가 존재치 않은 게임은 처리를 생략
                if (m_mainSound == string.Empty)
                {
                    m_bpm.Update(fDeltaTime);
                }
                else if (m_audio != null)
                {
                    // Grid 처리
                    // AudioSource와 쌍이 맞음 Update처리
                    AudioSource tempAudio = PB_Audio.GetMusic(0);
                    if (tempAudio != null)
                    {
                        float fTime = m_bpm.CurrentTime - m_fMusicStartTime;

                        if (tempAudio.isPlaying == false)
                        {
                            m_bpm.Update(fDeltaTime);
                        }
                        // Prepare
                        else if (tempAudio.time < 1f && tempAudio.time - fTime < 0.001f)
                        {
                            Debug.Log("Wait");
                        }
                        else
                        {
                            m_bpm.Update(fDeltaTime);
                        }
                    }
                    else
                    {
                        m_bpm.Update(fDeltaTime);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Measures drift as music start time plus clip time minus clock time. For example, a start of
    /// 2.0, a clip at 5.03 and a clock at 7.0 give 0.03. Only gaps beyond 0.01 are stored in
    /// syncDelta. When m_audio is null the clip time stays 0.
    /// </summary>
    private bool SoundSync()
    {
        if (m_mainSound == string.Empty)
        {
            return false;
        }

        float time = 0;
        if (m_audio != null)
        {
            AudioSource tempAudio = PB_Audio.GetMusic(0);
            if (tempAudio == null)
            {
                return false;
            }

            time = tempAudio.time;
        }

        float fGap = m_fMusicStartTime + time - m_bpm.CurrentTime;

        if (fGap > 0.01f || fGap < -0.01f)
        {
            syncDelta = fGap;
        }

        return false;
    }

    /// <summary>
    /// XML 데이터로부터 로드
    /// </summary>
    public void LoadNoteData(string data)
    {
        // Each call creates a new GameObject with its own O2NoteData and replaces the
        // m_audioNameList field. This overload has no early return for existing data, and it does
        // not build the audio array.
        GameObject obj = new GameObject();
        m_noteData = obj.AddComponent<O2NoteData>();

        m_audioNameList = new Dictionary<int, string>();

        JamXML jam = DRATERIA_XML.DeserializeObjectFromString(string.Empty, data, typeof(JamXML)) as JamXML;
        if (jam == null)
        {
            Debug.LogError("JamXML Null");
            return;
        }
        m_noteData.m_mode = jam.modeInfo;
        foreach (O2AudioXML a in jam.audioInfo)
        {
            // Dictionary.Add throws if two audio entries share an nIdx.
            m_audioNameList.Add(a.nIdx, a.strFileName);
        }
    }

    public void LoadNoteDataFromFile(string strFileName, Dictionary<string, AudioClip> MP3Data)
    {
        // The file-based load happens only once: if chart data already exists, the call does
        // nothing.
        if (m_noteData != null)
            return;

        GameObject obj = new GameObject();
        m_noteData = obj.AddComponent<O2NoteData>();

        var m_audioNameList = new Dictionary<int, string>();
        var jam = DRATERIA_XML.DeserializeObjectFromFile(strFileName, typeof(JamXML)) as JamXML;
        if (jam == null)
        {
            Debug.LogError("JamXML Null");
            return;
        }

        m_noteData.m_mode = jam.modeInfo;

        foreach (O2AudioXML a in jam.audioInfo)
        {
            m_audioNameList.Add(a.nIdx, a.strFileName);
        }


        // Without clips the chart is still loaded, but m_noteData.m_audio stays null, so Init
        // skips InitAudioData and the play is silent.
        if (MP3Data == null || MP3Data.Count == 0)
            return;

        m_noteData.m_audio = new O2Audio[m_audioNameList.Count];

        int i = 0;
        // One O2Audio is built per chart audio entry in dictionary order. A file name missing from
        // MP3Data leaves that entry's clip null.
        foreach (KeyValuePair<int, string> pair in m_audioNameList)
        {
            m_noteData.m_audio[i] = new O2Audio();
            m_noteData.m_audio[i].nIdx = pair.Key;

            if (MP3Data.ContainsKey(pair.Value) == true)
            {
                m_noteData.m_audio[i].m_audio = MP3Data[pair.Value];
            }

            ++i;
        }
    }

    public void LoadNoteData(string data, Dictionary<string, AudioClip> MP3Data)
    {
        // Same as the file overload, but the XML is read from a string. It also returns at once if
        // chart data is already present.
        if (m_noteData != null)
            return;

        GameObject obj = new GameObject();
        m_noteData = obj.AddComponent<O2NoteData>();

        Dictionary<int, string> m_audioNameList = new Dictionary<int, string>();

        JamXML jam = DRATERIA_XML.DeserializeObjectFromString(string.Empty, data, typeof(JamXML)) as JamXML;

        if (jam == null)
        {
            Debug.LogError("JamXML Null");
            return;
        }

        m_noteData.m_mode = jam.modeInfo;

        foreach (O2AudioXML a in jam.audioInfo)
        {
            m_audioNameList.Add(a.nIdx, a.strFileName);
        }

        if (MP3Data == null || MP3Data.Count == 0)
            return;


        m_noteData.m_audio = new O2Audio[m_audioNameList.Count];

        int i = 0;
        foreach (KeyValuePair<int, string> pair in m_audioNameList)
        {
            m_noteData.m_audio[i] = new O2Audio();
            m_noteData.m_audio[i].nIdx = pair.Key;

            if (MP3Data.ContainsKey(pair.Value) == true)
            {
                m_noteData.m_audio[i].m_audio = MP3Data[pair.Value];
            }

            ++i;
        }
    }

    protected override void DoOnDestroy()
    {
        base.DoOnDestroy();

        // Runs now that it overrides; a play without chart data or sounds has neither to clear.
        if (m_noteData != null)
        {
            m_noteData.m_audio = null;
            m_noteData.m_mode = null;
        }
        m_mode = null;

        m_bpm = null;

        if (m_audio != null)
            m_audio.Clear();

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// BPM값이 다른 Stage일 경우 Renderer의 Grid 값 초기화를 수행하기 위해 호출
    /// </summary>
    public void SetSpeed(int nSpeed)
    {
        // Clamps the speed to 1..8, so 0 becomes 1 and 12 becomes 8. Before a mode is chosen only
        // the value is stored; afterwards the grid span is rebuilt and the renderer's cached note
        // positions are cleared.
        m_nSpeed = nSpeed;
        if (m_nSpeed > 8)
            m_nSpeed = 8;
        else if (m_nSpeed < 1)
            m_nSpeed = 1;

        if (m_mode == null)
            return;

        ResetGrid();
        m_noteRenderer.ClearRenderInfo();
    }

    public void InitCheckLine()
    {
        // Converts ModifyJudgmentTime into grid units at the current BPM, so it must run after the
        // BPM is set. ResetGrid calls it.
        m_modifiCheckGrid = GlobalData.Instance.ModifyJudgmentTime * m_bpm.BPM;
    }

    /// <summary>
    /// 화면 전환시 모드 삭제
    /// </summary>
    public void ModeClear()
    {
        // Clearing the mode makes ChannelProcess and TuneProcess return early, and makes the next
        // Init rebuild everything from the chart.
        m_mode = null;
    }

    /// <summary>
    /// 생성 및 초기화
    /// </summary>
    private void Init(int nBPM, GlobalEnum.CHIP eMode)
    {
        // Init needs m_noteData from a LoadNoteData overload and m_keyCount from Play.
        m_noteRenderer = O2Singleton<NoteRenderer>.Ptr;
        
        m_mainSound = string.Empty;
        m_fMusicStartTime = 0f;

        // First play: picks the first mode that matches both difficulty and key count. If none
        // matches, m_mode is left as the last entry in the array.
        if (m_mode == null)
        {
            int nLength = m_noteData.m_mode.Length;
            for (int i = 0; i < nLength; ++i)
            {
                m_mode = m_noteData.m_mode[i];

                if (m_nDifficulty == m_mode.nDifficuty && m_keyCount == m_mode.nKeyCount)
                    break;
            }

            m_bKeyPress = new bool[m_keyCount];
            for (int i = 0; i < m_keyCount; ++i)
                m_bKeyPress[i] = false;
            
            if (m_mode == null)
                return;

            m_keyLock = null;
            // Every lane starts unlocked at -2. InitNoteData sets a lane to a long note's end grid
            // while that note spans the scan position.
            m_keyLock = new float[m_keyCount];
            for (int i = 0; i < m_keyCount; ++i)
                m_keyLock[i] = -2;
            
            m_nStartNotePos = -1;
            // The lane mapping has to exist before InitNoteData, because InitNoteData files each
            // note under its mapped lane.
            InitKeyChannel(eMode);
            
            // Clock parameters are set before ResetGrid, which reads BPM and NumBeat.
            m_bpm.Beat = m_mode.nBeat;
            m_bpm.NumBeat = m_mode.nNumBeat;
            m_bpm.Init();
            m_bpm.BPM = nBPM;
            m_bpm.Grid = m_mode.nGrid;
            m_bpm.Play = true;
            
            InitNoteData(eMode);
            
            if (m_noteData.m_audio != null)
                InitAudioData();

            ResetGrid();

            m_keyLock = null;
        }
        else
        {
            for (int i = 0; i < m_keyCount; ++i)
                m_bKeyPress[i] = false;

            ResetNote();
            ResetGrid();

            m_bpm.Init();
            m_bpm.BPM = nBPM;
            m_bpm.Play = true;
        }
    }

    #region Set
    /// <summary>
    /// XML에서 노트 정보를 읽어와 Process에서 처리하기 원하는 방식으로 변경(각 채널마다 시간 정보를 저장)
    /// </summary>
    private void InitNoteData(GlobalEnum.CHIP eMode)
    {
        m_nMaxNoteCount = 0;
        int nLength = m_mode.trackInfo.Length;
        List<PlayInfo>[] lists = new List<PlayInfo>[nLength];

        int track;
        int nTick = 0;
        int nMaxTune = 0;
        int[] nStartNote = new int[nLength];
        for (int i = 0; i < nLength; ++i)
            nStartNote[i] = 0;


        float nEndTune = (float)m_mode.nNumTune;
        for (float fRndTick = 0; fRndTick < nEndTune + 1; fRndTick += 0.05f)
        {
            nTick = 0;

            for( int nChannel = 0; nChannel < nLength; ++nChannel )
            {
                track = nChannel;


                O2Track trackInfo = m_mode.trackInfo[nChannel];
                if (trackInfo.nType == (int)ENOTECHANNEL.eCHANNEL_NOTE)
                {
                    // The first channel of note type fixes m_nStartNotePos. Key lanes are counted
                    // from there.
                    if (m_nStartNotePos == -1)
                        m_nStartNotePos = nChannel;

                    int keyChannel = nChannel - m_nStartNotePos;
                    track = m_keyChannel[keyChannel];

                    // A lock whose long note ended before this step is released, so SuperRandom
                    // may move that lane again.
                    if(m_keyLock[keyChannel] > -1 && m_keyLock[keyChannel] < fRndTick)
                    {
                        m_keyLock[keyChannel] = -2;
                    }

                    track += m_nStartNotePos;
                }


                if (trackInfo.noteInfo == null || nStartNote[nChannel] >= trackInfo.noteInfo.Length)
                    continue;

                while (trackInfo.noteInfo[nStartNote[nChannel]].nTune + trackInfo.noteInfo[nStartNote[nChannel]].fGrid <= fRndTick)
                {
                    if (lists[track] == null)
                        lists[track] = new List<PlayInfo>();


                    // In a demo, notes after m_fDemoPlayLength are not stored unless they are BGM
                    // or sound-end entries. They still advance the note index and count toward
                    // nMaxTune and the note count.
                    if (m_bDemo == false || (m_bDemo && (fRndTick <= m_fDemoPlayLength || trackInfo.noteInfo[nStartNote[nChannel]].nType == (int)ENOTETYPE.eTYPE_PLAY_BGM
                        || trackInfo.noteInfo[nStartNote[nChannel]].nType == (int)ENOTETYPE.eTYPE_PLAY_SOUND_END)) )
                    {
                        PlayInfo playinfo = new PlayInfo();
                        playinfo.m_nChannel = nChannel;
                        playinfo.m_nGridIndex = nStartNote[nChannel];
                        playinfo.m_eType = (ENOTETYPE)trackInfo.noteInfo[nStartNote[nChannel]].nType;
                        lists[track].Add(playinfo);
                    }


                    int keyChannel = nChannel - m_nStartNotePos;
                    if (trackInfo.nType == (int)ENOTECHANNEL.eCHANNEL_NOTE)
                    {
                        if (trackInfo.noteInfo[nStartNote[nChannel]].nType == (int)ENOTETYPE.eTYPE_NOTE)
                        {
                            m_nMaxNoteCount++;
                        }
                        //롱 노트라면
                        else if (trackInfo.noteInfo[nStartNote[nChannel]].nType == (int)ENOTETYPE.eTYPE_LONGNOTESTART)
                        {
                            m_nMaxNoteCount++;

                            // For a long-note start, the note indices are walked up to its
                            // LONGNOTEEND. The lane lock ends as the end entry's grid position, so
                            // the lane keeps its mapping until the scan passes that point.
                            int nTempStart = nStartNote[nChannel];

                            while (true)
                            {
                                ++nTempStart;

                                m_keyLock[keyChannel] = trackInfo.noteInfo[nTempStart].nTune + trackInfo.noteInfo[nTempStart].fGrid;

                                if (trackInfo.noteInfo[nTempStart].nType == (int)ENOTETYPE.eTYPE_LONGNOTEEND)
                                    break;
                            }
                        }                        
                    }
                    

                    // Tracks the highest tune that holds any note, across all channels.
                    if (nMaxTune < trackInfo.noteInfo[nStartNote[nChannel]].nTune)
                        nMaxTune = trackInfo.noteInfo[nStartNote[nChannel]].nTune;

                    ++nStartNote[nChannel];

                    if (nStartNote[nChannel] >= trackInfo.noteInfo.Length)
                        break;
                }
            }
            // SuperRandom reshuffles the unlocked lanes after every 0.05 step without resetting
            // the mapping first.
            if (eMode == GlobalEnum.CHIP.SuperRandom)
            {
                InitKeyChannel(eMode, false);
            }
        }

        nLength = lists.Length;
        m_lstNoteInfo = new PlayInfo[nLength][];
        m_finalNoteIdx = new int[nLength];
        for (int i = 0; i < nLength; ++i)
        {
            // A track with no notes leaves its list null and gets an empty array here.
            m_lstNoteInfo[i] = lists[i] != null ? lists[i].ToArray() : new PlayInfo[0];
            m_finalNoteIdx[i] = 0;
        }

        // Overwrites the mode's tune count with the last used tune plus one. Tick uses this value
        // as the end of the song.
        m_mode.nNumTune = nMaxTune + 1;
    }

    /// <summary>
    /// Makes every entry unjudged again and moves every lane cursor back to 0. It requires
    /// InitNoteData to have built the arrays.
    /// </summary>
    public void ResetNote()
    {
        int nLength = m_lstNoteInfo.Length;
        int nSubLength = 0;
        for (int i = 0; i < nLength; ++i)
        {
            nSubLength = m_lstNoteInfo[i].Length;
            for(int k = 0; k < nSubLength; ++k)
            {
                m_lstNoteInfo[i][k].m_result = eCHECKRESULT.CHECK_NONE;
            }
        }

        nLength = m_finalNoteIdx.Length;
        for (int i = 0; i < nLength; ++i)
        {
            m_finalNoteIdx[i] = 0;
        }
    }

    private Dictionary<int, string> m_audioNameList;
    /// <summary>
    /// 음원 데이터를 Idx와 음원이 쌍을 이루도록 Dictionary로 만들어준다.
    /// </summary>
    private void InitAudioData()
    {
        // Rebuilds the index-to-clip map from m_noteData. Dictionary.Add throws if two entries
        // share an nIdx.
        if(m_noteData.m_audio == null)
        {
            return;
        }

        if (m_audio == null)
            m_audio = new Dictionary<int, AudioClip>();

        m_audio.Clear();

        int nLength = m_noteData.m_audio.Length;
        for(int i = 0; i < nLength; ++i)
        {
            O2Audio audio = m_noteData.m_audio[i];
            m_audio.Add(audio.nIdx, audio.m_audio);
        }
    }

    /// <summary>
    /// The span grows with BPM and beat count and shrinks with speed through the divisor (speed -
    /// 1) * 0.5 + 1. Speed 1 gives 1, speed 3 gives 2 (half the span) and speed 8 gives 4.5.
    /// </summary>
    private void ResetGrid()
    {
        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft)
            m_fMaxGrid = m_fLandscapeDefaultSpeed * ((float)(m_bpm.BPM * 60 * m_bpm.NumBeat) / ((m_nSpeed - 1) * 0.5f + 1));
        else
            m_fMaxGrid = m_fPortraitDefaultSpeed * ((float)(m_bpm.BPM * 60 * m_bpm.NumBeat) / ((m_nSpeed - 1) * 0.5f + 1));

        // The result is then scaled by 4 over O2NoteConst.nMaxGrid and divided by NumBeat.
        m_fMaxGrid = m_fMaxGrid / O2NoteConst.nMaxGrid * 4f;
        // 2014-05-11 BPMCalculator에서 BPM을 분당 비트 수로 계산하도록 변경하면서 NumBeat(4분음표 기준 이므로 /4 한다)
        m_fMaxGrid /= m_bpm.NumBeat;
        Debug.Log("m_fMaxGrid - : " + m_fMaxGrid);

        // The order matters: MaxGrid must be final before the renderer's dummy space is copied in
        // through the DummySpace setter, which multiplies by it.
        InitCheckLine();
        m_noteRenderer.InitDummySpace();
        DummySpace = m_noteRenderer.DummySpace;

        float fBpm = m_bpm.BPM;

        // The windows are rebuilt at the current BPM. This replaces any widening done by
        // OnReliveJuddge.
        MissGrid = m_fMiss * fBpm;
        GoodGrid = m_fGood * fBpm;
        ExcellentGrid = m_fExcellent * fBpm;
    }
    #endregion

    #region Check
    /// <summary>
    /// 노트 판정 함수
    /// </summary>
    public eCHECKRESULT NoteCheck(O2NoteInfo o2NoteInfo)
    {
        float fCurrentTime = m_bpm.CurrentGrid;
        float fNoteTime = o2NoteInfo.nTune + o2NoteInfo.fGrid;

        // A negative clock (lead-in) is treated as 0.
        if(fCurrentTime < 0)
            fCurrentTime = 0;

        if (fCurrentTime < fNoteTime)
        {
            if(m_fMissGrid * m_bpm.Speed < fNoteTime - fCurrentTime)
                return eCHECKRESULT.CHECK_NONE;
        }

        fNoteTime = fCurrentTime - fNoteTime;

        // The signed check catches late presses. The absolute check below catches early presses
        // inside the miss window.
        if (m_fGoodGrid * m_bpm.Speed <= fNoteTime)
            return ResultAdapterMiss();

        fNoteTime = Mathf.Abs(fNoteTime);

        if (m_fGoodGrid * m_bpm.Speed <= fNoteTime)
            return ResultAdapterMiss();

        if (m_fExcellentGrid * m_bpm.Speed <= fNoteTime)
            return ResultAdapterGood();

        return ResultAdapterExcellent();
    }

    /// <summary>
    /// 키를 눌렀다 뗀 경우에만 검사
    /// </summary>
    /// <param name="keyChannel">건반 인덱스</param>
    /// <returns>판정 결과</returns>
    public eCHECKRESULT KeyUpCheck(int keyChannel, out eCHECKRESULT originalType )
    {
        originalType = eCHECKRESULT.CHECK_NONE;

        if (m_bKeyPress[keyChannel] == false)
            return eCHECKRESULT.CHECK_NONE;

        // Cleared before judging, so a second release returns NONE.
        m_bKeyPress[keyChannel] = false;

        int nChannel = m_nStartNotePos + keyChannel;
        int nStartNote = m_finalNoteIdx[nChannel];
        int nHoldingEndIdx = 0;

        int nLength = m_lstNoteInfo[nChannel].Length;

        while (true)
        {
            if (nLength <= nStartNote)
            {
                Debug.Log("[Error] KeyUpCheck - m_lstNoteInfo[nChannel].Length <= k" );
                return eCHECKRESULT.CHECK_NONE;
            }

            PlayInfo playinfo = m_lstNoteInfo[nChannel][nStartNote];

            if (playinfo == null)
            {
                Debug.Log("[Error] if (playinfo == null)");
                return eCHECKRESULT.CHECK_NONE;
            }

            if (playinfo.m_result == eCHECKRESULT.CHECK_NONE)
            {
                if (playinfo.m_eType == ENOTETYPE.eTYPE_LONGNOTE)
                    break;
				else
				{
					Debug.Log("[Error] playinfo.m_eType - " + playinfo.m_eType);
					return eCHECKRESULT.CHECK_NONE;
				}
            }
            else if (playinfo.m_result == eCHECKRESULT.CHECK_GOOD || playinfo.m_result == eCHECKRESULT.CHECK_EXCELLENT)
            {
                if (playinfo.m_eType == ENOTETYPE.eTYPE_LONGNOTESTART)
                {
                    nHoldingEndIdx = nStartNote;
                    originalType = playinfo.m_result;
                }
            }

            ++nStartNote;
        }

        ++nStartNote;
        //롱 노트... 끝에 유지되어야 할 노트가 있다.
        if (m_lstNoteInfo[nChannel][nStartNote].m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
        {
            --nStartNote;
            m_lstNoteInfo[nChannel][nStartNote].m_result = originalType;

            return originalType;
        }

        // An earlier release marks every entry from the hold's start through its LONGNOTEEND as a
        // miss. The returned value still passes through the miss adapter.
        nStartNote = nHoldingEndIdx;
        //롱 노트 처리
        while (m_lstNoteInfo[nChannel][nStartNote].m_eType != ENOTETYPE.eTYPE_LONGNOTEEND)
        {
            Debug.LogWarning("1");
            m_lstNoteInfo[nChannel][nStartNote].m_result = eCHECKRESULT.CHECK_MISS;
            ++nStartNote;
        }

        m_lstNoteInfo[nChannel][nStartNote].m_result = eCHECKRESULT.CHECK_MISS;// 롱노트 끝

        Debug.LogWarning("2");
        return ResultAdapterMiss();
    }

    /// <summary>
    /// 키를 처음 누른 경우에만 검사
    /// </summary>
    /// <param name="keyChannel">건반 인덱스</param>
    /// <returns>판정 결과</returns>
    public eCHECKRESULT KeyDownCheck(int keyChannel)
    {
        if (m_bKeyPress[keyChannel] == true)
            return eCHECKRESULT.CHECK_NONE;

        int nChannel = m_nStartNotePos + keyChannel;
        int nStartNote = m_finalNoteIdx[nChannel];

        int nLength = m_lstNoteInfo[nChannel].Length;
        if (nLength == 0 || m_lstNoteInfo[nChannel][nLength - 1].m_result != eCHECKRESULT.CHECK_NONE)
        {
            return eCHECKRESULT.CHECK_NONE;
        }

        while (nStartNote < nLength)
        {
            PlayInfo playinfo = m_lstNoteInfo[nChannel][nStartNote];

            // 체크 결과가 존재하지 않는다
            if (playinfo.m_result == eCHECKRESULT.CHECK_NONE)
                break;

            ++nStartNote;
        }

        PlayInfo p = m_lstNoteInfo[nChannel][nStartNote];
        if (p == null)
            return eCHECKRESULT.CHECK_NONE;

        O2Track trackInfo = m_mode.trackInfo[p.m_nChannel];
        O2NoteInfo o2NoteInfo = trackInfo.noteInfo[p.m_nGridIndex];
        eCHECKRESULT eCheckResult = NoteCheck(o2NoteInfo);

        // NONE means the note is still beyond the miss window ahead, so nothing is recorded and
        // the note stays pending.
        if (eCheckResult == eCHECKRESULT.CHECK_NONE)
            return eCheckResult;


        p.m_result = eCheckResult;

        #region 롱노트 처리 부분

        // On a long-note start, a successful press sets the hold flag. The LONGNOTEEND entry gets
        // the start's result straight away, and the middle entries stay unjudged for KeyPressCheck
        // and KeyUpCheck. A missed start marks every following entry up to the end as a miss.
        if (p.m_eType == ENOTETYPE.eTYPE_LONGNOTESTART)
        {
            if(eCheckResult != eCHECKRESULT.CHECK_MISS)
                m_bKeyPress[keyChannel] = true;

            ++nStartNote;
            p = m_lstNoteInfo[nChannel][nStartNote];

            if (eCheckResult == eCHECKRESULT.CHECK_MISS)
            {
                p.m_result = eCheckResult;
            }
            //단노트
            if (p.m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
            {
                p.m_result = eCheckResult;
                m_bKeyPress[keyChannel] = false;
            }
            //롱노트 사이
            else
            {
                while (true)
                {
                    ++nStartNote;
                    p = m_lstNoteInfo[nChannel][nStartNote];

                    //판정 내리지 못하면
                    if (eCheckResult == eCHECKRESULT.CHECK_MISS)
                    {
                        p.m_result = eCheckResult;
                    }

                    //끝지점이면
                    if (p.m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
                    {
                        p.m_result = eCheckResult;
                        break;
                    }
                }
            }
        }
        else if (p.m_eType == ENOTETYPE.eTYPE_NOTE)
        {
            // For a plain note, render info is removed for every index from the cursor through
            // this note, and the cursor moves past it.
            int nStart = m_finalNoteIdx[nChannel];
            while (nStart < nStartNote + 1)
            {
                m_noteRenderer.RemoveRenderInfo(keyChannel, nStart);
                m_finalNoteIdx[nChannel] = nStart + 1;
                ++nStart;
            }

        }

        #endregion
     

        return eCheckResult;
    }

    /// <summary>
    /// 키를 누르고 있는 있는지 검사
    /// </summary>
    /// <param name="keyChannel">건반 인덱스</param>
    /// <returns>판정 결과</returns>
    public eCHECKRESULT KeyPressCheck(int keyChannel)
    {
        if (m_bKeyPress[keyChannel] == false)
            return eCHECKRESULT.CHECK_NONE;

        int nChannel = m_nStartNotePos + keyChannel;
        int nStartNote = m_finalNoteIdx[nChannel];

        float fCurrentTime = m_bpm.CurrentGrid;
        if(fCurrentTime < 0)
            fCurrentTime = 0;


        eCHECKRESULT eResultTemp = eCHECKRESULT.CHECK_NONE;
        PlayInfo p = null;
        O2NoteInfo noteInfo = null;

        int nLength = m_lstNoteInfo[nChannel].Length;
        while (true)
        {
            if (nLength <= nStartNote)
            {
                Debug.Log("[ERROR] KeyPressCheck - m_lstNoteInfo[nChannel].Length <= k ");
                return eCHECKRESULT.CHECK_NONE;
            }


            p = m_lstNoteInfo[nChannel][nStartNote];
            O2Track trackInfo = m_mode.trackInfo[p.m_nChannel];
            noteInfo = trackInfo.noteInfo[p.m_nGridIndex];
            float fNoteTime = noteInfo.nTune + noteInfo.fGrid;

            if (p == null)
            {
                Debug.Log("[ERROR] playinfo == null ");
                return eCHECKRESULT.CHECK_NONE;
            }

            //해당 노트 타임이 넘지 않았다면 체크 하지 않음
            if (fNoteTime > fCurrentTime)
                return eCHECKRESULT.CHECK_NONE;

            //아직 해당 롱노트를 판정하지 못했다면
            if (p.m_result == eCHECKRESULT.CHECK_NONE)
            {
                //판정값 떨어지지 않은 롱노트인가?
                if (p.m_eType == ENOTETYPE.eTYPE_LONGNOTE)
                    break;
				else
				{
					Debug.Log("[ERROR] playinfo.m_result - " + p.m_eType);
					return eCHECKRESULT.CHECK_NONE;
				}
            }
            else if (p.m_result == eCHECKRESULT.CHECK_GOOD || p.m_result == eCHECKRESULT.CHECK_EXCELLENT)
            {
                //해당 롱노트는 일단 성공
                if (p.m_eType == ENOTETYPE.eTYPE_LONGNOTESTART)
                    eResultTemp = p.m_result;
            }

            ++nStartNote;
        }


        if (p.m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
        {
            m_bKeyPress[keyChannel] = false;

            Debug.Log( "[ERROR] playinfo.m_eType == ENOTETYPE.eTYPE_LONGNOTEEND ");
            return eCHECKRESULT.CHECK_NONE;
        }


        // The first due middle entry inherits the start's result. If the entry after it is the
        // end, the hold is complete and the flag is cleared. The remembered start result is
        // returned, or NONE if no judged start was passed.
        if (p.m_result == eCHECKRESULT.CHECK_NONE)
        {
            p.m_result = eResultTemp;

            ++nStartNote;
            p = m_lstNoteInfo[nChannel][nStartNote];

            if (p.m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
                m_bKeyPress[keyChannel] = false;
        }

        return eResultTemp;
    }
#endregion Check

    private void DemoPlayEnd()
    {
    }

    /// <summary>
    /// Sets the visible window for one note channel: the start is the clock minus that lane's dummy
    /// offset, clamped at 0, and the end is the start plus MaxGrid. These shared fields are
    /// rewritten for each lane just before m_inputProcess and m_trackProcess run for it.
    /// </summary>
    private void TuneProcess(int channel)
    {
        if (m_mode == null)
            return ;

        if (m_bpm == null)
            return ;

        if (m_fDummySpace == null)
            return;

        m_fStartGrid = m_bpm.CurrentGrid - m_fDummySpace[channel - m_nStartNotePos];
        if(m_fStartGrid < 0)
            m_fStartGrid = 0;
        m_fEndGrid = m_fStartGrid + m_fMaxGrid;
    }

    /// <summary>
    /// 각 노트 라이프 체크.
    /// 판정선까지 이동한 시간이 MISS 판정 거리에 도달할 경우 MISS 판정 처리
    /// 예전에는 매 프레임 마다 처리 했지만 라이프 체크는 매 프레임 처리할 필요 없음
    /// </summary>
    /// <param name="channel">채널</param>
    private void NoteLifeProcess(int channel)
    {
        int nStartNote = m_finalNoteIdx[channel];
        float fCurrentGrid = m_bpm.CurrentGrid - m_fMissGrid * m_bpm.Speed;

        int nLength = m_lstNoteInfo[channel].Length;
        int nKeyChannel = channel - m_nStartNotePos;
        while (nStartNote < nLength)
        {
            PlayInfo p = m_lstNoteInfo[channel][nStartNote];
            if(p == null)
                break;

            O2Track trackInfo = m_mode.trackInfo[p.m_nChannel];
            O2NoteInfo noteInfo = trackInfo.noteInfo[p.m_nGridIndex];


            //현재 출력중인 노트가 아니라면 (어차피 다음 노트도 체크 안해도 된다.)
            if (fCurrentGrid < noteInfo.nTune + noteInfo.fGrid)
                break;

            // 아직 체크 결과가 없다 Miss 판정.
            if (eCHECKRESULT.CHECK_NONE == p.m_result)
            {
                // 일반 노트라면
                if (p.m_eType == ENOTETYPE.eTYPE_NOTE)
                {
                    p.m_result = ResultAdapterMiss();

                    // 리렌더 호출 추가
                    if (m_noteEvent != null)
                        m_noteEvent(nKeyChannel, p.m_result, false, false, false);
                }
                // eTYPE_LONGNOTESTART 타입이라면 다음 입력(m_eType == O2NoteConst.ENOTETYPE.eTYPE_LONGNOTEEND까지)까지 Miss처리
                else if (p.m_eType == ENOTETYPE.eTYPE_LONGNOTESTART)
                {
                    eCHECKRESULT result = ResultAdapterMiss();
                    p.m_result = result;

                    // 리렌더 호출이 필요할 경우 사용
                    if (m_noteEvent != null)
                        m_noteEvent(nKeyChannel, p.m_result, false, false, false);


                    if (mbOnAdapterLongNote)
                    {
                        ResultAdapterLongNote(m_lstNoteInfo[channel], nStartNote, nKeyChannel, result);
                    }
                    else
                    {
                        while (true)
                        {
                            ++nStartNote;
                            p = m_lstNoteInfo[channel][nStartNote];
                            p.m_result = result;

                            if (p.m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
                                break;
                        }
                    }

                    ++nStartNote;
                    continue;
                }
                else if (p.m_eType == ENOTETYPE.eTYPE_LONGNOTE)
                {
                    //롱노트의 중간이라면 체크하지 않는다.
                }

            }

            #region 추가 코드

            ++nStartNote;

            if (p.m_eType == ENOTETYPE.eTYPE_NOTE)
            {
                m_noteRenderer.RemoveRenderInfo(nKeyChannel, nStartNote - 1);
                m_finalNoteIdx[channel] = nStartNote;
            }
            else if (p.m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
            {
                m_noteRenderer.RemoveRenderInfo(nKeyChannel, nStartNote - 1);
                m_finalNoteIdx[channel] = nStartNote;
            }

            #endregion
        }
    }


    /// <summary>
    /// 게임 스테이지가 진행되면서 음원 재생 및 효과 처리
    /// </summary>
    private void ChannelProcess()
    {
        if (m_mode == null)
            return ;

        if (m_lstNoteInfo == null)
            return ;

        int nLength = m_lstNoteInfo.Length;

        // m_inputProcess and m_trackProcess are invoked without a null check, so they must be
        // assigned before a chart is played.
        m_inputCheckIndex = 0;
        for (int nChannel = 0; nChannel < nLength; ++nChannel)
        {
            int nStartNote = m_finalNoteIdx[nChannel];

            // 버튼은 BPM 마다 체크
            // BGM, Effect는 체크하긴 하나
            // 일정 부분에 도달했을 경우 처리하도록 한다.
            if (m_mode.trackInfo[nChannel].nType != (int)ENOTECHANNEL.eCHANNEL_NOTE)
            {
                // Non-note channels fire every entry whose time the clock has passed, and auto
                // sound channels fire m_modifiCheckGrid earlier. Each fired entry advances the
                // cursor, so it plays only once until the cursors are reset.
                if (m_bpm.Play == false)
                    continue ;

                float fCurrentGrid = m_bpm.CurrentGrid;
                int nMaxLength = m_lstNoteInfo[nChannel].Length;
                while (nStartNote < nMaxLength)
                {
                    PlayInfo p = m_lstNoteInfo[nChannel][nStartNote];
                    if (p == null)
                        break;

                    O2Track trackInfo = m_mode.trackInfo[p.m_nChannel];

                    O2NoteInfo noteInfo = trackInfo.noteInfo[p.m_nGridIndex];

                    if (trackInfo.nType == (int)ENOTECHANNEL.eCHANNEL_AUTO && fCurrentGrid > noteInfo.nTune + noteInfo.fGrid - m_modifiCheckGrid)
                    {

                    }
                    else if (fCurrentGrid > noteInfo.nTune + noteInfo.fGrid)
                    { }
                    else
                        break;



                    switch ((ENOTECHANNEL)trackInfo.nType)
                    {
                        case ENOTECHANNEL.eCHANNEL_NOTE:
                            {

                            }
                            break;
                            ///< 효과음 재생 채널
                        case ENOTECHANNEL.eCHANNEL_AUTO:
                            {
                                if (m_audio != null && noteInfo.nType != (int)ENOTETYPE.eTYPE_PLAY_SOUND_END)
                                {
                                    if (noteInfo.fData < 0)
                                        break;

                                    // The clip index is stored as a float in fData. Negative or
                                    // unknown indices are skipped, but the entry still counts as
                                    // fired.
                                    if (m_audio.ContainsKey((int)noteInfo.fData) == false)
                                        break;

                                    AudioClip clip = m_audio[(int)noteInfo.fData];
                                    if (clip != null)
                                    {
                                        // The start offset is how late the event fires relative to
                                        // its adjusted time, converted from grid units to time by
                                        // dividing by BPM. The first clip played becomes the main
                                        // sound, and its start time is set to the clock time minus
                                        // that offset.
                                        float fTime = m_bpm.CurrentGrid - (noteInfo.nTune + noteInfo.fGrid - m_modifiCheckGrid);

                                        fTime /= m_bpm.BPM;

                                        PB_Audio.PlayMusic(clip);
                                        PB_Audio.SetMusicTime(0, fTime);
                                        
                                        if (m_mainSound == string.Empty)
                                        {
                                            m_mainSound = clip.name;
                                            m_fMusicStartTime = m_bpm.CurrentTime - fTime;
                                        }
                                        Debug.LogError("if (clip != null)");
                                    }
                                    else
                                    {
                                        Debug.Log("clip == null");
                                    }
                                }
                            }
                            break;
                            ///< 속도 변경
                        case ENOTECHANNEL.eCHANNEL_SPEED:
                            {
                                ChangeSpeed(noteInfo);
                                // Re-read after the change, since a speed change may alter the
                                // clock's grid position.
                                fCurrentGrid = m_bpm.CurrentGrid;
                            }
                            break;
                            ///< 템포 변경
                        case ENOTECHANNEL.eCHANNEL_TEMPO:
                            {
                                ChangeTempo(noteInfo);
                            }
                            break;
                    }

                    ++nStartNote;

                    m_finalNoteIdx[nChannel] = nStartNote;
                }
            }
            else
            {
                TuneProcess(nChannel);

                if (m_bpm.Play)
                {
                    int nKeyChannel = nChannel - m_nStartNotePos;
                    m_inputProcess(nKeyChannel);

                    // 최적화를 위한 라이프 체크
                    if (m_nLifeProcessIndex == nKeyChannel)
                    {
                        NoteLifeProcess(nChannel);
                    }
                }

                m_trackProcess(nChannel);
            }
        }

        // Wraps after 5, so each key lane from 0 to 5 gets its life check once every six passes.
        m_nLifeProcessIndex++;
        if (m_nLifeProcessIndex > 5)
            m_nLifeProcessIndex = 0;
    }

    /// <summary>
    /// True only when music slot 0 exists and is currently playing.
    /// </summary>
    public bool IsPlayMusic()
    {
        AudioSource tempAudio = PB_Audio.GetMusic(0);
        if (tempAudio != null)
        {
            if (tempAudio.isPlaying == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 속도 변경
    /// </summary>
    private void ChangeSpeed(O2NoteInfo o2NoteInfo)
    {
        float fGrid = m_bpm.CurrentGrid - o2NoteInfo.nTune - o2NoteInfo.fGrid;
        float fVelocity = m_bpm.BPM * m_bpm.Speed;

        fVelocity = fGrid / fVelocity;

        m_bpm.ChangeSpeed(fVelocity, o2NoteInfo.fData);
    }

    /// <summary>
    /// 템포 변경
    /// </summary>
    private void ChangeTempo(O2NoteInfo o2NoteInfo)
    {
        float fGrid = m_bpm.CurrentGrid - o2NoteInfo.nTune - o2NoteInfo.fGrid;
        float fVelocity = m_bpm.BPM * m_bpm.Speed;

        fVelocity = fGrid / fVelocity;

        m_bpm.ChangeTempo(fVelocity, o2NoteInfo.fData);
    }

    /// <summary>
    /// Only key lanes that have entries are checked. The chart is finished when each lane's last
    /// entry is judged and, when that entry is a long-note end, the entry before it is also judged.
    /// KeyDownCheck gives the end its result early, so checking only the end would not prove the
    /// hold has finished.
    /// </summary>
    public bool NoteEndCheck()
    {
        bool bResult = true;

        int nLength = m_lstNoteInfo.Length;
        int nSubLength = 0;
        for (int nChannel = 0; nChannel < nLength; ++nChannel)
        {
            if (nChannel < m_nStartNotePos || m_nStartNotePos + m_keyCount - 1 < nChannel || m_lstNoteInfo[nChannel].Length == 0)
                continue;

            nSubLength = m_lstNoteInfo[nChannel].Length;

            if (m_lstNoteInfo[nChannel][nSubLength - 1].m_result == eCHECKRESULT.CHECK_NONE)
            {
                bResult = false;
            }
            else if(m_lstNoteInfo[nChannel][nSubLength - 1].m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
            {
                if (m_lstNoteInfo[nChannel][nSubLength - 2].m_result == eCHECKRESULT.CHECK_NONE)
                {
                    bResult = false;
                }
            }
        }

        return bResult;
    }

    /// <summary>
    /// m_keyChannel 변수 초기화
    /// </summary>
    public void InitKeyChannel(GlobalEnum.CHIP eMode, bool bReset = true)
    {
        if(m_keyChannel == null || m_keyChannel.Length != m_keyCount)
            m_keyChannel = new int[m_keyCount];

        switch (eMode)
        {
            // Mirror reverses the lanes: with 7 keys the mapping is 6,5,4,3,2,1,0.
            case GlobalEnum.CHIP.Mirror:
                for (int i = 0; i < m_keyCount; ++i)
                {
                    m_keyChannel[i] = m_keyCount - i - 1;
                }
                break;
            case GlobalEnum.CHIP.SuperRandom:
            case GlobalEnum.CHIP.Random:
                int nLockCnt = 0;
                // With a reset, the mapping starts as the identity and locked lanes are counted.
                // Without a reset, the count stays 0 and the existing mapping is shuffled further.
                if(bReset)
                {
                    for (int i = 0; i < m_keyCount; ++i)
                    {
                        m_keyChannel[i] = i;

                        if (m_keyLock[i] > -1)
                        {
                            ++nLockCnt;
                        }
                    }
                }

                // Each unlocked lane swaps its mapping with a randomly drawn unlocked lane,
                // retrying until it draws one. Locked lanes keep their mapping, and if every lane
                // is locked nothing changes.
                if (nLockCnt != m_keyCount)
                {
                    int nTempBase = 0;
                    int nTempRandom = 0;
                    for (int i = 0; i < m_keyCount; ++i)
                    {
                        //해당 건반이 롱노트에 접근하고 있기 때문에 Lock
                        if (m_keyLock[i] > -1)
                            continue;

                        while (true)
                        {
                            nTempRandom = UnityEngine.Random.Range(0, m_keyCount);
                            if(m_keyLock[nTempRandom] < -1)
                                break;
                        }

                        nTempBase = m_keyChannel[i];
                        m_keyChannel[i] = m_keyChannel[nTempRandom];
                        m_keyChannel[nTempRandom] = nTempBase;
                    }
                }

                break;
            default:
                for (int i = 0; i < m_keyCount; ++i)
                {
                    m_keyChannel[i] = i;
                }
                break;
        }
    }

    /// <summary>
    /// BPM, 건반 개수, 난이도, 게임 모드를 입력받고 게임 시작
    /// </summary>
    public void Play(int nBPM, GlobalEnum.KEYSELECT eKey, GlobalEnum.DIFFICULTY eDifficulty, GlobalEnum.CHIP eMode, bool bDemoPlay)
    {
        m_bDemo = bDemoPlay;

        if (eDifficulty == GlobalEnum.DIFFICULTY._None_)
            return;

        m_nDifficulty = (int)eDifficulty - 1;
        m_keyCount = (int)eKey;
        Init(nBPM, eMode);
    }

    /// <summary>
    /// Moves the main clip to match the clock before resuming it, so audio and notes line up after
    /// a pause.
    /// </summary>
    public void Resume()
    {
        if (m_audio != null && m_mainSound != string.Empty)
        {
            SetMainSoundTime(m_bpm.CurrentTime);
            PB_Audio.MusicResum();
        }

        m_bpm.Play = true;
    }

    public void Pause()
    {
        // If the music had already stopped, the main sound is forgotten. Resume then skips the
        // seek, and the next auto-channel clip becomes the main sound again.
        if(m_audio != null)
        {
            AudioSource tempAudio = PB_Audio.GetMusic(0);
            if(tempAudio != null)
            {
                if(tempAudio.isPlaying == false)
                {
                    m_mainSound = string.Empty;
                }
            }

            PB_Audio.MusicPause();
        }


        m_bpm.Play = false;
    }

    /// <summary>
    /// Stops and resets the clock, and stops all music when the chart has audio.
    /// </summary>
    public void Stop()
    {
        m_bpm.Play = false;
        m_bpm.Init();

        if (m_audio != null)
        {
            PB_Audio.AllMusicStop(true);
        }
    }

    #region 판정 치트
    /// <summary>
    /// Each adapter returns its configured substitute when enabled and records the use in
    /// mbOnAdapter. Otherwise it returns the plain result.
    /// </summary>
    private eCHECKRESULT ResultAdapterMiss()
    {
        if (mbOnAdapterMiss)
        {
            mbOnAdapter = true;

            return mTransMiss;
        }

        return eCHECKRESULT.CHECK_MISS;
    }
    private eCHECKRESULT ResultAdapterGood()
    {
        if (mbOnAdapterGood)
        {
            mbOnAdapter = true;

            return mTransGood;
        }

        return eCHECKRESULT.CHECK_GOOD;
    }
    private eCHECKRESULT ResultAdapterExcellent()
    {
        if (mbOnAdapterExcellent)
        {
            mbOnAdapter = true;

            return mTransExcellent;
        }

        return eCHECKRESULT.CHECK_EXCELLENT;
    }

    /// <summary>
    /// Used when a long-note start is missed while the long-note adapter is on. It sets the hold
    /// flag (cleared again if the end follows directly), resets the middle entries to unjudged and
    /// gives only the end entry the supplied result.
    /// </summary>
    private void ResultAdapterLongNote(PlayInfo[] _ainfPlay, int _nidxCurrentPlayInfo, int _nKeyChannel, eCHECKRESULT _eResult)
    {
        m_bKeyPress[_nKeyChannel] = true;

        PlayInfo playinfo = _ainfPlay[_nidxCurrentPlayInfo + 1];
        if (playinfo.m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
        {
            m_bKeyPress[_nKeyChannel] = false;
        }


        while (true)
        {
            ++_nidxCurrentPlayInfo;

            playinfo = _ainfPlay[_nidxCurrentPlayInfo];
            playinfo.m_result = eCHECKRESULT.CHECK_NONE;

            if (playinfo.m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
            {
                playinfo.m_result = _eResult;
                break;
            }
        }
    }

    /// <summary>
    /// 판정관리자 초기화
    /// </summary>
    public void InitResultAdapter()
    {
        mbOnAdapterMiss = false;
        mbOnAdapterGood = false;
        mbOnAdapterExcellent = false;

        mTransMiss = eCHECKRESULT.CHECK_MISS;
        mTransGood = eCHECKRESULT.CHECK_GOOD;
        mTransExcellent = eCHECKRESULT.CHECK_EXCELLENT;

        mbOnAdapterLongNote = false;
    }
    /// <summary>
    /// 원래판정값을 바뀐판정결과로 바꾸어주는 판정관리
    /// 
    /// _bActive : 판정 관리자 사용 여부
    /// _eOriginResult : 원래판정값
    /// _eTransResult : 바뀐판정값
    /// _bActiveLongNote : 롱노트 판정도 포함한다
    /// 
    /// </summary>
    public void OnResultAdapter(bool _bActive, eCHECKRESULT _eOriginResult, eCHECKRESULT _eTransResult, bool _bActiveLongNote = false)
    {
        // Only the named original result is changed. Any other value leaves the mappings as they
        // are, but the long-note option is overwritten on every call.
        switch (_eOriginResult)
        {
            case eCHECKRESULT.CHECK_MISS:
                {
                    mbOnAdapterMiss = _bActive;
                    mTransMiss = _eTransResult;
                }
                break;
            case eCHECKRESULT.CHECK_GOOD:
                {
                    mbOnAdapterGood = _bActive;
                    mTransGood = _eTransResult;
                }
                break;
            case eCHECKRESULT.CHECK_EXCELLENT:
                {
                    mbOnAdapterExcellent = _bActive;
                    mTransExcellent = _eTransResult;
                }
                break;
        }

        mbOnAdapterLongNote = _bActiveLongNote;
    }

    /// <summary>
    /// 판정 강제 조정
    /// </summary>
    /// <param name="_bActive"></param>
    /// <param name="_fExcellentGrid"></param>
    /// <param name="_fGoodGrid"></param>
    /// <param name="_fMissGrid"></param>
    public void OnReliveJuddge(bool _bActive, float _fExcellentGrid = 0f, float _fGoodGrid = 0f, float _fMissGrid = 0f )
    {
        float fBpm = m_bpm.BPM;
        if (_bActive == true)
        {
            ExcellentGrid = (m_fExcellent + _fExcellentGrid) * fBpm;
            GoodGrid = (m_fGood + _fGoodGrid) * fBpm;
            MissGrid = (m_fMiss + _fMissGrid) * fBpm;
        }
        else
        {
            ExcellentGrid = m_fExcellent * fBpm;
            GoodGrid = m_fGood * fBpm;
            MissGrid = m_fMiss * fBpm;
        }
    }
    #endregion 판정 치트

    public void AddMainSoundTime(float fTime)
    {
        // The start time moves back by fTime while the clip moves forward by fTime, so start plus
        // clip time, as used by SoundSync, is unchanged. For example, start 2 and clip 5 with
        // fTime 1 give start 1 and clip 6.
        m_fMusicStartTime -= fTime;
        
        AudioSource audio = PB_Audio.GetMusic(0);
        if (audio != null)
        {
            fTime += audio.time;
            PB_Audio.SetMusicTime(0, fTime);
        }
    }

    /// <summary>
    /// 음원 처리가 하나의 Note로부터 처리 되는 경우가 있음.
    /// SetMainSoundTime 은 Debug 실행시 AddMainSoundTime 사용시 하나의 Note만 재생되면서 Debug 될 때 사용
    /// </summary>
    public void SetMainSoundTime(float fCurrentTime)
    {
        if (m_mainSound == string.Empty)
            return;

        Debug.Log("fCurrentTime - " + fCurrentTime );
        // A negative offset means the clock is before the main clip began. All music stops, every
        // cursor returns to 0 and the main sound is forgotten, so the auto channel starts the clip
        // again when reached. Otherwise the clip seeks to the offset.
        float fTime = fCurrentTime - m_fMusicStartTime;
        if (fTime < 0)
        {
            if (m_audio != null)
                PB_Audio.AllMusicStop(false);

            int nLength = m_finalNoteIdx.Length;
            for(int nChannel = 0; nChannel < m_finalNoteIdx.Length; ++nChannel)
            {
                m_finalNoteIdx[nChannel] = 0;
            }

            m_mainSound = string.Empty;
            m_fMusicStartTime = 0f;
        }
        else
        {
            if (m_audio != null)
                PB_Audio.SetMusicTime(0, fTime);
        }
    }

    // 방향 전환에 눌러있던 롱노트가 있던 경우 해당 Grid를
    // 원상복귀 시킬 필요가 있을 때
    public void RecoveryGrid(int channel, int nFinalIdx)
    {
        // Starting one before the cursor, it finds the last entry of the judged run. It then walks
        // back to nFinalIdx, clearing each plain note and whole long note (start through end) and
        // moving the cursor back to it. For example, with cursor 5, judged entries 4 and 5, and
        // nFinalIdx 3, entries 5 down to 3 are cleared and the cursor ends at 3 if entry 3 is a
        // note.
        int nCurIdx = m_finalNoteIdx[channel] - 1;
        if (nCurIdx < 0)
            nCurIdx = 0;

        int nStartIdx = nCurIdx;
        while (nStartIdx < m_lstNoteInfo[channel].Length)
        {
            PlayInfo p = m_lstNoteInfo[channel][nStartIdx];
            if (p.m_result == eCHECKRESULT.CHECK_NONE)
                break;

            nCurIdx = nStartIdx;
            ++nStartIdx;
        }

        for (int i = nCurIdx; i >= nFinalIdx; --i)
        {
            PlayInfo p = m_lstNoteInfo[channel][i];
            O2NoteInfo o2NoteInfo = m_mode.trackInfo[p.m_nChannel].noteInfo[p.m_nGridIndex];

            if (p.m_eType == ENOTETYPE.eTYPE_LONGNOTESTART)
            {
                nStartIdx = i;
                m_finalNoteIdx[channel] = i;
                while (true)
                {
                    m_lstNoteInfo[channel][nStartIdx].m_result = eCHECKRESULT.CHECK_NONE;
                    if (m_lstNoteInfo[channel][nStartIdx].m_eType == ENOTETYPE.eTYPE_LONGNOTEEND)
                        break;

                    ++nStartIdx;
                }
            }
            else if (p.m_eType == ENOTETYPE.eTYPE_NOTE)
            {
                p.m_result = eCHECKRESULT.CHECK_NONE;
                m_finalNoteIdx[channel] = i;
            }
        }
    }

    public void Rewind(float fDelta)
    {
        // Moves the clock back. Cursors and results are left unchanged.
        m_bpm.Rewind(fDelta);
    }

    public bool CheckUsedAdapter()
    {
        // Reports whether any substitute result was handed out since the last call, and clears the
        // flag.
        if (mbOnAdapter == true)
        {
            mbOnAdapter = false;
            return true;
        }

        return false;
    }

    public System.TimeSpan GetAllMusicPlayTimeSpan()
    {
        double dTemp = 0;
        // Sums the lengths of all loaded clips in seconds. It requires m_noteData.m_audio to
        // exist, and entries with no clip are logged and skipped.
        for (int i = 0; i < m_noteData.m_audio.Length; ++i)
        {
            if (m_noteData.m_audio[i].m_audio != null)
            {
                dTemp += m_noteData.m_audio[i].m_audio.length;
            }
            else
            {
                Debug.LogError("m_noteData.m_audio error index : " + i);
            }
        }

        return TimeSpan.FromSeconds(dTemp);
    }
}

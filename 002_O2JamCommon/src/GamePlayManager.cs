/*
 * Runs one play session of a rhythm game. Init builds the note renderer from a prefab chosen by
 * screen orientation and key count, and points the NoteManager's track, input, note-result, beat
 * and end callbacks at methods here. InitGameData loads the chart and background. Play resets the
 * score, starts the NoteManager and then pauses it at once, so the countdown in Update decides
 * when notes begin. Each frame the NoteManager calls back per channel to draw notes and judge
 * keys, and NoteResulte turns each judgement into life, combo, score and jam gauge changes kept in
 * ScoreState. The game-over animation, the perfect animation and the pause popup's exit and next
 * buttons all end in PlayEnd, which stores the result and loads the result sub-scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GamePlayManager : O2Singleton<GamePlayManager>
{
    private const float ICON_VISIBLE_TIME = 3;

    #region 점수및 라이프 관련변수
	float			m_fCurrentLife;			// 현재 라이프
	float			m_fRecoveryLife;		// 되찾을수 있는 라이프 양
	public bool		m_bExistLife = true;		// 라이프를 쓰는가?
	public float	m_fMaxLife = 1000;			// 최대 라이프
	public float	m_fLifeDamage = 65;			// 라이프의 기본 감소량
	float			m_fTotalDamage;		// 라이프 감소의 총량 계산값
	public float	m_fWarringEffect = 350; 	// 라이프가 작아짐을 알리는 수준
	public bool		m_bDemo;                          // 데모플레이
	public GlobalEnum.DIFFICULTY    m_gameDif = GlobalEnum.DIFFICULTY.Normal;         // 게임 난이도
	public GlobalEnum.CHIP          m_pattern;         // 게임 패턴
	public GlobalEnum.KEYSELECT     m_keyCount = GlobalEnum.KEYSELECT.Key_5;
	
	/// <summary>
	/// Passed to NoteManager.SetSpeed by InitGameData. Resuming or exiting from the pause popup
	/// sets the speed from GlobalData.OptionSpeed instead.
	/// </summary>
	public int      m_nSpeed = 1;
	#endregion

	#region 카메라 관련 변수
	public EZCamera m_camera;
	public string	m_pausePrefab;
	public ScreenOrientation m_Orientation = ScreenOrientation.LandscapeLeft;

	#endregion

	#region 카운트 다운 관련 변수
	/// <summary>
	/// Counted down by Update using Time.smoothDeltaTime while m_bCountDown is set. Play starts it
	/// just under 1 and OnResume starts it at 4.
	/// </summary>
	float			m_fCountDownTime;	// 카운트 다운 타이머
	bool			m_bCountDown = false;// 카운트 다운 플레그
	#endregion

	#region 사링관련 변수
	public string		m_gameOverSoundName;		// 게임오버시 나올 사운드 파일 이름
	public string[]		m_200comboSoundName;
	public string		m_jamSoundName;	// 쨈 사운드 이름
	public string		m_jamComboFullSoundName;
	public string		m_missComboSoundName;	// 미스 콤보 소리 이름
	public string		m_PerfactName;

	/// <summary>
	/// LoadAudioResources loads these names from AUDIO_RESOURCE_PATH into mAudioResourceList.
	/// PlaySound looks clips up by clip name, so a name missing from this list plays nothing.
	/// </summary>
	public string[]     m_AudioResourceNames = new string[0];
	[Common.ReadOnlyAttribute]
	private List<AudioClip> mAudioResourceList = new List<AudioClip>();

	/// <summary>
	/// These score tables are indexed by m_nJam, the jam level taken from JamComboCount when a jam
	/// starts. That count can reach m_fJamGage.Length, so each table needs entries for levels 0
	/// through m_fJamGage.Length.
	/// </summary>
	public int[]		m_nExcellent;				// 노트 하나당 얻는 스코어
	public int[]		m_nGood;				// 노트 하나당 얻는 스코어
	public int[]		m_nLongExcellent;			// 롱 노트 하나당 얻는 스코어
	public int[]		m_nLongGood;				// 롱 노트 하나당 얻는 스코어
	public int			m_nPerfect;			// 퍼팩트 달성시 얻는 스코어
	public int			m_nComboBonus;		// 미스로 끊겼을때 보너스

	/// <summary>
	/// Entry k is the fraction of all notes that must be hit to fill the gauge at level k, and the
	/// length is the number of levels. With 400 notes and an entry of 0.1, AddJamGauge adds 1/40
	/// per hit, so 40 hits fill the gauge.
	/// </summary>
	public float[]		m_fJamGage;         // 쨈 레벨이 최대치가 되는 노트 수
	/// <summary>
	/// Init copies this into m_fJamTime. JamcomboTouch then loads it into m_tempJamTime as the
	/// length of an active jam, in seconds.
	/// </summary>
	public float		JAM_COMBO_TIME;   // 쨈 콤보 시간
	float				m_fJamTime;
	/// <summary>
	/// AddJamGauge sets this flag and UpdateJamaGauge consumes it. m_nUpdateIndex cycles 0..7, so
	/// the gauge is only checked on one call in eight.
	/// </summary>
	bool				m_bUpdateJamaGauge;
	int					m_nUpdateIndex;
	#endregion

	#region 게임 데이터
	 public static readonly string PREFABS_RESOURCE_PATH = "NotePrefabs";
	 public static readonly string AUDIO_RESOURCE_PATH   = "_Audio";

	 // 노트 관련 변수들
	 public string[]     m_portraitPrefabs;
	 public string[]     m_landscapePrefabs;


	 List<ResultAdapterData> m_lstResultAdapterData = new List<ResultAdapterData>();
	 /// <summary>
	 /// Adapter settings pushed by OnResultAdapter; the top entry is the one applied to the
	 /// NoteManager.
	 /// </summary>
	 Stack< ResultAdapterData > m_stkResultAdapterData = new Stack<ResultAdapterData> ();



	 NoteManager     m_noteManager;         // 노트 매니져
	 O2Input         m_input;               // 키입력
	 NoteRenderer    m_renderer;            // 노트 렌더러

	public AudioSource[]  m_audioSource;

	#endregion

	#region 게임결과
	 ScoreBoard     m_nScoreBoard;          // 스코어 보드
	 ScoreState     m_nGameScore;          // 게임 스코어
	#endregion


	 /// <summary>
	 /// Counts each adapter use unless unlimited mode is on. m_nTotalUsedResultAdapter counts every
	 /// use, and m_bUsedResultAdapter is a one-shot flag that CheckUsedResultAdapter reads and
	 /// clears.
	 /// </summary>
	 int m_nUsedResultAdapter = 0;			// 지금까지 사용한 adapter 카운트.
	 int m_nTotalUsedResultAdapter = 0;		// 결과에 출력될 값
	 bool m_bUsedResultAdapter = false;
	 bool m_bUnlimitedResultAdapter = false;

	bool m_bOnResultAdapter = false;
	/// <summary>
	/// While set, InputProcess runs KeyPressCheck even when the key is not held, so adapted long
	/// notes keep being judged.
	/// </summary>
	bool m_bOnAdapterLongNote = false;

	/// <summary>
	/// While set, InputProcess ignores the judgement a key release would give, so a long note keeps
	/// its start judgement.
	/// </summary>
	bool m_bOnOneTouch = false;

	public delegate void delegateEndFlashBack();
	public delegate void delegateNoteExplosion();

	delegateEndFlashBack m_flashBackEndHandle;
	delegateNoteExplosion m_NoteExplosionEndHandle;

	bool m_bInit;

	GlobalData m_globalData;

	ChipInGameManager m_chipInGameManager;

	#region 작업용 변수
	/// <summary>
	/// Scratch values are fields shared by several methods, not locals. The counter i drives the
	/// loops in NoteDraw, PauseButtonDown, LoadAudioResources, UnloadResources, FindAudioResource
	/// and PlaySound, so none of these may be called from inside another's loop.
	/// </summary>
	int				i;
	eCHECKRESULT	result;
	O2BPMCalculator	m_bpm;
	eINPUTSTATE		ketState;
	eCHECKRESULT	original;
	AudioClip		clip;
	int				nQuotient;
	int				nIdx;
	float			fTemp;
	float			fTemp2;
	float			fTemp3;
	int				nKeyChannel;
	PlayInfo[]		playInfoArray;
	PlayInfo		playInfo;
	O2Mode			mode;
	O2Track			track;
	O2NoteInfo		info;
	float			fG;
	O2NoteInfo		startInfo;
	int				nInfoLength;
	/// <summary>
	/// One DrawInfo instance is refilled for every note that NoteDraw passes to the renderer.
	/// </summary>
	DrawInfo		drawInfo = new DrawInfo();
	#endregion

	/// <summary>
	/// The setter clamps to m_fMaxLife, sends the ratio to the renderer, and starts the game over
	/// only when the value goes below zero. Example: life 50 with damage 65 becomes -15, is set to
	/// 0 and ends the game. Life 65 with damage 65 lands on exactly 0 and play goes on.
	/// </summary>
	public float		  CurrentLife{
		get {
			return m_fCurrentLife;
		}
		set {
			m_fCurrentLife		= value;

			if( m_fCurrentLife > m_fMaxLife )
				m_fCurrentLife = m_fMaxLife;


			if( m_renderer != null )
				m_renderer.SetLifeGauge(m_fCurrentLife / m_fMaxLife);
			if( m_fCurrentLife > m_fMaxLife )
				m_fCurrentLife = m_fMaxLife;
			if( m_fCurrentLife < 0f )
			{
				m_fCurrentLife = 0f;
				PlayGameOverAni();
			}
		}
	}
	/// <summary>
	/// Life lost per miss. SetChipData resets it to m_fLifeDamage, and other code may change it
	/// through this setter.
	/// </summary>
	public float TotalDamage
	{
		get {
			return m_fTotalDamage;
		}
		set {
			m_fTotalDamage = value;
		}
	}
	public float JamTime
	{
		get {
			return m_fJamTime;
		}
		set { 
			m_fJamTime = value;
		}
	}
	public ScoreBoard GameScoreBoard
	{
		get {
			return m_nScoreBoard;
		}
	}

	/// <summary>
	/// Clears the digit board and overwrites the score, redrawing it when a renderer exists.
	/// </summary>
	public void SetScore(int nScore)
	{
		m_nScoreBoard.Clear();
		m_nGameScore.Score = nScore;
		if( m_renderer != null )
			m_renderer.DrawScore(nScore);
	}
	/// <summary>
	/// Copy also takes the source's m_rand, so the offset-stored fields read back the same values.
	/// </summary>
	public void SetGameScore(ScoreState state)
	{
		m_nGameScore.Copy(state);
	}

	/// <summary>
	/// ScoreState is a struct, so the getter returns a copy. Changes made to that copy reach the
	/// manager only when it is assigned back through the setter.
	/// </summary>
	public ScoreState    GameScore{
		get{
			return m_nGameScore;
		}
		set{
			m_nGameScore = value;
		}
	}

	public int NumUsedResultAdapter {
		get { return m_nUsedResultAdapter; }
		set { m_nUsedResultAdapter = value; }
	}
	public int TotalUsedResultAdapter {
		get { return m_nTotalUsedResultAdapter; }
	}

	public bool UnlimitedResultAdapter {
		set { m_bUnlimitedResultAdapter = value; }
	}

	/// <summary>
	/// Uses m_renderer and m_chipInGameManager, which are set in Init, so Init must run first.
	/// Per-miss damage is reset to the base value before the chip manager is initialised.
	/// </summary>
	public void SetChipData(ChipInfo infChipActive, ChipInfo infChipPassive, ChipInfo infChipPattern)
	{
		m_fTotalDamage = m_fLifeDamage;
		m_renderer.SetChipIcon(infChipActive.eID.ToString(), infChipPassive.eID.ToString(), infChipPattern.eID.ToString() );
		m_chipInGameManager.Init( infChipActive, infChipPassive, infChipPattern );
		m_chipInGameManager.SetTransformOfEffect( m_renderer.GetTransformOfEffect() );
	}

	/// <summary>
	/// Only the first call, or the first after UnloadResources has cleared m_renderer, builds the
	/// renderer and wires the NoteManager delegates. Every call resets the input, the score and the
	/// adapter state. The prefab arrays are indexed by the key-count enum value minus one.
	/// </summary>
	public void Init()
	{
		if( m_renderer == null ) {
			#region 노트 랜더러
			GameObject resRenderer = null;
			if( m_Orientation == ScreenOrientation.LandscapeLeft )
			{
				resRenderer = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH+"/"+m_landscapePrefabs[(int)m_keyCount-1]);
			}
			else
			{
				resRenderer = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH+"/"+m_portraitPrefabs[(int)m_keyCount-1]);
			}
			GameObject gameObj = (GameObject)Instantiate( resRenderer ) as GameObject;
			m_renderer   = gameObj.GetComponent<NoteRenderer>();
			m_renderer.transform.parent = transform;
			m_renderer.transform.localPosition = Vector3.zero;

			m_renderer.ResoureceLoad();
			
			#endregion
			#region 노트 메니저, 입력
			m_noteManager = O2Singleton< NoteManager >.Ptr;

			m_input = O2Singleton<O2Input>.Ptr;


			m_noteManager.m_trackProcess    = new TrackProcess( TrackProcess );
			m_noteManager.m_inputProcess	= new TrackProcess( InputProcess );
			m_noteManager.m_noteEvent       = new NoteEventDelegate( NoteResulte );
			
			m_noteManager.m_changeBit       = new ChangeBit( BitEffect );
			m_noteManager.m_gameEnd         = new GameEnd( PlayEnd );
			#endregion

			EZCamera.Rescale(gameObj);
			resRenderer = null;

			// Frees the loaded prefab asset now that an instance exists.
			Resources.UnloadUnusedAssets();
		}

		// Marks the next countdown as the opening one. Update and the pause checks treat that
		// countdown differently.
		m_bInit = true;

		m_renderer.gameObject.SetActiveRecursively(true);

		m_renderer.Init();

		// Passes a margin width from the application object when one exists, and 0 otherwise.
		if( _O2JamU_Application.Instance == null )
			m_input.Init(0);
		else
			m_input.Init(_O2JamU_Application.Instance.getMarginBlockWidth());

		m_input.m_fShakePower = GlobalData.Instance.OptionGSensorValue;

		m_renderer.SetReadyCount((int)m_fCountDownTime);

		m_renderer.SetChipButtonDelegate(OnChipClick);

		ClearCount();

		m_lstResultAdapterData.Clear();
		m_bUnlimitedResultAdapter = false;
		m_nUsedResultAdapter = 0;
		m_nTotalUsedResultAdapter = 0;
		m_bOnResultAdapter = false;
		m_bOnAdapterLongNote = false;
		m_bOnOneTouch = false;

		m_fJamTime = JAM_COMBO_TIME;
		m_bEnableJamcomboTouch = true;

		// Calls into m_noteManager, so it must stay after the block that assigns it.
		ResultStackDataClear();

		m_globalData = GlobalData.Instance;
		m_chipInGameManager = ChipInGameManager.Instance;

		m_renderer.setBackGroundImage(m_backGround);
	}
	/// <summary>
	/// OddEvn 타입만 파일에서 읽어옵니다.
	/// </summary>
	public void InitGameData(string strFileName,Dictionary<string, AudioClip> MP3Data )
	{
		m_noteManager.LoadNoteDataFromFile(strFileName,MP3Data);
	}
	Texture2D m_backGround;
	/// <summary>
	/// _string 타입 파일만 읽어옵니다.
	/// </summary>
	public void InitGameData(string data = null, Texture2D backGround = null, Dictionary<string, AudioClip> audio = null)
	{
		Debug.Log("InitGameData(string data - : " + data);
		m_backGround = backGround;
		m_renderer.setBackGroundImage(m_backGround);

		m_noteManager.SetSpeed(m_nSpeed);
		if( data != null )
		{
			if( audio != null )
			{
				m_noteManager.LoadNoteData(data, audio);
			}
			else
			{
				m_noteManager.LoadNoteData(data);
			}
		}
	}
	public void ModeClear()
	{
		m_noteManager.ModeClear();
	}
	/// <summary>
	/// Order matters here. The score is reset, the NoteManager starts and its BPM object is
	/// captured for Update and the input checks, and then the NoteManager is paused so the
	/// countdown in Update decides when notes start.
	/// </summary>
	public void Play(int nBPM, bool bLife)
	{

        m_nGameScore.Init();

		m_renderer.setBackGroundImage(m_backGround);

        m_noteManager.Play(nBPM, m_keyCount, m_gameDif, m_pattern, m_bDemo);
        m_bpm = m_noteManager.BPM;
        // The native player's end of music clears the main sound; PlayEnd removes the handler.
        PBN_O2JamU.OnMusicDidFinishPlaying = OnMusicDidFinishPlaying;

        m_chipInGameManager.Active();


        m_noteManager.Pause();


        m_renderer.TouchDelegate(JamcomboTouch);

		// (int) of 0.99999 is 0, so the ready count shows 0. The opening countdown ends once the
		// time drops below -1, about two seconds later.
		m_fCountDownTime = 1-0.00001f;

		m_renderer.SetReadyCount((int)m_fCountDownTime);

		ClearCount();

		m_bCountDown = true;

		m_bExistLife = bLife;
		if( m_bExistLife )
		{
			m_renderer.VisibleLifeGauge(true);

			CurrentLife = m_fMaxLife;
			// Example: with 1000 maximum life and 500 notes, each hit restores 1000/150, about
			// 6.67 life.
			m_fRecoveryLife = m_fMaxLife/(m_noteManager.MaxNotecount*0.3f);	// 라이프 회복은 총 노트 중 30%의 노트를 excellent로 쳐야 가득찬다.
		}
		else
		{
			m_renderer.VisibleLifeGauge(false);
		}

        System.GC.Collect();
	}

	void Update () {
		m_chipInGameManager.Tick();
		if( m_bCountDown )
		{
			m_fCountDownTime -= Time.smoothDeltaTime;
			
			// During the opening countdown after Init, the empty score, combo and judgement are
			// redrawn each frame and the chip buttons stay disabled. Reaching -1 re-enables them,
			// resumes the notes, clears m_bInit and starts the stopwatch.
			if( m_bInit )
			{
				m_renderer.DrawNoteResult(eCHECKRESULT.CHECK_NONE, false);
				m_renderer.DrawScore(0);
				m_renderer.DrawCombo(0, eCHECKRESULT.CHECK_NONE, false);
				
                m_renderer.SetChipButtonControl(false);
				
                if( m_fCountDownTime < -1 )
				{
					m_bCountDown = false;
					m_renderer.SetReadyCount(-1);
                    m_renderer.SetChipButtonControl(true); 
					m_noteManager.Resume();      
					m_bInit = false;
					
					// Stopwatch start
					TimeData.Instance.BeginStopwatch();
				}
				else
				{
					m_renderer.SetReadyCount((int)m_fCountDownTime);
				}
			}
			else
			{
				// A countdown after a resume starts at 4 and ends once the time is below 1,
				// showing 3, 2 and 1 on the way.
				if( m_fCountDownTime < 1 )
				{
					m_bCountDown = false;
					m_renderer.SetReadyCount(-1);
					m_noteManager.Resume();
				}
				else
				{
					m_renderer.SetReadyCount((int)m_fCountDownTime);
				}
			}
		}

		// Jam and miss-combo timers only advance while the BPM clock is playing.
		if( m_noteManager != null && m_bpm != null && m_bpm.Play )
		{
			JamComboProcess();
		}
		// The NoteManager's Tick is what calls back TrackProcess, InputProcess, NoteResulte,
		// BitEffect and PlayEnd.
		m_noteManager.Tick();

		UpdateJamaGauge();

		m_renderer.UpdateUI();

		m_renderer.Tick();

	}

	public bool UseNoteExplosion(delegateNoteExplosion handle)
	{
		return true;
	}


	void ClearCount()
	{
		m_nGameScore.Init();
		m_nScoreBoard.Clear();
	}
	public bool IsJamcomboActive()
	{
		if( m_nGameScore.m_tempJamTime > 0f )
			return true;
		return false;
	}
	/// <summary>
	/// While a jam is active, m_tempJamTime counts down and the gauge shows the remaining fraction.
	/// Example: with m_fJamTime 5 and 2.5 seconds left, the gauge reads 0.5. When the jam ends,
	/// m_nJam drops to 0, and this line also leaves m_fJamComboGage at 0. With no jam active, a
	/// shake starts one if the G-sensor option is on and at least one jam level is stored.
	/// </summary>
	public void JamComboProcess()
	{
		if( IsJamcomboActive() )
		{
			// 쨈 시간을 잰다.
			m_nGameScore.m_tempJamTime -= Time.smoothDeltaTime;
			if( !IsJamcomboActive() )
			{
				m_nGameScore.m_tempJamTime = 0f;
				m_nGameScore.m_nJam = 0;
				m_renderer.CleanComboGage();
			}

			// 쨈 시간을 이펙트 처리한다.
			m_nGameScore.m_fJamComboGage = m_nGameScore.m_tempJamTime / m_fJamTime;
			m_renderer.SetComboGage( m_nGameScore.m_nJam, m_nGameScore.m_nJam-1, m_nGameScore.m_fJamComboGage );
		}
		else if( m_nGameScore.JamComboCount > 0 &&
				(int)m_globalData.OptionGSensor != 0 && m_input.IsShake() )
		{
			JamcomboTouch(null);
		}

		// miss 콤보시간을 잰다
		if( m_nGameScore.m_fMissComboTime > 0f )
		{
			m_nGameScore.m_fMissComboTime -= Time.smoothDeltaTime;
			if( m_nGameScore.m_fMissComboTime < 0f )
			{
				m_nGameScore.m_fMissComboTime = -1f;
				m_nGameScore.m_nMissComboCount = 0;
			}
		}
	}

	/// <summary>
	/// Called by the NoteManager on each beat. The danger animation plays only when life is used
	/// and below 350.
	/// </summary>
	public void BitEffect() {
		if (GlobalData.Instance.OptionEffect) {
			m_renderer.PlayBitEffect();
			if (m_bExistLife && m_fCurrentLife < 350f) {
				m_renderer.PlayDangerAni();
			}
		}
	}

	/// <summary>
	/// Judges one channel by key state. A fresh press calls KeyDownCheck; if the NoteManager then
	/// marks the key as held, the note was a long-note start. Holding, or an adapted long note,
	/// calls KeyPressCheck, whose results count as long-note body hits. Releasing a held key calls
	/// KeyUpCheck, whose result replaces the start judgement.
	/// </summary>
	public void InputProcess( int nChannel )
	{
		if( m_bpm.Play && m_input.m_nMaxKeyNum > nChannel )
		{
			ketState = m_input.KeyState[nChannel];
			if( ketState == eINPUTSTATE.STATE_DOWN && m_noteManager.KeyPress[nChannel] == false )
			{
				result = m_noteManager.KeyDownCheck(nChannel);
				if( result != eCHECKRESULT.CHECK_NONE )
				{
					if( m_noteManager.KeyPress[nChannel] )
					{
						NoteResulte( nChannel, result, true, true );
					}
					else
					{
						NoteResulte( nChannel, result, false );
					}

					// Perfect Check
					if( m_noteManager.NoteEndCheck() && !m_globalData.IsDemoPlay )
					{
						if (m_nGameScore.m_nMissCount == 0)
						{
							m_renderer.SetChipButtonControl(false);
							m_renderer.PlayPerfectAni(OnPerfectEffect);
							if( m_globalData.OptionSFX )
							{
								clip = Resources.Load(AUDIO_RESOURCE_PATH+"/"+m_PerfactName) as AudioClip;
								PB_Audio.PlayOneShotSound(clip);
								clip = null;
							}
						}
					}
					// Perfect Check End
				}


			}
			else if( ketState == eINPUTSTATE.STATE_PRESS || m_bOnAdapterLongNote)
			{
				result = m_noteManager.KeyPressCheck(nChannel);
				if( result != eCHECKRESULT.CHECK_NONE )
				{

					// The key is not actually pressed, so the NoteManager is told this judgement
					// came from the adapter.
					if( m_input.KeyState[nChannel] != eINPUTSTATE.STATE_PRESS && m_bOnAdapterLongNote  )
					{
						m_noteManager.mbOnAdapter = true;
					}
					NoteResulte( nChannel, result, true );

					//  Perfect Check
					if( m_noteManager.NoteEndCheck() )
					{
						if (m_nGameScore.m_nMissCount == 0)
						{

							m_renderer.SetChipButtonControl(false);
							m_renderer.PlayPerfectAni(OnPerfectEffect);
							if( m_globalData.OptionSFX )
							{	
								clip = Resources.Load(AUDIO_RESOURCE_PATH+"/"+m_PerfactName) as AudioClip;
								PB_Audio.PlayOneShotSound(clip);
							}
						}
					}
					// Perfect Check End



				}
			}
			else if( ketState == eINPUTSTATE.STATE_UP && m_noteManager.KeyPress[nChannel] )
			{
				result = m_noteManager.KeyUpCheck(nChannel, out original);
				if( result != eCHECKRESULT.CHECK_NONE )
				{
					if( m_bOnOneTouch )
					{
						return;
					}

					// Check 처리
					if( original == eCHECKRESULT.CHECK_EXCELLENT )
					{
						m_nGameScore.m_nExcellentCount--;
					}
					else if( original == eCHECKRESULT.CHECK_GOOD )
					{
						m_nGameScore.m_nGoodCount--;
					}


					NoteResulte( nChannel, result, false, false, false );
				}
			}
		}
	}
	public void TrackProcess( int nChannel )
	{
		NoteDraw( nChannel );
	}

	/// <summary>
	/// Turns the stored jam levels into an active jam. Example: with 2 stored levels, m_nJam
	/// becomes 2 and the count returns to 0. Each hit then adds 3 to the combo and scores from
	/// index 2 of the score tables. m_bEnableJamcomboTouch can block it.
	/// </summary>
	void JamcomboTouch(IUIObject obj)
	{
		if (m_bEnableJamcomboTouch == false)
			return;

		m_renderer.ShakeVisible(false);
		m_renderer.TouchVisible(false);

		m_nGameScore.m_tempJamTime = m_fJamTime;
		m_nGameScore.m_nJam = m_nGameScore.JamComboCount;
		m_nGameScore.JamComboCount = 0;
		m_renderer.CleanComboGage();
		m_renderer.ComboGageKeepEffect = false;
		m_renderer.PlayComboEffect(m_nGameScore.m_nJam);
		m_renderer.SetComboDisableImg(-1);

		if (m_globalData.OptionSFX) {
			PlaySound( m_jamSoundName );            
		}
	}

	/// <summary>
	/// Once the gauge passes 1, the shake or touch prompt shows, the level rises, and any excess
	/// carries into the next level except at the last level. Example: with three levels, a gauge of
	/// 1.02 at level 0 becomes 0.02 at level 1. At the last level the gauge is not reduced, and the
	/// keep effect turns on instead.
	/// </summary>
	public void UpdateJamaGauge()
	{
		if( m_nUpdateIndex == 0 && m_bUpdateJamaGauge )
		{
			m_bUpdateJamaGauge = false;
			if( m_nGameScore.m_fJamComboGage > 1f ){
				if( (int)m_globalData.OptionGSensor != 0 ){
					m_renderer.ShakeVisible(true);
					m_renderer.ShakeImageVisible(true);
				}else{
					m_renderer.TouchVisible(true);
					m_renderer.TouchImageVisible(true);
				}
				if( m_nGameScore.JamComboCount + 1 < m_fJamGage.Length )
				{
					m_nGameScore.m_fJamComboGage--;
					m_renderer.CleanComboGage();
				}
				m_nGameScore.JamComboCount++;


				if( m_globalData.OptionSFX ) {
					PlaySound( m_jamComboFullSoundName );
				}

				if( m_globalData.OptionEffect ) {
					m_renderer.PlayComboGageEffect(m_nGameScore.JamComboCount);
				}
				if( m_nGameScore.JamComboCount == m_fJamGage.Length )
				{
					m_renderer.ComboGageKeepEffect = true;
				}
				else
					m_renderer.SetComboDisableImg(m_nGameScore.JamComboCount-1);
			}
			m_renderer.SetComboGage(m_nGameScore.JamComboCount, m_nGameScore.JamComboCount, m_nGameScore.m_fJamComboGage);
		}

		// The counter advances on every call, so the check above runs on one call in eight.
		m_nUpdateIndex++;
		if( m_nUpdateIndex > 7 )
			m_nUpdateIndex = 0;
	}
	/// <summary>
	/// Adds one hit's worth of gauge at the current level, only when no jam is active and the top
	/// level has not been reached.
	/// </summary>
	public void AddJamGauge()
	{
		if( IsJamcomboActive() == false && m_nGameScore.JamComboCount < m_fJamGage.Length  )
		{
			fTemp = m_noteManager.MaxNotecount * m_fJamGage[m_nGameScore.JamComboCount];
			m_nGameScore.m_fJamComboGage += 1f/fTemp;
			m_bUpdateJamaGauge = true;
		}
	}




	/// <summary>
	/// Applies one judgement to the adapter count, life, combo, score and jam state, then draws it.
	/// A channel of -1 skips the adapter display and the hit effect. CHECK_NONE returns before
	/// anything is drawn.
	/// </summary>
	public void NoteResulte( int nChannel, eCHECKRESULT eResult, bool bIsLongNote = false , bool bIsFirstLongNote = false,bool _bIsLongStart = false)
	{
		if( m_bOnResultAdapter )
		{
			if ( m_noteManager.CheckUsedAdapter() )
			{
				if( m_bUnlimitedResultAdapter == false )
					m_nUsedResultAdapter++;
				m_bUsedResultAdapter = true;
				m_renderer.OnJudgementAdapter( true );
				m_nTotalUsedResultAdapter++;
			}
			else if( nChannel != -1 )
				m_renderer.OnJudgementAdapter( false );
		}
		switch( eResult )
		{
		case eCHECKRESULT.CHECK_EXCELLENT:
			if( m_bExistLife )
				CurrentLife += m_fRecoveryLife;	// 라이프 회복

			// 0.005 is 1/200, so this compares combo/200 before and after the increase. Example:
			// combo 199 with m_nJam 2 becomes 202, the quotient goes from 0 to 1, and a 200-combo
			// sound plays.
			nQuotient = (int)(m_nGameScore.ComboCount*0.005f);
			m_nGameScore.ComboCount += m_nGameScore.m_nJam+1;
			if( nQuotient != (int)(m_nGameScore.ComboCount*0.005f) && m_globalData.OptionSFX )
			{
				// Random.Range with ints excludes the upper bound, so passing the length lets any
				// name in m_200comboSoundName be picked. A single-entry array always picks index 0.
				nIdx = UnityEngine.Random.Range(0,m_200comboSoundName.Length);
				PlaySound(m_200comboSoundName[nIdx]);
			}

			// Long-note body hits add score and combo but do not count toward the Excellent total.
			if( bIsLongNote && !bIsFirstLongNote ) { }
			else{
				m_nGameScore.m_nExcellentCount++;
			}

			if( bIsLongNote )
			{
				// The long-note table is used while the key is still held or when the caller marks
				// a long-note start.
				if( m_noteManager.KeyPress[nChannel] || _bIsLongStart )
				{
					Debug.Log("REDPJS");
					m_nGameScore.Score += m_nLongExcellent[m_nGameScore.m_nJam];
				}
				else
				{
					m_nGameScore.Score += m_nExcellent[m_nGameScore.m_nJam];
				}
			}
			else
			{
				m_nGameScore.Score += m_nExcellent[m_nGameScore.m_nJam];
			}

			// combo 처리
			m_renderer.DrawCombo( m_nGameScore.ComboCount, eCHECKRESULT.CHECK_EXCELLENT);

			// 쨈게이지 채우기
			AddJamGauge();
			break;
		case eCHECKRESULT.CHECK_GOOD:
			if( m_bExistLife )
				CurrentLife += m_fRecoveryLife;	// 라이프 회복

			nQuotient = (int)(m_nGameScore.ComboCount*0.005f);
			m_nGameScore.ComboCount += m_nGameScore.m_nJam+1;
			if( nQuotient != (int)(m_nGameScore.ComboCount*0.005f) && m_globalData.OptionSFX)
			{
				nIdx = UnityEngine.Random.Range(0,m_200comboSoundName.Length);
				PlaySound(m_200comboSoundName[nIdx]);
			}

			if( bIsLongNote && !bIsFirstLongNote ) { }
			else{
				m_nGameScore.m_nGoodCount++;
			}

			if( bIsLongNote )
				m_nGameScore.Score += m_nGood[m_nGameScore.m_nJam];
			else
				m_nGameScore.Score += m_nGood[m_nGameScore.m_nJam];

			// combo 처리
			m_renderer.DrawCombo(m_nGameScore.ComboCount, eCHECKRESULT.CHECK_GOOD);

			// 쨈게이지 채우기
			AddJamGauge();
			break;
		case eCHECKRESULT.CHECK_MISS :
			if( m_bExistLife )
				CurrentLife -= m_fTotalDamage;

			// A miss pays out a bonus for the combo it breaks. Example: a combo of 10 with a bonus
			// of 5 adds 50. Combos of 2 or less pay nothing.
			if( m_nGameScore.ComboCount > 2 )
				m_nGameScore.Score += m_nGameScore.ComboCount * m_nComboBonus; // 미스 없이 통과한 노트 보너스

			m_nGameScore.m_nMissCount++;

			// The best combo must be saved before the reset. PlayEnd repeats this for a combo
			// still running at the end.
			if( m_nGameScore.m_nMaxCombo < m_nGameScore.ComboCount )
				m_nGameScore.m_nMaxCombo = m_nGameScore.ComboCount;
			m_nGameScore.ComboCount = 0;	// 콤보처리

			m_renderer.DrawCombo(0, eCHECKRESULT.CHECK_NONE, true);

			//	쨈콤보 중일때 미스
			if( m_nGameScore.JamComboCount >0  )
			{
				m_renderer.PlayMissCombo(m_nGameScore.m_nMissComboCount);
				m_nGameScore.m_nMissComboCount++;

				// 타이머 초기화
				m_nGameScore.m_fMissComboTime = 1f;
				if( m_nGameScore.m_nMissComboCount > 2 )
				{
					// 쨈 삭제
					if( m_renderer.ComboGageKeepEffect )
					{
						m_renderer.ComboGageKeepEffect = false;
					}
					m_renderer.PlayMissGage();

					if( m_globalData.OptionSFX )
					{
						PlaySound(m_missComboSoundName);
					}

					if( m_globalData.OptionVibration ){
						Handheld.Vibrate();
					}


					// 미스 콤보 타이머 초기화
					m_nGameScore.m_fMissComboTime = -1f;
					m_nGameScore.m_nMissComboCount = 0;

					// 쨈콤보 최고 단계일때 특별처리
					if( m_nGameScore.JamComboCount == m_fJamGage.Length )
					{
						m_nGameScore.m_fJamComboGage = 0;	// 쨈게이지를 없앤다.
					}

					if( m_nGameScore.JamComboCount > 0)
						m_nGameScore.JamComboCount--;

					m_renderer.SetComboDisableImg(m_nGameScore.JamComboCount-1);
					m_renderer.CleanComboGage();
					m_renderer.SetComboGage(m_nGameScore.JamComboCount, m_nGameScore.JamComboCount, m_nGameScore.m_fJamComboGage);

					if( m_nGameScore.JamComboCount == 0)
					{
						m_renderer.ShakeVisible(false);
						m_renderer.TouchVisible(false);
					}
				}
			}
			break;
		case eCHECKRESULT.CHECK_NONE :
			return;
		}

		// 이펙트
		if( eResult == eCHECKRESULT.CHECK_EXCELLENT || eResult == eCHECKRESULT.CHECK_GOOD )
			if( nChannel >= 0 )
				O2Singleton<NoteRenderer>.Ptr.PlayEffect(nChannel);

		// 판정
		m_renderer.DrawNoteResult(eResult, eResult==eCHECKRESULT.CHECK_MISS);

		// 점수
		m_renderer.DrawScore(m_nGameScore.Score);
	}
	/// <summary>
	/// Draws the notes of one channel inside the window from StartGrid to EndGrid, starting at
	/// FinalNoteIndex. Positions are normalised by MaxGrid. Example: start 10, note 12.5 and max 4
	/// give 0.625. The loop stops at the first note at or beyond EndGrid.
	/// </summary>
	void NoteDraw( int nChannel )
	{
		fTemp = m_noteManager.StartGrid;
		fTemp2 = m_noteManager.EndGrid;
		fTemp3 = m_noteManager.MaxGrid;

		// The renderer numbers lanes from 0, so the NoteManager's starting lane is subtracted.
		nKeyChannel = nChannel - m_noteManager.StartNotePos;

		playInfoArray = m_noteManager.NoteInfo[nChannel];
		mode = m_noteManager.Mode;

		// FinalNoteIndex is null until a chart is loaded.
		if ( m_noteManager.FinalNoteIndex == null )
			return;

		
		
		nInfoLength = playInfoArray.Length;
		for (i = m_noteManager.FinalNoteIndex[nChannel]; i < nInfoLength; i++)
		{
			playInfo = playInfoArray[i];
			track = mode.trackInfo[playInfo.m_nChannel];
			info = track.noteInfo[playInfo.m_nGridIndex];
			if( info.nType == (int)ENOTETYPE.eTYPE_NOTE )
			{
				if( playInfo.m_result == eCHECKRESULT.CHECK_GOOD || playInfo.m_result == eCHECKRESULT.CHECK_EXCELLENT )
				{
					continue;
				}
			}

			if( info.nType == (int)ENOTETYPE.eTYPE_LONGNOTEEND || info.nType == (int)ENOTETYPE.eTYPE_LONGNOTE )
			{
				continue;
			}


			if( info.nTune+info.fGrid >= fTemp2 )
			{
				break;
			}
			// Notes below the window are skipped, but long-note starts are kept so that a long
			// note still crossing the window is drawn.
			if( info.nTune+info.fGrid < fTemp && info.nType != (int)ENOTETYPE.eTYPE_LONGNOTESTART )
			{
				continue;
			}
			
			
			if( info.nType == (int)ENOTETYPE.eTYPE_NOTE )
			{
				// 일반 노트
				drawInfo.nChannel = nKeyChannel;
				drawInfo.nType = (int)ENOTETYPE.eTYPE_NOTE;
				drawInfo.fGrid = info.nTune+info.fGrid-fTemp;
				drawInfo.fGrid = drawInfo.fGrid/fTemp3;
				
				drawInfo.nIndex = i;
				
				drawInfo.fHeight = 0f;
				
				m_renderer.DrawNote(drawInfo);
			}
			else if( info.nType == (int)ENOTETYPE.eTYPE_LONGNOTESTART )
			{
				// 롱노트
				drawInfo.nChannel = nKeyChannel;
				drawInfo.nType = (int)ENOTETYPE.eTYPE_LONGNOTESTART;
				
				// An unjudged or missed long note is drawn from its start. A held one is drawn
				// from the current play position, clamped at 0, so its bar shortens while it is
				// held.
				if( playInfo.m_result == eCHECKRESULT.CHECK_MISS || playInfo.m_result == eCHECKRESULT.CHECK_NONE )
				{
					startInfo = track.noteInfo[playInfo.m_nGridIndex];
					drawInfo.fGrid = startInfo.nTune+startInfo.fGrid-fTemp;
					drawInfo.fGrid = drawInfo.fGrid/fTemp3;
					
					fG = startInfo.nTune+startInfo.fGrid;
				}
				else
				{
					drawInfo.fGrid = m_bpm.CurrentGrid-fTemp;
					if( drawInfo.fGrid < 0 )
						drawInfo.fGrid = 0;
					drawInfo.fGrid = drawInfo.fGrid/fTemp3;
					
					fG = m_bpm.CurrentGrid;
					if( fG < 0 )
						fG = 0;
				}
				
				// Walks past the body entries to the end entry that sets the bar's height.
				i++;
				playInfo = playInfoArray[i];
				while( track.noteInfo[playInfo.m_nGridIndex].nType != (int)ENOTETYPE.eTYPE_LONGNOTEEND 
				      && track.noteInfo[playInfo.m_nGridIndex].nType == (int)ENOTETYPE.eTYPE_LONGNOTE)
				{
					i++;
					playInfo = playInfoArray[i];
					if( i >= nInfoLength )
					{
						return;
					}
				}

				drawInfo.nIndex = i;

				playInfo = playInfoArray[i];
				info = track.noteInfo[playInfo.m_nGridIndex];
				// An end beyond the window is clipped at EndGrid. Otherwise a negative height is
				// clamped to 0.
				if( info.nTune+info.fGrid >= fTemp2 )
				{
					drawInfo.fHeight = fTemp2-fG;
					drawInfo.fHeight = drawInfo.fHeight/fTemp3;
				}
				else
				{
					drawInfo.fHeight = info.nTune+info.fGrid-fG;
					drawInfo.fHeight = drawInfo.fHeight/fTemp3;
					if( drawInfo.fHeight < 0 )
						drawInfo.fHeight = 0;
				}


				// A long note with zero height is removed from the renderer instead of being
				// drawn.
				if( drawInfo.fHeight == 0 )
				{
					// 전체 롱노트 길이 너무 작을 시
					m_renderer.RemoveRenderInfo(nKeyChannel, i);
				}
				else
				{
					m_renderer.DrawNote(drawInfo);
				}

			}
		}
	}
	/// <summary>
	/// Refused during the opening countdown, before Play has set m_bpm, or while not playing.
	/// Otherwise it builds the pause popup, rotates it for the native orientation, halves textures
	/// on non-HD screens, stops any countdown, and pauses the input and the notes.
	/// </summary>
	public bool PauseButtonDown()
	{
		if( m_bInit )
			return false;
		if( m_bpm == null )
			return false;
		if( m_bpm.Play == false )
		{
			Debug.LogError("*** PauseButtonDown");
			return false;
		}
		
			
		GameObject resPause = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH+"/"+m_pausePrefab);
		GameObject gameObj = (GameObject)Instantiate( resPause ) as GameObject;
		GUI_PausePopup pausePopup   = gameObj.GetComponent<GUI_PausePopup>();
		
		if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.PortraitUpsideDown )
		{
			pausePopup.Rotate( -90 );
		}
		else if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft )
		{
			pausePopup.Rotate( 90 );
		}
		List< GameObject > m_lstTexHD = new List<GameObject>();
		EZCamera.GetAllGUIObject( gameObj, ref m_lstTexHD, false );
		
		EZCamera.Rescale(gameObj);
		
		if( GlobalData.IsHD() == false )
		{
			for( i = 0; i < m_lstTexHD.Count; ++i )
			{
				SimpleSprite imageGuide = m_lstTexHD[i].GetComponent<SimpleSprite>();
				
				if( imageGuide != null )
				{
					if( imageGuide.renderer.material.mainTexture != null )
						imageGuide.IsHalfTexture = true;
				}
			}
		}
		
		pausePopup.CloseHandler = new PopupControl.delegatePopupClose(OnResume);
		pausePopup.ExitHandler = new PopupControl.delegatePopupClose(OnExit);


		pausePopup.NextHandler = new PopupControl.delegatePopupClose(OnNext);
		// The next button is only enabled during album play.
		if( GlobalData.Instance.g_NowPlayData.is_album_play == true )
		{
			pausePopup.SetNextButtonState(true);
		}
		else
			pausePopup.SetNextButtonState(false);
		

		m_renderer.SetReadyCount(-1);
		m_bCountDown = false;

		m_input.Pause = true;
		m_noteManager.Pause();
		return true;
	}

	public void OnNext( GameObject obj)
	{
		PlayEnd(true);
	}

	/// <summary>
	/// Restarts the countdown from 4. m_bInit is already false, so Update ends it below 1 and then
	/// resumes the notes.
	/// </summary>
	public void OnResume( GameObject obj)
	{
		m_noteManager.SetSpeed(GlobalData.Instance.OptionSpeed);
		m_fCountDownTime = 4;
		m_bCountDown = true;
		m_input.Pause = false;
	}
	/// <summary>
	/// During album play the album is flagged as stopped before the session ends as a game over.
	/// </summary>
	public void OnExit( GameObject obj) 
	{
		m_noteManager.SetSpeed(GlobalData.Instance.OptionSpeed);
		if( GlobalData.Instance.g_NowPlayData.is_album_play == true )
		{
			GlobalData.Instance.g_NowPlayData.is_album_play_stop = true;
		}
		PlayEnd(true);
	}
	/// <summary>
	/// Stops the stopwatch and the chips, clears the main sound and the native callback, and stops
	/// the notes. It then keeps the best combo, rebuilds the digit board from the score, stores the
	/// result in NowPlayData and loads the result sub-scene. Exit, next and the game-over animation
	/// pass true; the perfect path passes false.
	/// </summary>
	public void PlayEnd(bool bGameOver)
	{
		// Stopwatch end
		TimeData.Instance.EndStopwatch();
		SOLVETRA_LBSHelper.Instance.GameStart();

		m_chipInGameManager.End();
		m_noteManager.m_mainSound = string.Empty;
        PBN_O2JamU.OnMusicDidFinishPlaying = null;
        Debug.Log("Total - " + m_noteManager.MaxNotecount.ToString());
        Debug.Log("m_nExcellentCount - " + m_nGameScore.m_nExcellentCount.ToString());
        Debug.Log("m_nGoodCount - " + m_nGameScore.m_nGoodCount.ToString());
        Debug.Log("m_nMissCount - " + m_nGameScore.m_nMissCount.ToString());
        m_noteManager.Stop();
        if (m_nGameScore.m_nMaxCombo < m_nGameScore.ComboCount)
            m_nGameScore.m_nMaxCombo = m_nGameScore.ComboCount;
        m_nScoreBoard.Clear();
        MemoryDefender.calculator_for_score(ref m_nScoreBoard, m_nGameScore.Score);
      

        NowPlayData nowPlayData = GlobalData.Instance.g_NowPlayData;
        nowPlayData.SetPlayResultCurrent(m_noteManager.MaxNotecount, m_nGameScore.Score, m_nGameScore.m_nMaxCombo,
            m_nGameScore.m_nExcellentCount, m_nGameScore.m_nGoodCount, m_nGameScore.m_nMissCount, bGameOver, m_nScoreBoard);


        GUI_GamePlay.Ptr.LoadSubScene(GUI_GamePlay.SubScene.Result);
		m_input.Clear();
	}
	/// <summary>
	/// Adds the perfect bonus, and ends the session only once the BPM clock has stopped playing.
	/// </summary>
	void OnPerfectEffect()
	{
		m_nGameScore.Score += m_nPerfect;	// 퍼팩트 점수 추가
				if( !m_bpm.Play )
					PlayEnd( false );
	}


	/// <summary>
	/// Called by the native player when the music ends, through the handler set in Play.
	/// </summary>
	void OnMusicDidFinishPlaying( string music )
	{
		m_noteManager.m_mainSound = string.Empty;
	}
	/// <summary>
	/// Unity calls this on both pause and return. Each call raises the counter, and returning from
	/// the background opens the pause popup.
	/// </summary>
	void OnApplicationPause( bool pause )
	{
		GlobalData.Instance.raisedResume_Count += 1 ;
		if( !pause )
		{
			// resume
			PauseButtonDown();
		}
	}

	/// <summary>
	/// 게임에서 사용될 사운드 파일을 로드합니다.
	/// </summary>
	public void LoadAudioResources() {
		if( !GlobalData.Instance.OptionSFX )
		{
			// SFX 옵션이 off일 시 리소스 로드 안함
			return;
		}

		for( i = 0; i < m_AudioResourceNames.Length; i++ )
		{
			clip = Resources.Load(AUDIO_RESOURCE_PATH+"/"+m_AudioResourceNames[i]) as AudioClip;
			if( clip != null )
				mAudioResourceList.Add(clip);
		}
		clip = null;
	}

	/// <summary>
	/// 로드했던 리소스들을 할당 해제 시킵니다.
	/// </summary>
	public void UnloadResources() {
		for( i = 0; i < mAudioResourceList.Count; i++ ) {
			if( mAudioResourceList[i] != null ) {
				mAudioResourceList[i] = null;
			}
		}
		mAudioResourceList.Clear();

		if( m_renderer != null ) {
			m_renderer.UnloadResources();
			DestroyImmediate(m_renderer.gameObject, true);
			m_renderer = null;
			m_input = null;
		}

		PB_Audio.Clear();
		PB_Audio.UnloadAudioResources();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 로드된 사운드 리소스를 찾아서 반환합니다.
	/// </summary>
	private AudioClip FindAudioResource(string name) {
		for (i = 0; i < mAudioResourceList.Count; i++) {
			if (mAudioResourceList[i].name == name) {
				return mAudioResourceList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Plays on the first idle AudioSource. When every source is busy, the sound is dropped.
	/// </summary>
	public void PlaySound( string name )
	{
		AudioClip audio = FindAudioResource(name);
		for( i = 0; i < m_audioSource.Length; i++ )
		{
			if( !m_audioSource[i].isPlaying )
			{
				m_audioSource[i].PlayOneShot(audio);
				break;
			}
		}
		audio = null;
	}

    /// <summary>
    /// Also resets the NoteManager's adapter, so this needs m_noteManager to be set.
    /// </summary>
    public void ResultStackDataClear()
	{
		Debug.Log("**ResultAdapter Stack Clear()");
		m_stkResultAdapterData.Clear();
		m_noteManager.InitResultAdapter();
	}

	/// <summary>
	/// Adapter settings stack up. Turning one off discards the top entry and re-applies the one
	/// below it, leaving it on the stack. If nothing is left, the adapter turns off.
	/// </summary>
	public void OnResultAdapter(bool _bActive, eCHECKRESULT _eOriginResult, eCHECKRESULT _eTransResult,
		bool _bActiveLongNote = false, bool _bUnlimited = false )
	{
		if( _bActive )
		{
			ResultAdapterData tempData = new ResultAdapterData();
			tempData.eOrigin = _eOriginResult;
			tempData.eTrans = _eTransResult;
			tempData.bOnLongNote = _bActiveLongNote;
				
			m_stkResultAdapterData.Push(tempData);
		}
		else
		{
			if( m_stkResultAdapterData.Count > 0 )
			{
				ResultAdapterData temp = m_stkResultAdapterData.Pop();
			}
			
			if( m_stkResultAdapterData.Count > 0 )
			{
				ResultAdapterData temp = m_stkResultAdapterData.Peek();
				_bActive = true;
				_eOriginResult = temp.eOrigin;
				_eTransResult = temp.eTrans;
				_bActiveLongNote = temp.bOnLongNote;
			}
		}
		m_bUnlimitedResultAdapter = _bUnlimited;
		m_bOnResultAdapter = _bActive;
		m_bOnAdapterLongNote = _bActiveLongNote;
			NoteManager.Ptr.OnResultAdapter(_bActive, _eOriginResult, _eTransResult, _bActiveLongNote );
		
		Debug.Log("**ResultAdapter Stack Count - : " + m_stkResultAdapterData.Count);
    }


	public void OnOneTouch(bool _bActive)
	{
		m_bOnOneTouch = _bActive;
	}

    public void OnChipClick(IUIObject _Obj)
	{
		m_chipInGameManager.OnButtonClick( _Obj );
	}

	/// <summary>
	/// Returns true once per adapter use and clears the flag.
	/// </summary>
	public bool CheckUsedResultAdapter()
	{
		if (m_bUsedResultAdapter == true)
		{
			m_bUsedResultAdapter = false;
			return	true;
		}
		return	false;
	}

	/// <summary>
	/// Same guards as PauseButtonDown, without the null check on m_bpm.
	/// </summary>
	public bool enablePause()
	{
		if( m_bInit )
			return false;
		if( m_bpm.Play == false )
		{
			
			return false;
		}
		return true;
	}

	/// <summary>
	/// Started by CurrentLife going below zero. Stopping the BPM clock halts jam timing and input
	/// judging. When the animation ends, GameOverAniEnd calls PlayEnd(true).
	/// </summary>
	public void PlayGameOverAni()
	{
		// 플레이 게임 종료...
        m_renderer.PlayGameOverAni(new GameOverEventReceiver.delegateAnimationEnd(GameOverAniEnd));
		m_bpm.Play = false;
		m_noteManager.m_mainSound = string.Empty;
		m_noteManager.Stop();
		m_input.Clear();


		PlaySound(m_gameOverSoundName);
	}

	void GameOverAniEnd()
	{
		Debug.Log("GameOverAniEnd()");
		PlayEnd( true );
	}

	/// <summary>
	/// JamComboCount, ComboCount and Score are stored plus the offset m_rand and read back minus
	/// it. Example: with m_rand 500, setting Score to 1200 stores 1700. m_rand must not change
	/// without setting these three again.
	/// </summary>
	public struct ScoreState{
		public int m_nJam;
		public float m_tempJamTime;
		int m_nJamComboCount;
		public float m_fJamComboGage;
		int m_nComboCount;
		int m_nScore;
		public int m_nExcellentCount;
		public int m_nGoodCount;
		public int m_nMissCount;
		public int m_nMaxCombo;
		public int m_nMissComboCount;
		public float m_fMissComboTime;

		public int m_rand;

		public int JamComboCount{
			get{
				return m_nJamComboCount-m_rand;
			}

			set{ 
				m_nJamComboCount = value+m_rand;
			}
		}

		public int ComboCount{
			get{
				return m_nComboCount-m_rand;
			}
			set{ 
				m_nComboCount = value+m_rand;
			}
		}

		public int Score{
			get{
				return m_nScore-m_rand;
			}
			set{ 
				m_nScore = value+m_rand;
			}
		}
		
		public void Init()
		{
			// Integer Random.Range excludes its upper bound, so the offset is 100 to 998. It is
			// set before the properties below so they are stored with it.
			m_rand = UnityEngine.Random.Range(100,999);
			m_fMissComboTime = -1;
			m_nMissComboCount = 0;

			m_nJam = 0;
			m_tempJamTime = 0f;
			JamComboCount = 0;
			m_fJamComboGage = 0f;
			ComboCount = 0;
			Score = 0;
			m_nExcellentCount = 0;
			m_nGoodCount = 0;
			m_nMissCount = 0;
			m_nMaxCombo = 0;
		}
		/// <summary>
		/// m_rand is copied first so that the three offset fields are stored with the source's
		/// offset.
		/// </summary>
		public void Copy( ScoreState src )
		{
			m_rand = src.m_rand;
			m_fMissComboTime = src.m_fMissComboTime;
			m_nMissComboCount = src.m_nMissComboCount;
			m_nJam = src.m_nJam;
			m_tempJamTime = src.m_tempJamTime;
			JamComboCount = src.JamComboCount;
			m_fJamComboGage = src.m_fJamComboGage;
			ComboCount = src.ComboCount;
			Score = src.Score;
			m_nExcellentCount = src.m_nExcellentCount;
			m_nGoodCount = src.m_nGoodCount;
			m_nMissCount = src.m_nMissCount;
			m_nMaxCombo = src.m_nMaxCombo;
		}
	}

	/// <summary>
	/// Result Adapter 에 필요한 데이터를 담는 class.
	/// </summary>
	public class ResultAdapterData
	{
		public eCHECKRESULT eOrigin;
		public eCHECKRESULT eTrans;
		public bool bOnLongNote;
	}

	/// <summary>
	/// JamcomboTouch does nothing while this is false. Init sets it back to true.
	/// </summary>
	public bool m_bEnableJamcomboTouch = true;
}

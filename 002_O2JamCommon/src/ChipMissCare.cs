/*
 * Swaps one judgement result for another for a limited time after each tap, with a limited number
 * of taps. Init reads the duration, the tap count and the two results. SetTransformOfEffect builds
 * the flash, timer, timer flash and count objects on fixed sockets, and it must run before any tap
 * or Tick. OnClick starts the timer and the result and judgement adapters. Tick advances the timer
 * and ends the effect when it runs out, and DeActive records the timer's total time and destroys
 * the objects.
 */
using UnityEngine;

public class ChipMissCare : ChipInGameInterface
{
    public string CHIP_RESOURCE_FLASH;
    public string CHIP_RESOURCE_TIMER;
    public string CHIP_RESOURCE_TIMER_FLASH;
    public string CHIP_RESOURCE_NUMBER;      // 지속회수
    public string CHIP_RESOURCE_SOUND;

    private GameObject  m_objFlash;
    private EZAnimate   m_aniFlash;

    private GameObject  m_objTimer;
    private ChipInGameTimer m_Timer;

    private GameObject  m_objTimerFlash;
    private EZAnimate   m_aniTimerFlash;

    private GameObject  m_objNumber;
    private PackedSprite m_imgNumber;
	
    private int m_nTime;

    private int m_nNumber;

    private eCHECKRESULT m_eOriginResult;	// GREAT, GOOD, MISS, PERFECT -> Container 에 저장되는 result값
    private eCHECKRESULT m_eTransResult;	// GREAT, GOOD, MISS, PERFECT -> result_type 에 의해 Adapter 에 저장되는 result값	
    
    /// <summary>
    /// False until the first tap, so Tick does nothing before the chip is used.
    /// </summary>
    private bool m_bUpdate;

    public override void Init( ChipInfo _Info )
    {
        base.Init(_Info);

        m_bUpdate = false;

        // Property 0 is passed to the timer as its duration and property 1 is the tap count;
        // properties 2 and 3 are the result to replace and its replacement.
        m_nTime = m_Info.nProperty[0];
        m_nNumber = m_Info.nProperty[1];
        m_eOriginResult = (eCHECKRESULT)m_Info.nProperty[2];
        m_eTransResult = (eCHECKRESULT)m_Info.nProperty[3];

        // 사운드 로딩
        LoadAudioResource( CHIP_RESOURCE_SOUND );
    }
    
    // 칩의 지속 시간은 아이콘 버튼을 누른 시점부터 시작
    public override void Active()
    {
        base.Active();
    }

    public override void Tick()
    {
        base.Tick();

        // 칩의 지속시간 카운트
        if( !m_bUpdate )
        {
            return ;
        }

        // 카운팅
        m_Timer.Tick();


        // Each time the manager reports through CheckUsedResultAdapter, the timer flash is stopped
        // and replayed from the start.
        if( O2Singleton<GamePlayManager>.Ptr.CheckUsedResultAdapter() )
        {
            m_aniTimerFlash.gameObject.active = true;
            m_aniTimerFlash.StopAnim();
            m_aniTimerFlash.PlayAnim( "Play" );
        }
        
        if( !m_Timer.IsActive() )
        {
            m_bUpdate = false;
            // Passing the original result twice maps it to itself, which undoes the swap once the
            // timer has run out.
            O2Singleton<GamePlayManager>.Ptr.OnResultAdapter( false, m_eOriginResult, m_eOriginResult, false, false );
            O2Singleton<NoteRenderer>.Ptr.OnJudgementAdapter( false );

       }
    }

    public override void DeActive()
    {
        base.DeActive();
        
        m_bUpdate = false;

        m_fUsedActive = m_Timer.TotalTimerTime;
        

        // game end시 오브젝트 비활성화
        Object.DestroyImmediate( m_objFlash );
        Object.DestroyImmediate( m_objTimer );
        Object.DestroyImmediate( m_objTimerFlash );
        Object.DestroyImmediate( m_objNumber );
    }

    public override void OnClick(IUIObject _Obj)
    {
        if( !O2Singleton<NoteManager>.Ptr.BPM.Play )
            return ;
        
        // If the timer is still running, the adapters are first switched off and then switched on
        // again below with a restarted timer, so the duration starts over.
        base.OnClick(_Obj);

        // 클릭시 지속시간 부여
        if( m_Timer.IsActive() )
        {
            //이미 지속시간을 가지고 있는 상황에 다시 눌렀다면
            //펄펙트가 된것이므로 기존 효과를 없애고
            O2Singleton<GamePlayManager>.Ptr.OnResultAdapter(false, m_eOriginResult, m_eOriginResult, false, false );
            O2Singleton<NoteRenderer>.Ptr.OnJudgementAdapter(false);
        }

        //클릭했을때 음악 재생
        PlayOnClickedSound();

        m_bUpdate = true;

        --m_nNumber;
        // The tap that brings the count to 0 still applies its effect below; only the button and
        // icon are disabled, which blocks further taps.
        if ( m_nNumber <= 0 )
        {
            m_nNumber = 0;

            _Obj.controlIsEnabled = false;

            // Enable 버튼을 사용했음으로
            // Disable 아이콘으로 만들어준다
            string path = string.Format( "{0}_{1}", m_Info.eID.ToString(), "Disable" );

            O2Singleton<NoteRenderer>.Ptr.SetChipIcon( path, null, null );
        }               
        
        m_aniFlash.gameObject.active = true;
        m_aniFlash.PlayAnim( "Play" );

        m_imgNumber.PlayAnim(m_nNumber.ToString());
        
        m_Timer.Active();
        
        O2Singleton<GamePlayManager>.Ptr.OnResultAdapter( true, m_eOriginResult, m_eTransResult, true, true );
        O2Singleton<NoteRenderer>.Ptr.OnJudgementAdapter( true );
    }

    /// <summary>
    /// Hides the flash once its first transition ends; the handler is registered in
    /// SetTransformOfEffect.
    /// </summary>
    private void OnEndFlash( EZTransition transition )
    {
        m_aniFlash.gameObject.active = false;
    }

    private void OnEndTimerFlash( EZTransition transition )
    {
        m_aniTimerFlash.gameObject.active = false;
    }

    public override void SetTransformOfEffect( GameObject[] _aobjSocket )
    {
        base.SetTransformOfEffect( _aobjSocket );
        // 칩 - 격발
        string strPath = string.Format( "{0}/{1}", CHIP_RESOURCE_PATH, CHIP_RESOURCE_FLASH );
        // Socket 4 takes the flash, socket 2 the timer and its flash, and socket 0 the count.
        m_objFlash = LoadPrefab( _aobjSocket[4], strPath );
        m_aniFlash = m_objFlash.GetComponent<EZAnimate>();
        EZTransition transition = m_aniFlash.GetTransition(0);
        transition.AddTransitionEndDelegate( new EZTransition.OnTransitionEndDelegate( OnEndFlash ) );
        m_aniFlash.gameObject.active = false;

        // 칩 - 유지시간
        strPath = string.Format( "{0}/{1}", CHIP_RESOURCE_PATH, CHIP_RESOURCE_TIMER ); 
        m_objTimer = LoadPrefab( _aobjSocket[2], strPath );
        m_Timer = m_objTimer.GetComponent< ChipInGameTimer >();
        m_Timer.Init( m_nTime );

        // 칩 - 유지시간 이펙트
        strPath = string.Format( "{0}/{1}", CHIP_RESOURCE_PATH, CHIP_RESOURCE_TIMER_FLASH );
        m_objTimerFlash = LoadPrefab( _aobjSocket[2], strPath );
        // Shares the timer's socket but is offset by -1 on z.
        m_objTimerFlash.transform.localPosition = new Vector3( 0, 0, -1 );
        m_aniTimerFlash = m_objTimerFlash.GetComponent<EZAnimate>();
        transition = m_aniTimerFlash.GetTransition(0);
        transition.AddTransitionEndDelegate( new EZTransition.OnTransitionEndDelegate( OnEndTimerFlash ) );
        m_aniTimerFlash.gameObject.active = false;

        // 칩 - 지속회수
        strPath = string.Format( "{0}/{1}", CHIP_RESOURCE_PATH, CHIP_RESOURCE_NUMBER ); 
        m_objNumber = LoadPrefab( _aobjSocket[0], strPath );
        m_imgNumber = m_objNumber.GetComponent< PackedSprite >();
        m_imgNumber.PlayAnim(m_nNumber.ToString());

    }
}

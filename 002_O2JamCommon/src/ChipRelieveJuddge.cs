/*
 * Changes the judgement windows for a limited time after each tap, with a limited number of taps.
 * Init picks the check-mark prefab for the screen orientation and reads the duration, the tap
 * count and two window values. SetTransformOfEffect must follow Init, and it builds the flash,
 * timer, check-mark and count objects. OnClick restarts the timer, shows the check mark and passes
 * the new windows to NoteManager.OnReliveJuddge. Tick advances the timer and, when it runs out,
 * hides the mark and calls OnReliveJuddge with false and zeros.
 */
using UnityEngine;

public class ChipRelieveJuddge : ChipInGameInterface
{
    public string CHIP_RESOURCE_FLASH;
    public string CHIP_RESOURCE_TIMER;
    public string CHIP_RESOURCE_NUMBER;      // 지속회수
    public string CHIP_RESOURCE_CHECK_L;
    public string CHIP_RESOURCE_CHECK_R;
    public string CHIP_RESOURCE_SOUND;
    /// <summary>
    /// Set in Init from the left or right variant and read in SetTransformOfEffect, so Init must
    /// come first.
    /// </summary>
    private string CHIP_RESOURCE_CHECK;

    private GameObject  m_objFlash;
    private EZAnimate   m_aniFlash;

    private GameObject  m_objTimer;
    private ChipInGameTimer m_Timer;

    private GameObject  m_objCheck;
    private PackedSprite m_imgCheck;
	
    private GameObject  m_objNumber;
    private PackedSprite m_imgNumber;
	
    private int m_nTime;

    private int m_nNumber;

    private float m_fExcellentJuddge;
    private float m_fGoodJuddge;
    
    private bool m_bUpdate;

    public override void Init( ChipInfo _Info )
    {
        base.Init(_Info);
        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft) 
            CHIP_RESOURCE_CHECK = CHIP_RESOURCE_CHECK_L;
        else
            CHIP_RESOURCE_CHECK = CHIP_RESOURCE_CHECK_R;

        m_bUpdate = false;

        m_nTime = m_Info.nProperty[0];
        m_nNumber = m_Info.nProperty[1];
        // Properties 2 and 3 are divided by 1000, so a value of 80 becomes 0.08.
        m_fExcellentJuddge = (float)m_Info.nProperty[2] / 1000f;
        m_fGoodJuddge = (float)m_Info.nProperty[3] / 1000f;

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

        // Checked right after the timer's Tick, so the effect ends on the same frame the timer
        // stops.
        if( !m_Timer.IsActive() )
        {
            m_bUpdate = false;
            m_imgCheck.gameObject.active = false;

            O2Singleton<NoteManager>.Ptr.OnReliveJuddge(false, 0, 0, 0);
        }
    }

    public override void DeActive()
    {
        base.DeActive();
        
        m_bUpdate = false;

        // m_fUsedActive takes the timer's total running time, and the objects are destroyed rather
        // than hidden.
        m_fUsedActive = m_Timer.TotalTimerTime;
        

        // game end시 오브젝트 비활성화 
        Object.DestroyImmediate( m_objFlash );
        Object.DestroyImmediate( m_objNumber );
        Object.DestroyImmediate( m_objTimer );
        Object.DestroyImmediate( m_objCheck );
    }

    // 클릭시 지속시간 부여
    public override void OnClick(IUIObject _Obj)
    {
        if( !O2Singleton<NoteManager>.Ptr.BPM.Play )
            return ;
        
        base.OnClick(_Obj);

        // A tap while the timer is still running simply restarts it and reapplies the same
        // windows.
        m_bUpdate = true;

        //클릭했을때 음악 재생
        PlayOnClickedSound();
        // 카운팅
        --m_nNumber;
        // The tap that brings the count to 0 still applies its effect; only the button and icon
        // are disabled.
        if ( m_nNumber <= 0 )
        {
            m_nNumber = 0;

            _Obj.controlIsEnabled = false;

            // Enable 버튼을 사용했음으로
            // Disable 아이콘으로 만들어준다
            string path = string.Format( "{0}_{1}", m_Info.eID.ToString(), "Disable" );

            O2Singleton<NoteRenderer>.Ptr.SetChipIcon( path, null, null );
        }
        m_imgNumber.PlayAnim(m_nNumber.ToString());
        
        m_Timer.Active();

        // 이펙트 
        m_aniFlash.gameObject.active = true;
        m_aniFlash.PlayAnim( "Play" );

        m_imgCheck.gameObject.active = true;
        
        // 판정값 변화
        O2Singleton<NoteManager>.Ptr.OnReliveJuddge( true, m_fExcellentJuddge, m_fGoodJuddge, 0);
    }

    public override void SetTransformOfEffect( GameObject[] _aobjSocket )
    {
        base.SetTransformOfEffect( _aobjSocket );
        
        // 칩 - 격발
        string strPath = string.Format( "{0}/{1}", CHIP_RESOURCE_PATH, CHIP_RESOURCE_FLASH );
        // Socket 4 takes the flash, socket 2 the timer, socket 3 the check mark and socket 0 the
        // count.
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

        // 판정 체크
        strPath = string.Format( "{0}/{1}", CHIP_RESOURCE_PATH, CHIP_RESOURCE_CHECK );
        m_objCheck = LoadPrefab( _aobjSocket[3], strPath );
        m_imgCheck = m_objCheck.GetComponent<PackedSprite>();
        // The check sprite's animation is chosen by name from GlobalData.Instance.OptionKey, and
        // the object stays hidden until a tap.
        m_imgCheck.PlayAnim(GlobalData.Instance.OptionKey.ToString());
        m_imgCheck.gameObject.active = false;

        // 칩 - 지속 회수
        strPath = string.Format( "{0}/{1}", CHIP_RESOURCE_PATH, CHIP_RESOURCE_NUMBER ); 
        m_objNumber = LoadPrefab( _aobjSocket[0], strPath );
        m_imgNumber = m_objNumber.GetComponent< PackedSprite >();
        m_imgNumber.PlayAnim(m_nNumber.ToString());
    }

    private void OnEndFlash( EZTransition transition )
    {
        m_aniFlash.gameObject.active = false;
    }
}

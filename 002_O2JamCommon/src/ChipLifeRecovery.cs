/*
 * Lets the player restore life by tapping the chip a limited number of times during play. Init
 * reads the heal percentage and use count, SetTransformOfEffect places the count sprite, and
 * OnClick heals, counts down and disables the button at zero.
 */
using UnityEngine;

public class ChipLifeRecovery : ChipInGameInterface
{   
    public string       CHIP_RESOURCE_SOUND;

    public string       m_strActiveNumberPrefab;
    private GameObject  m_objNumber;
    private PackedSprite m_imgNumber;

    private	int m_nItemCount;
    private float m_fRecovery = 0;
    
    public override void Init( ChipInfo _Info )
    {
        base.Init( _Info );
               
        m_fUsedActive = 0; //일회용
    
        // Property 1 is the number of taps allowed and property 0 the share of maximum life
        // restored per tap, in percent.
        m_nItemCount =  _Info.nProperty[ 1 ];
        m_fRecovery = _Info.nProperty[ 0 ];

        // 사운드 로딩
        LoadAudioResource( CHIP_RESOURCE_SOUND );
    }

    // 일회성
    public override void OnClick(IUIObject _Obj)
    {
        // Taps are ignored while life is within 1 of the maximum or the song is not playing, so no
        // use is spent on them.
        if( O2Singleton<GamePlayManager>.Ptr.CurrentLife >= O2Singleton<GamePlayManager>.Ptr.m_fMaxLife - 1)
        {
            return ;
        }

        if( !O2Singleton<NoteManager>.Ptr.BPM.Play )
        {
            return ;
        }
            

        base.OnClick(_Obj);

        //클릭했을때 음악 재생
        PlayOnClickedSound();
        
        Debug.Log( " m_nItemCount - " + m_nItemCount );
        
        if( O2Singleton<GamePlayManager>.Ptr.CurrentLife < O2Singleton<GamePlayManager>.Ptr.m_fMaxLife)
        {
            // Heals m_fRecovery percent of maximum life: with m_fRecovery 30 and m_fMaxLife 200,
            // life rises by 0.01 * 30 * 200 = 60.
            O2Singleton<GamePlayManager>.Ptr.CurrentLife += 0.01f * m_fRecovery * O2Singleton<GamePlayManager>.Ptr.m_fMaxLife;
        }

        --m_nItemCount;
        if ( m_nItemCount <= 0 )
        {
            m_nItemCount = 0;

            _Obj.controlIsEnabled = false;

            // Enable 버튼을 사용했음으로
            // Disable 아이콘으로 만들어준다
            string path = string.Format( "{0}_{1}", m_Info.eID.ToString(), "Disable" );

            O2Singleton<NoteRenderer>.Ptr.SetChipIcon( path, null, null );
        }

        m_imgNumber.PlayAnim(m_nItemCount.ToString());
    }


    public override void SetTransformOfEffect( GameObject[] _aobjSocket )
    {
        base.SetTransformOfEffect( _aobjSocket );

        string strPath = string.Format( "{0}/{1}", CHIP_RESOURCE_PATH, m_strActiveNumberPrefab ); 
        // Socket 0 holds the count sprite; this must run before the first tap, because OnClick
        // updates m_imgNumber.
        m_objNumber = LoadPrefab( _aobjSocket[0], strPath );
        m_imgNumber = m_objNumber.GetComponent< PackedSprite >();
        m_imgNumber.PlayAnim(m_nItemCount.ToString());
    }
}

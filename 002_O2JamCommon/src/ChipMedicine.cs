/*
 * Converts one judgement result into another for a limited number of uses. Active clears the
 * manager's stacked results and turns on the result adapter. Each Tick derives the remaining uses
 * from the manager's NumUsedResultAdapter count; when that drops, it plays a sound and updates the
 * number sprite, and at zero it switches the adapter off and shows the disabled icon. When
 * m_bChangedNumPassive is set and uses are left, Tick instead writes the count back to the manager
 * and restarts the adapter.
 */
using UnityEngine;

public class ChipMedicine : ChipInGameInterface
{    

    public string 		CHIP_RESOURCE_NUMBER; 	// 지속회수
    public string		CHIP_RESOURCE_SOUND;

    private GameObject  m_objNumber;
    private PackedSprite m_imgNumber;

    // 회수
    private int m_nMaxNumber;
    private int m_nPrevNumber;

    private eCHECKRESULT m_eOriginResult;		// GREAT, GOOD, MISS, PERFECT -> Container 에 저장되는 result값				
    private eCHECKRESULT m_eTransResult;		// GREAT, GOOD, MISS, PERFECT -> result_type 에 의해 Adapter 에 저장되는 result값

    private bool m_bUpdate;

    public override void Init(ChipInfo _Info)
    {
        base.Init(_Info);

        m_bUpdate = true;

        // Property 0 seeds the remaining, maximum and previous counts alike, so the first Tick
        // sees no drop; properties 1 and 2 are the result to replace and its replacement.
        m_nNumPassive = m_Info.nProperty[0];
        m_nMaxNumber = m_Info.nProperty[0];
        m_nPrevNumber = m_Info.nProperty[0];		

        m_eOriginResult = (eCHECKRESULT)m_Info.nProperty[1];
        m_eTransResult = (eCHECKRESULT)m_Info.nProperty[2];

        m_nUsedPassive = 0;
    }

    public override void Active()
    {
        base.Active();

        // 174.	40의 수치가 있을 시 40의 적수가 발동됩니다.
        // 쌓인 값은 초기화
        O2Singleton<GamePlayManager>.Ptr.ResultStackDataClear();	
        O2Singleton<GamePlayManager>.Ptr.OnResultAdapter(true, m_eOriginResult, m_eTransResult, false, false);
    }

    public override void Tick()
    {
        base.Tick();
        //칩 사용시 수치가 변화되었다면
        if(m_bChangedNumPassive == true)
        {	
            m_bChangedNumPassive = false;

            //잔여수치가 0보다 크다면
            //0이라면 중간에 카운트 먹은 상황이므로 발동시키지 않는다
            if(m_nNumPassive > 0)
            {
                m_bUpdate = true;
                // Writing the maximum minus the remaining count makes the next derived count equal
                // m_nNumPassive; with a maximum of 40 and 25 left it stores 15.
                O2Singleton<GamePlayManager>.Ptr.NumUsedResultAdapter = m_nMaxNumber - m_nNumPassive;		// 174.	40의 수치가 있을 시 40의 적수가 발동됩니다.
                m_nPrevNumber = m_nNumPassive;
                m_imgNumber.PlayAnim(m_nNumPassive.ToString());

                O2Singleton<NoteRenderer>.Ptr.SetChipIcon(null,m_Info.eID.ToString(), null);
                O2Singleton<GamePlayManager>.Ptr.ResultStackDataClear();
                O2Singleton<GamePlayManager>.Ptr.OnResultAdapter(true, m_eOriginResult, m_eTransResult, false, false);
                return ;
            }
        }

        if( !m_bUpdate )
        {
            return ;
        }

        // 쌓인 수치를 카운트
        int nNumUsedResult = O2Singleton<GamePlayManager>.Ptr.NumUsedResultAdapter;
        // With m_nMaxNumber 40 and NumUsedResultAdapter 3 this gives 37; if m_nPrevNumber was 38,
        // the branch below plays one sound and shows 37.
        m_nNumPassive = m_nMaxNumber - nNumUsedResult;

        //잔여수치가 줄었다면
        if(m_nPrevNumber > m_nNumPassive)
        {
            //이전 수치 갱신
            m_nPrevNumber = m_nNumPassive;

            //사운드 발생
            O2Singleton<GamePlayManager>.Ptr.PlaySound(CHIP_RESOURCE_SOUND);
            m_nUsedPassive++;

            //0 이되었다면 finish
            if(m_nNumPassive <= 0)
            {
                m_nNumPassive = 0;

                // Passing the original result as both arguments maps results to themselves, so
                // judgements are no longer changed.
                O2Singleton<GamePlayManager>.Ptr.OnResultAdapter(false, m_eOriginResult, m_eOriginResult, false, false);
                O2Singleton<NoteRenderer>.Ptr.OnJudgementAdapter(false);

                string path = string.Format( "{0}_{1}", m_Info.eID.ToString(), "Disable" );
                O2Singleton<NoteRenderer>.Ptr.SetChipIcon(null, path, null);

                m_bUpdate = false;
            }

            // 수치 갱신
            m_imgNumber.PlayAnim(m_nNumPassive.ToString());
        }

        // After the branch above, this only triggers when the derived count went up, and it
        // resyncs m_nPrevNumber.
        if(m_nPrevNumber != m_nNumPassive)
        {
            Debug.Log("m_nPrevNumber != m_nNumPassive   ERROR!!!");
            m_nPrevNumber = m_nNumPassive;
        }
    }

    public override void DeActive()
    {
        m_bUpdate = false;

        // game end시 오브젝트 비활성화
        Object.DestroyImmediate( m_objNumber );
    }

    public override void SetTransformOfEffect( GameObject[] _aobjSocket )
    {
        base.SetTransformOfEffect( _aobjSocket );
          
        string strPath = string.Format( "{0}/{1}", CHIP_RESOURCE_PATH, CHIP_RESOURCE_NUMBER ); 
        m_objNumber = LoadPrefab( _aobjSocket[1], strPath );
        m_imgNumber = m_objNumber.GetComponent< PackedSprite >();
        m_imgNumber.PlayAnim(m_nNumPassive.ToString());
    }
}

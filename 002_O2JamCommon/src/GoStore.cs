/*
 * Clears session state before leaving for an external store page. Active resets the selected
 * contents, the current play data and the network data, then opens a review page for one
 * application identifier only. Instance creates the shared object on first access.
 */
using UnityEngine;

#region GoStore : Static Class

public class GoStore
{
    private static GoStore _instance;
    public static GoStore Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GoStore();
            }
            return _instance;
        }
    }
    
    public void Active()
    {
        Debug.Log("Moved Itunes page");
        

        // 스토어 페이지에서 앱스토어 어플리케이션으로 넘어가기 전 그전에 저장된 데이터를 모두 초기화시켜줘야한다.
        GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.None;

        // 여기에선 호버링 관련 데이터는 clear 하지 않습니다.
        GlobalData.Instance.g_NowPlayData.PlayClear();
        BRIVONOR.Singleton<NetworkData>.Instance.Clear();

        if (_O2JamU_Application.Instance.identifier == ApplicationIdentifier.ChinaMobileWithMRoad)
        {
            Application.OpenURL( "http://review.example/review" );
        }
    }
}

#endregion // GoStore : Static Class

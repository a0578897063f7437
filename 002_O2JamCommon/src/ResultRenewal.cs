/*
 * Drives the result screens from on-screen buttons. On start it sets the global display
 * orientation and camera rotation and lowers the master volume. OnGUI then offers buttons to load
 * the result prefab, pop up a mission reward, and run the stamp methods on the loaded result using
 * m_step, m_forward and isAlbumResult. A further button destroys everything loaded.
 */
using UnityEngine;

public class ResultRenewal : O2Singleton<ResultRenewal> 
{
	public int m_step = 3;
	public int m_forward = 3;
	public bool isLandscape = true;
	
	private GameResultContents m_result;
	private MissionReward m_reward;
	private MissionClear m_missionClear;
	private MissionSubmit m_missionSubmit;
	public bool isAlbumResult = false;
	
	public GameObject camera; 

	public float m_delay; 
	public float m_animationSpeed; 
	
	protected override void DoStart() 
	{
		
		// AudioListener.volume is Unity's global master volume, so this quiets all audio in the
		// scene.
		AudioListener.volume = 0.05f;
		
		if (isLandscape)
		{
			GlobalData.Instance.DisplayChange( ScreenOrientation.LandscapeLeft );
			if(camera != null)
				camera.transform.localEulerAngles = new Vector3(0,0,90);
		}
		else
		{
			GlobalData.Instance.DisplayChange( ScreenOrientation.Portrait );
			if(camera != null)
				camera.transform.localEulerAngles = Vector3.zero;
		}
		
	}
	
	void OnGUI()
	{
		// The destroy button also removes any mission-clear popup and then unloads assets no
		// longer referenced.
		if( m_result != null || m_reward != null )
		{
			if( GUI.Button(new Rect(10f,20f,150f,50f), "Destory All" ) )
			{
				if( m_result != null ) 
				{
					GameObject.Destroy( m_result.gameObject );
				}
				m_result = null;

				if( m_reward != null ) 
				{
					GameObject.Destroy( m_reward.gameObject );
				}
				m_reward = null;

				if( m_missionClear != null ) 
				{
					GameObject.Destroy( m_missionClear.gameObject );
				}
				m_missionClear = null;
				Resources.UnloadUnusedAssets();
			}
		}
		
		


		if( m_result == null && GUI.Button(new Rect(10f,70f,150f,50f), "Load ResultPrefab" ) )
		{
			GameObject rp = GUI_Base.PrefabLoad( "NotePrefabs/ResultPrefab" );
			
			GameObject go = (GameObject)Instantiate(rp);
			m_result = go.GetComponent<GameResultContents>();
			
			// On devices whose native orientation is LandscapeRight the result is turned 180
			// degrees.
			if( GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight )
			{
				m_result.transform.localEulerAngles = new Vector3(0f, 0f, -180f);
				
			}
			
			// The album flag is set between PreActive and PostActive, so PostActive sees the
			// chosen mode.
			m_result.transform.parent = this.transform;
			m_result.PreActive();
			
			GlobalData.Instance.g_NowPlayData.is_album_play = isAlbumResult;

			m_result.PostActive();
		}
		
		if( m_reward == null && GUI.Button(new Rect(10f,120f,150f,50f), "Load MissionReward" ) )
		{
			m_reward = MissionReward.Popup(gameObject, null);
			// The remaining reward count is set to 1 only after the popup has been created.
			GlobalData.Mission.RemainRewardCount = 1;
		}
		
		if( m_result != null && GUI.Button(new Rect(10f,170f,150f,50f), "O2Jam Stamp Get" ) )
		{
			m_result.testWordCollect(m_step, m_forward, isAlbumResult);
		}
		
		if( m_result != null && GUI.Button(new Rect(10f,220f,150f,50f), "O2Jam Stamp Clear" ) )
		{
			m_result.TestWordCollectEnd(isAlbumResult);
		}
		
		if( m_result != null && GUI.Button(new Rect(10f,270f,150f,50f), "Stamp All Clear" ) )
		{
			m_result.TestMissionClear(isAlbumResult);
		}
	}
}

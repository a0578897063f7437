using UnityEngine;
using System.Collections;

public class PB_Initialize : UnityBehaviour
{
	private static PB_Initialize _instance = null;
	public static PB_Initialize Instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType(typeof(PB_Initialize)) as PB_Initialize;
				if(_instance == null){
					DRATERIA_LOG.LogError("PB_Initialize instance is null!");
				}
			}
			return _instance;
		}
	}
	bool isInit = false;
	
	protected override void DoStart ()
	{
		DontDestroyOnLoad (this);
		StartCoroutine(_Run());
	}
	
	// The OnApplicationQuit function is still processed until all Objects and MonoBehaviours inside the Scene have processed the OnDestroy function and the Scene has been unloaded.
	private void OnApplicationQuit ()
	{
		// isInit is still true here only if the run loop did not reach UnInitialize, as on a
		// forced quit, so sound and memory are released here instead.
		if(isInit == true){
			DRATERIA_LOG.LogWarning("Abnormal Initialize quit!");	// Android에서 강제 종료시 메모리나 사운드를 처리해 주지 못하는 부분이 있어 이 부분을 체크해서 메모리를 해제 시키고 사운드를 종료 시킨다.
			UnInitialize();
		}
	}
	
	//초기화를 실행한다.
	private bool Initialize()
	{
		// Display runs before audio and is torn down after it, in reverse order.
		PB_Display2D.Init();
		PB_Audio.Init();
		
		isInit = true;
		
		return isInit;
	}
	
	public void UnInitialize()
	{
		if(isInit == true)
		{
			PB_Audio.UnInit();
			PB_Display2D.UnInit();
		}
		
		isInit = false;
	}
	
	IEnumerator _Run()
	{
		// Waits frame by frame until the application reports ready, so Init sees the scene's awake
		// objects.
		while(false == PB_Application.IsReady)
		{
			yield return null;
		}
		
		if(true == Initialize())
		{
			DRATERIA_LOG.LogDebug("== Application starting ==");
			yield return StartCoroutine(PB_Application.DoRun());
			
			DRATERIA_LOG.LogDebug("== Application shutting down ==");
			// UnInitialize clears isInit; once it is cleared the application quits.
			UnInitialize();
			
			if(isInit == false) 
				Application.Quit();
		}
		else
		{
			DRATERIA_LOG.LogError("Failed to Initialize!");
			if(isInit == true) 
				Application.Quit();
		}
		
	}
	
}

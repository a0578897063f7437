/*
 * Keeps one persistent application object that loads the main scene and then waits, frame by
 * frame, until an exit is requested. DoStart records the instance in _Self and marks the app
 * ready, and DoRun reads _Self, so DoRun must start only after DoStart or it dereferences null.
 * Static setters let other code install run, uninit, quit, pause and focus callbacks.
 * ForcedAppExit and the log callback set the shared _AppExit flag that ends DoRun, while the
 * splash finish sets _SplashFinished.
 */
using UnityEngine;
using System.Collections;

public class PB_Application : UnityBehaviour
{
    public delegate void _CallbackFunc(params object[] args);
    public delegate void _CoRoutineCallbackFunc();
	public delegate void OnSplashFinishHandlerDelegater();

    public string MAIN_SCENE_NAME = string.Empty;
    public bool LogToFile = false;
    public bool RunningLoop = false;
    public bool UseSplash = true;
    public int FixedFPS = -1;

    private static PB_Application _Self = null;    
	private static bool _isReady = false;
	public static bool _SplashFinished = false;
	private static bool _AppExit = false;
	
    public static bool IsReady			      { get { return _isReady;   } }
    public static _CoRoutineCallbackFunc OnRun     { set { _OnRun = value; } }
    public static _CallbackFunc OnUninit           { set { _OnUninit = value; } }
    public static _CallbackFunc OnAppQuit          { set { _OnAppQuit = value; } }
    public static _CallbackFunc OnAppPause         { set { _OnAppPause = value; } }
    public static _CallbackFunc OnAppFocus         { set { _OnAppFocus = value; } }

    private static _CoRoutineCallbackFunc   _OnRun = null;
    private static _CallbackFunc            _OnUninit = null;
    private static _CallbackFunc            _OnAppQuit = null;
    private static _CallbackFunc            _OnAppPause = null;
    private static _CallbackFunc            _OnAppFocus = null;

	public static OnSplashFinishHandlerDelegater splashFinishHandler;
	
    protected override void DoStart()
    {
        _Self = this;
        DontDestroyOnLoad(this);
        Application.RegisterLogCallback(OnLogCallbackHandler);
        if (UseSplash)
            SplashInit();
        _isReady = true;
    }

    protected override void DoAwake()
    {
		// The LogToFile setting is copied once here; changing IsLogToFile later updates only this
		// component's field, not DRATERIA_LOG.LOG_TO_FILE.
		DRATERIA_LOG.LOG_TO_FILE = LogToFile;

        if (FixedFPS > 0)
            Application.targetFrameRate = FixedFPS;
    }
    
   public static void ForcedAppExit()
    {
        _AppExit = true;
    }

	public static IEnumerator DoRun()
	{
		// With no scene name, the exit flag is set and, after one frame, the block below is
		// skipped, so UnInitializeApp is not run on this path.
		if (string.IsNullOrEmpty(_Self.MAIN_SCENE_NAME))
		{
			DRATERIA_LOG.LogError("Need Main Scene!");
			_AppExit = true;
            yield return null;
        }

		if (_AppExit == false)
		{
			yield return new WaitForSeconds(0.7f);

			Application.LoadLevel (_Self.MAIN_SCENE_NAME);
			// LoadLevel takes effect on a later frame, so this checks loadedLevelName once per
			// frame until it matches.
			while (Application.loadedLevelName != _Self.MAIN_SCENE_NAME)
				yield return null;

			if (_Self.RunningLoop)
			{
				// With RunningLoop set, _OnRun is called once per frame until _AppExit is set, for
				// example by ForcedAppExit.
				while (_AppExit == false)
				{
					if (_OnRun != null)
						_OnRun();

					yield return null;
				}
			}
			else
			{
				while (_AppExit == false)
					yield return null;
			}

			UnInitializeApp();
		}
		yield break;
	}

	private void SplashInit()
	{
		PB_Splash.Init ();
		PB_Splash.SetCallback (null, null, OnSplashFinishHandler);
		PB_Splash.BeginSplash ();
	}

	public static void UnInitializeApp()
	{
		DRATERIA_LOG.LogDebug ("- Application Uninitialize");

		if(_OnUninit != null)
			_OnUninit (null);
		
		_AppExit = true;
		
		PB_Initialize.Instance.UnInitialize ();
	}
	
	void OnApplicationQuit()
	{
		// A quit while _AppExit is false is treated as abnormal; if a quit handler is installed,
		// the quit is cancelled and the handler is called with -1.
		if (_AppExit == false)
		{
			DRATERIA_LOG.LogWarning("Abnormal Application quit!");

			if (_OnAppQuit != null)
            {
				Application.CancelQuit ();
				_OnAppQuit(-1);
            }
		}
	}
	
	void OnApplicationPause(bool pause)
	{
		if (_OnAppPause != null)
			_OnAppPause (pause);
	}
	
    void OnApplicationFocus(bool focus)
    {
        if (_OnAppFocus != null)
            _OnAppFocus(focus);
    }

	public static bool IsLogToFile
	{
		get { return _Self.LogToFile; }
		set { _Self.LogToFile = value; }
	}

	public static bool UseNative
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; }
	}

	void OnSplashFinishHandler ()
	{
		_SplashFinished = true;
		// _SplashFinished is already true when the shared handler runs, and the splash is
		// uninitialised only after the handler returns.
		if (splashFinishHandler != null)
						splashFinishHandler ();		
		PB_Splash.UnInit ();
	}
	
	private void OnLogCallbackHandler(string log, string stackTrace, LogType type)
	{
		
		DRATERIA_LOG.LogDebug("OnLogCallbackHandler : {0},{1},{2}", log, stackTrace, type);
		// Exceptions and failed asserts end the run loop by forcing an exit.
		if (type == LogType.Exception || type == LogType.Assert) {
			ForcedAppExit();
		}
	}
}

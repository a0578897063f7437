/*
 * Holds the client's process-wide state in a lazily created singleton. Transient UI selections and
 * music-list filters live in plain fields, while login, system, option and chip settings live in a
 * SavedXMLData object. The constructor loads that object from a DES-encrypted XML file, and every
 * persisted setter writes it back through SaveData. Orientation changes go through DisplayChange,
 * which normalizes and saves the display and then starts the UpdateOrientation coroutine; that
 * coroutine waits for the native side to accept the orientation and reloads the GUI scene when it
 * changed. Chip prices and chip selections are checked against m_dctChipInfo, which
 * ChangeShopGameMoneyToChipInfo must fill from the shop list first.
 */
using UnityEngine;
using BRIVONOR;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Collections;

public class GlobalData
{
	//------------------------------------
	private static GlobalData _instance = null;
    public List<LoginNotifycation> notifycation;
    /// <summary>
    /// Plain runtime counter; it is not part of the saved data, so it resets to zero each time the
    /// process starts.
    /// </summary>
    public int raisedResume_Count = 0;
                                                        
    public bool bAddMyAlbum = false;
	
	public static GlobalData Instance
	{
		get 
		{
			if (_instance == null ) 
			{
				_instance = new GlobalData();
			}
			
			return _instance;
		}
	}
	
	private static MissionData _Mission = null;
	/// <summary>
	/// Separate lazily created MissionData, independent of Instance, so reading it does not load
	/// the save file.
	/// </summary>
	public static MissionData Mission{
		get{
			if(_Mission == null){
				_Mission = new MissionData();
			}
			return _Mission;
		}
	}
	
	/// <summary>
	/// Upper bound for PlayCountForFreeChip; UpdatePlayCount subtracts this from both the count and
	/// its baseline once it is exceeded, which keeps the numbers small while preserving their
	/// difference.
	/// </summary>
	private const int MAX_ACCUMULATE_PLAY_COUNT = 100;
	public const int ONE_DAY_SECONDS = 24 * 60 * 60;
	//------------------------------------
	
	
	private int mCurrentContainerIndex = 0;
	/// <summary>
	/// The setter logs every assignment, so frequent writes show up in the log.
	/// </summary>
	public int CurrentContainerIndex { 
		get { return mCurrentContainerIndex; }
		set { 
			mCurrentContainerIndex = value; 
			Debug.Log("mCurrentContainerIndex - " + mCurrentContainerIndex);
		}
	}
	
	private int m_requestCount = 0;					
	public int tryCreateAlbum;
	public bool m_bChristmas;
	
	/// <summary>
	/// Same logging pattern as CurrentContainerIndex, at warning level.
	/// </summary>
	public int ReqestCount {
		get{
			return m_requestCount;
		}
		set{
			m_requestCount = value;
			Debug.LogWarning("##################  m_requestCount - " + m_requestCount);
		}
	}
	
	/// <summary>
	/// Native callback registered in the constructor; the orientation string is only logged. In
	/// portrait, or while the last GUI is the title screen, nothing happens; otherwise the main
	/// camera's roll is forced to 90 degrees, matching the landscape angle that
	/// UpdateOrientation(ScreenOrientation) uses.
	/// </summary>
	private void OnDidDeviceOrientationChanged(string orientation)
	{
		Debug.Log("**** [GlobalData] OnDidDeviceOrientationChanged : " + orientation);   

        if (CurrentDisplay == ScreenOrientation.Portrait)
            return;

        if (g_LastGUI == GlobalEnum.GUIType.Title)
            return;          
        

        float angle = 0f;
        angle = 90f;
				

     
		   if (Camera.main != null)
		 {
            Vector3 angles = Camera.main.transform.localEulerAngles;
            angles.z = angle;
            Camera.main.transform.localEulerAngles = angles;	
         }
      
       
    }
	
	/// <summary>
	/// Ordered from best to worst so that GetRankTabel can index it as 50 minus the halved grade:
	/// index 0 is "S" and index 10 is "D".
	/// </summary>
	public string[] mRankTable = {"S", "A+", "A", "A-", "B+", "B", "B-", "C+", "C", "C-", "D"};
	public GlobalEnum.GUIType g_LastGUI = GlobalEnum.GUIType.Title;
	public GlobalEnum.MainMenus g_SelectedMyInfo = GlobalEnum.MainMenus.MYINFO_Account;
	public GlobalEnum.MainMenus g_eSelectedStoreMainmenu = GlobalEnum.MainMenus.STORE_Coin;
	public GlobalEnum.SubMenus g_eSelectedStoreSubmenu = GlobalEnum.SubMenus.STOREPOINTGEM_Point;
	

    // -- target platform 정보
    public ScreenOrientation g_NativeOrientation = ScreenOrientation.LandscapeLeft;  
	public NowPlayData g_NowPlayData = new NowPlayData();
	public SavedMusicList g_SavedMusicListState = new SavedMusicList();
	public string g_SearchText = string.Empty;

	private string mBundleId = string.Empty;
	
	/// <summary>
	/// On iPhone or Android, the first call caches the bundle identifier from the native helper and
	/// the result is false; every other platform, the editor included, reports true.
	/// </summary>
	public bool IsDevVersion
	{
		get
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				if (string.IsNullOrEmpty(mBundleId))
				{
					mBundleId = PBN_System_Helper.Instance.GetIdentifier();
				}
                return false;
			}
			return true;
		}
	}
	
	public static bool IsHD ()
	{
		return true;
	}
	
	public int PopupUDID = -1;
	public object[] data = new object[4];
	
	public bool isExistMyAlbum = true;
	
	public string ThreeSixZero_Code = String.Empty;

    public delegate void delegateDisplayChange(ScreenOrientation changedDisplay);

    /// <summary>
    /// Multicast delegate that DisplayChange invokes after a real change, and only when its notify
    /// argument is true; add and remove handlers through the two methods below.
    /// </summary>
    public delegateDisplayChange OnDisplayChangeHandler;

    public bool bIsLogOut;

    public void AddDisplayChangeHandler(delegateDisplayChange handler)
    {
        OnDisplayChangeHandler += handler;
    }

    public void RemoveDisplayChangeHandler(delegateDisplayChange handler)
    {
        OnDisplayChangeHandler -= handler;
    }
	
    /// <summary>
    /// Shorthand that always notifies the registered display-change handlers.
    /// </summary>
    public void DisplayChange(ScreenOrientation display)
    {
        DisplayChange(display, true);
    }
    
    /// <summary>
    /// Collapses the requested orientation to the two values the rest of the class handles.
    /// Unknown, PortraitUpsideDown and AutoRotation become Portrait, and either landscape side
    /// becomes LandscapeLeft. For example, LandscapeRight is stored as LandscapeLeft, so switching
    /// from LandscapeLeft to LandscapeRight counts as no change.
    /// </summary>
    public void DisplayChange(ScreenOrientation display, bool notify)
    {
        if (display == ScreenOrientation.Unknown || display == ScreenOrientation.PortraitUpsideDown || display == ScreenOrientation.AutoRotation)
        {
            display = ScreenOrientation.Portrait;
        }
        else if (display == ScreenOrientation.LandscapeLeft || display == ScreenOrientation.LandscapeRight)
        {
            display = ScreenOrientation.LandscapeLeft;
        }

        // Only a real change is saved, re-applied to the camera and reported to handlers. The
        // camera update runs as a coroutine, so handlers fire before the orientation has actually
        // been applied.
        if (mSavedData.mSystemData.CurrentDisplay != display)
        {
            Debug.Log("*************************** UpdateOrientation display : "+display);

            mSavedData.mSystemData.CurrentDisplay = display;

            SaveData();

            // 변경된 디스플레이를 카메라 A오일러각에 반쉰해줍니다.
            // 이는 iOS의 회전상태에 따라 변경된 결과를 반영합니다.
            UpdateCameraOrientation(false);
            
            if (notify)
            { 
                if (OnDisplayChangeHandler != null)
                {
                    OnDisplayChangeHandler(display);
                }
            }
            
        }
		// Runs even when the display did not change, so the GUI background is refreshed on every
		// call for as long as GUI_Main exists.
		if( GUI_Main.Instanced() ){
			GUI_Main.Instance.m_BackgroundScript.OnDisplayChanged( display );
		}
    }

    /// <summary>
    /// Applies an orientation directly to the main camera and EZCamera, then re-initializes
    /// PB_Display2D. Landscape uses a 90 degree roll and a 960x640 base size; portrait uses no roll
    /// and a 640x960 base size.
    /// </summary>
    private void UpdateOrientation(ScreenOrientation orientaion)
	{
		//여기서 카메라 각도를 할당해줍니다. 
		
		float cameraScale = 1f;
		if (Camera.main != null)
		{
			Vector3 angles = Camera.main.transform.localEulerAngles;
			angles.z = 0f;

		    Debug.Log("********UpdateCameraOrientation*** orientaion : " + orientaion);

            if (orientaion == ScreenOrientation.LandscapeLeft)
			{
				angles.z = 90f; // 여기 숫자가 음수일 경우, 카메라의 각도가 반대로 회전됩니다.
				EZCamera.StaticBaseSize = new Vector2(960, 640);
				 
				// In landscape, w is the longer screen side and h the shorter one, whatever way
				// Screen reports them.
				float w = Mathf.Max(Screen.width,Screen.height);
				float h = Mathf.Min(Screen.width, Screen.height);
				
				
			    // (w/h)/(h/w) equals (w/h) squared. On a 1136x640 screen this is 1.775 squared,
			    // about 3.15, which gives a field of view of about 94.5 degrees at the line that
			    // multiplies by 30.
			    cameraScale = (w/h) / (h/w);

                Debug.Log("********g_NativeOrientation == ScreenOrientation.Landscape  cameraScale : " + cameraScale);

			}
			else
			{
				// 이것을 고려해야 합니다. Landscape 전용의 경우, 이렇게 호출하지 않습니다.
				// 즉, Landscape 전용 게임의 경우, AutoRotate할때, 이 로직은 호출되지 않습니다.
				// 그렇기에. 궁극적으로 호출이 되는 상황은 화면의 회전 상태를 iOS의 출력상태에서 Unity상태로 변경할 경우이며,
				// 이 로직을 통해 Unity의 카메라 설정으로 최적화를 해줍니다.

				float w = Mathf.Min(Screen.width, Screen.height);
				float h = Mathf.Max(Screen.width,Screen.height);
				
				// Portrait swaps the sides, so the factor is below 1. On 1136x640 it is (640/1136)
				// squared, about 0.317, which gives a field of view of about 9.5 degrees.
				cameraScale = (w/h) / (h/w);
				
				EZCamera.StaticBaseSize = new Vector2(640, 960);
			}
			
			// Field of view is 30 degrees scaled by the aspect factor computed above; the whole
			// block is skipped when there is no main camera.
			Camera.main.fieldOfView = 30f*cameraScale;
			Camera.main.transform.localEulerAngles = angles;
			EZCamera.currentDeviceOrientation = orientaion;
		}
		
		PB_Display2D.Init();
	}

    /// <summary>
    /// Synchronous variant with no GUI reload. It applies the saved display when it differs from
    /// g_NativeOrientation: it records the new value, tells the native helper, sets up the camera
    /// and resets the projection matrix so that Unity recomputes it from the new field of view.
    /// </summary>
    public void UpdateCameraOrientation()
    {
        // 만약 변경된 화면방향이 현재 화면방향과 동일하다면, 바꾸지 않습니다.
        if (CurrentDisplay == g_NativeOrientation)
            return;


        g_NativeOrientation = CurrentDisplay;

        Debug.Log("********void UpdateCameraOrientation***");

        PBN_System_Helper.Instance.SetOrientation(g_NativeOrientation);
        UpdateOrientation(g_NativeOrientation);
        Camera.main.ResetProjectionMatrix();
        return;
    }
	
	/// <summary>
	/// Coroutine started by UpdateCameraOrientation(bool). When initOrientation is true it runs
	/// even if the saved and native orientations already match, for example to push the saved
	/// orientation to the native side at startup.
	/// </summary>
	public IEnumerator UpdateOrientation(bool initOrientation)
	{	
		if ((CurrentDisplay == g_NativeOrientation) && (initOrientation == false))
		{
			Debug.Log("********** CurrentDisplay : " + CurrentDisplay + " g_NativeOrientation : " + g_NativeOrientation);
			yield break;
		}
		
		// Polls the native helper once per frame until it accepts the orientation, so the steps
		// below only run after the device has actually switched.
		while (PBN_System_Helper.Instance.SetOrientation(CurrentDisplay) == false)
		{
			yield return 0;
		}
		
		// On a real change, every GUI object below the root is deactivated, the background is
		// refreshed and shown, and the GUI scene is loaded again so that it is rebuilt for the new
		// orientation.
		if (g_NativeOrientation != CurrentDisplay)
		{
			Transform[] objs = GUI_Main.Instance.gameObject.GetComponentsInChildren<Transform>();
		
			foreach (Transform obj in objs)
			{
				// GetComponentsInChildren also returns the root's own Transform, so it is skipped
				// here to keep GUI_Main itself active.
				if (obj != GUI_Main.Instance.transform)
				{
					obj.gameObject.SetActiveRecursively(false);
				}
			}
			
			GUI_Main.Instance.m_BackgroundScript.UpdateState();
			GUI_Main.Instance.m_BackgroundScript.SetBackgroundActive(true);
			_O2JamU_Application.Instance.LoadScene(GlobalEnum.LoadScene.GUI);
		}
		
		// Recorded last, after the reload has been requested, so a later call sees the orientation
		// that was actually applied.
		g_NativeOrientation = CurrentDisplay;
		yield return 1;
	}
	
	public void UpdateCameraOrientation(bool initOrientation)
	{
		_O2JamU_Application.Instance.StartCoroutine(UpdateOrientation(initOrientation));
	}
	
	/// <summary>
	/// Read from the saved data rather than from Screen, so it reflects the last value
	/// DisplayChange accepted, including one restored from the save file.
	/// </summary>
	public ScreenOrientation CurrentDisplay {
		get{
			return mSavedData.mSystemData.CurrentDisplay;
		}
	}
	
	public float GetOrientationAngle()
	{
		return GetOrientationAngle(CurrentDisplay);
	}
	
	/// <summary>
	/// Portrait gives 0 degrees; every other orientation, including values DisplayChange would have
	/// normalized, gives 90 degrees.
	/// </summary>
	public float GetOrientationAngle(ScreenOrientation orientation)
	{
		if (orientation == ScreenOrientation.Portrait)
		{
			return 0f;
		}
		else
		{
			return 90f;
		}
	}

	/// <summary>
	/// Like the properties that follow it, this reads from and writes to mSavedData, and each
	/// assignment immediately re-serializes and encrypts the whole save file through SaveData.
	/// </summary>
	public bool WasChangeUserName 
	{
		get { return mSavedData.mLoginData.WasChangeUserName; }
		set { mSavedData.mLoginData.WasChangeUserName = value; SaveData(); }
	}

	public bool Guest 
	{
		get { return mSavedData.mLoginData.Guest; }
		set { mSavedData.mLoginData.Guest = value; SaveData(); }
	}
	
	
	public string UserName 
	{
		get { return mSavedData.mLoginData.UserName; }
		set { mSavedData.mLoginData.UserName = value; SaveData(); }
	}
	
	public string Password 
	{
		get { return mSavedData.mLoginData.Password; }
		set { mSavedData.mLoginData.Password = value; SaveData(); }
	}
	
	public string Email 
	{
		get { return mSavedData.mLoginData.Email; }
		set { mSavedData.mLoginData.Email = value; SaveData(); }
	}
	
	public bool TryFormal 
	{
		get { return mSavedData.mLoginData.TryFormal; }
		set { mSavedData.mLoginData.TryFormal = value; SaveData(); }
	}
	
	public GlobalEnum.LoginType CurrentLoginType 
	{
		get { return mSavedData.mLoginData.CurrentLoginType; }
		set { mSavedData.mLoginData.CurrentLoginType = value; SaveData(); }
	}
	
	public bool ChangeDisplay 
	{
		get { return mSavedData.mSystemData.ChangeDisplay; }
		set { mSavedData.mSystemData.ChangeDisplay = value; SaveData(); }
	}
	
	public bool ShowNotice 
	{
		get { return mSavedData.mSystemData.ShowNotice; }
		set { mSavedData.mSystemData.ShowNotice = value; SaveData(); }
	}

	public bool ShowTutorial
	{
		get { return mSavedData.mSystemData.ShowTutorial; }
		set { mSavedData.mSystemData.ShowTutorial = value; SaveData(); }
	}

	public bool ShowChipTutorial
	{
		get { return mSavedData.mSystemData.ShowChipTutorial; }
		set { mSavedData.mSystemData.ShowChipTutorial = value; SaveData(); }
	}

	public bool WasLogin
    {
        get { return mSavedData.mSystemData.WasLogin; }
        set { mSavedData.mSystemData.WasLogin = value; SaveData(); }
    }

    /// <summary>
    /// Always reports false and discards assignments; nothing is read from or written to the saved
    /// data.
    /// </summary>
    public bool FirstExec
    {
        get {
            return false; 
        }
        set { }
    }

    public bool ShowInduceFormal
    {
        get { return mSavedData.mSystemData.ShowInduceFormal; }
        set { mSavedData.mSystemData.ShowInduceFormal = value; SaveData(); }
    }

	public GlobalEnum.KEYSELECT OptionKey 
	{
		get { return mSavedData.mOptionData.KeySelect; }
		set { mSavedData.mOptionData.KeySelect = value; SaveData(); }
	}

    public GlobalEnum.DIFFICULTY OptionDifficulty
	{
        get { return mSavedData.mOptionData.Difficulty; }
        set { mSavedData.mOptionData.Difficulty = value; SaveData(); }
	}

	public int OptionSpeed 
	{
		get { return mSavedData.mOptionData.Speed; }
		set { mSavedData.mOptionData.Speed = value; SaveData(); }
	}
	
	public bool ShowHomeNotice 
	{
		get { return mSavedData.mSystemData.ShowHomeNotice; }
		set { mSavedData.mSystemData.ShowHomeNotice = value; SaveData(); }
	}
	
	public int NoticeDate
	{
		get { return mSavedData.mSystemData.NoticeDate; }
		set { mSavedData.mSystemData.NoticeDate = value; SaveData(); }
	}
	
	public float ModifyJudgmentTime 
	{
		get { return mSavedData.mSystemData.ModifyJudgmentTime; }
		set { mSavedData.mSystemData.ModifyJudgmentTime = value; SaveData(); }
	}

    public GlobalEnum.G_SENSOR OptionGSensor
    {
		get { return mSavedData.mOptionData.G_Sensor; }
		set { mSavedData.mOptionData.G_Sensor = value; SaveData(); }
	}
	
	public bool OptionEffect 
	{
		get { return mSavedData.mOptionData.EffectOn; }
		set { mSavedData.mOptionData.EffectOn = value; SaveData(); }
	}
	
	public bool OptionImage 
	{
		get { return mSavedData.mOptionData.ImageOn; }
		set { mSavedData.mOptionData.ImageOn = value; SaveData(); }
	}
	
	public bool OptionVibration 
	{
		get { return mSavedData.mOptionData.VibrationOn; }
		set { mSavedData.mOptionData.VibrationOn = value; SaveData(); }
	}
	
	public bool OptionSFX 
	{
		get { return mSavedData.mOptionData.SFXOn; }
		set { mSavedData.mOptionData.SFXOn = value; SaveData(); }
	}
	
	public bool OptionAnimation 
	{
		get { return mSavedData.mOptionData.AnimationOn; }
		set { mSavedData.mOptionData.AnimationOn = value; SaveData(); }
	}
	
	public bool OptionMusicList 
	{
		get { return mSavedData.mOptionData.MusicListOn; }
		set { mSavedData.mOptionData.MusicListOn = value; SaveData(); }
	}

	public float OptionGSensorLow
    {
		get { return mSavedData.mOptionData.G_Sensor_Low; }
		set { mSavedData.mOptionData.G_Sensor_Low = value; SaveData(); }
	}
	
	public float OptionGSensorMid
    {
		get { return mSavedData.mOptionData.G_Sensor_Mid; }
		set { mSavedData.mOptionData.G_Sensor_Mid = value; SaveData(); }
	}
	
	public float OptionGSensorHigh
   {
		get { return mSavedData.mOptionData.G_Sensor_High; }
		set { mSavedData.mOptionData.G_Sensor_High = value; SaveData(); }
	}
	
	public bool ShowOptimizePreset
	{
		get { return mSavedData.mOptionData.ShowOptimizePreset; }
		set { mSavedData.mOptionData.ShowOptimizePreset = value; SaveData(); }
	}
	
	public bool ShowInmobiPreset
	{
		get { return mSavedData.mOptionData.ShowInmobiPreset; }
		set { mSavedData.mOptionData.ShowInmobiPreset = value; SaveData(); }
	}
	
	public DateTime InmobiShowTime
	{
		get { return mSavedData.mOptionData.InmobiShowTime; }
		set { mSavedData.mOptionData.InmobiShowTime = value; SaveData(); }
	}
	

    /// <summary>
    /// Choosing a preset overwrites the six individual flags with that preset's pattern before
    /// storing the preset. CUSTOM matches no case, so the flags are left exactly as they were.
    /// </summary>
    public GlobalEnum.OPTIMIZE OptionOptimize
    {
		get { return mSavedData.mOptionData.Optimize; }
		set 
		{
			switch (value)
			{
			case GlobalEnum.OPTIMIZE.HIGH_QUALITY:
			{
				mSavedData.mOptionData.EffectOn = true;
				mSavedData.mOptionData.ImageOn = true;
				mSavedData.mOptionData.VibrationOn = true;
				mSavedData.mOptionData.SFXOn = true;
				mSavedData.mOptionData.AnimationOn = true;
				mSavedData.mOptionData.MusicListOn = true;
			}
			break;
			
			case GlobalEnum.OPTIMIZE.BALANCE:
			{
				mSavedData.mOptionData.EffectOn = true;
				mSavedData.mOptionData.ImageOn = false;
				mSavedData.mOptionData.VibrationOn = false;
				mSavedData.mOptionData.SFXOn = true;
				mSavedData.mOptionData.AnimationOn = false;
				mSavedData.mOptionData.MusicListOn = false;
			}
			break;
			
			case GlobalEnum.OPTIMIZE.HIGH_PERFORMANCE:
			{
				mSavedData.mOptionData.EffectOn = false;
				mSavedData.mOptionData.ImageOn = false;
				mSavedData.mOptionData.VibrationOn = false;
				mSavedData.mOptionData.SFXOn = false;
				mSavedData.mOptionData.AnimationOn = false;
				mSavedData.mOptionData.MusicListOn = false;
			}
			break;
			}
			
			mSavedData.mOptionData.Optimize = value; 
			SaveData(); 
		}
	}
	
	/// <summary>
	/// True when the current flags no longer match the stored preset, or when the preset is CUSTOM.
	/// For example, BALANCE with ImageOn turned back on makes isIt false, so the property returns
	/// true. An Optimize value not listed here leaves isIt true, so the result is false.
	/// </summary>
	public bool IsOptionCustom
	{
		get
		{
			bool isIt = true;
			switch (mSavedData.mOptionData.Optimize)
			{
			case GlobalEnum.OPTIMIZE.HIGH_QUALITY:
			{
				isIt &= mSavedData.mOptionData.EffectOn;
				isIt &= mSavedData.mOptionData.ImageOn;
				isIt &= mSavedData.mOptionData.VibrationOn;
				isIt &= mSavedData.mOptionData.SFXOn;
				isIt &= mSavedData.mOptionData.AnimationOn;
				isIt &= mSavedData.mOptionData.MusicListOn;
			}
			break;
			
			case GlobalEnum.OPTIMIZE.BALANCE:
			{
				isIt &= mSavedData.mOptionData.EffectOn;
				isIt &= !mSavedData.mOptionData.ImageOn;
				isIt &= !mSavedData.mOptionData.VibrationOn;
				isIt &= mSavedData.mOptionData.SFXOn;
				isIt &= !mSavedData.mOptionData.AnimationOn;
				isIt &= !mSavedData.mOptionData.MusicListOn;
			}
			break;
			
			case GlobalEnum.OPTIMIZE.HIGH_PERFORMANCE:
			{
				isIt &= !mSavedData.mOptionData.EffectOn;
				isIt &= !mSavedData.mOptionData.ImageOn;
				isIt &= !mSavedData.mOptionData.VibrationOn;
				isIt &= !mSavedData.mOptionData.SFXOn;
				isIt &= !mSavedData.mOptionData.AnimationOn;
				isIt &= !mSavedData.mOptionData.MusicListOn;
			}
			break;
			
			case GlobalEnum.OPTIMIZE.CUSTOM:
			{
				isIt = false;
			}
			break;
			}
			
			return !isIt;
		}
	}
	
	/// <summary>
	/// Returns the stored sensitivity for the selected level. Any other level, such as the OFF
	/// value that LoadData sets for some iPads, falls through to the high value.
	/// </summary>
	public float OptionGSensorValue
	{
		get
		{
			if(mSavedData.mOptionData.G_Sensor == GlobalEnum.G_SENSOR.LOW)
			{
				return mSavedData.mOptionData.G_Sensor_Low;
			}
			else if(mSavedData.mOptionData.G_Sensor == GlobalEnum.G_SENSOR.MID)
			{
				return mSavedData.mOptionData.G_Sensor_Mid;
			}
			else if(mSavedData.mOptionData.G_Sensor == GlobalEnum.G_SENSOR.HIGH)
			{
				return mSavedData.mOptionData.G_Sensor_High;
			}

            return mSavedData.mOptionData.G_Sensor_High;
		}
	}
	
	/// <summary>
	/// A saved chip missing from m_dctChipInfo is reset to None in memory without saving. Before
	/// ChangeShopGameMoneyToChipInfo has run, the dictionary is empty, so every read returns None.
	/// </summary>
	public GlobalEnum.CHIP ChipActiveSelected
	{
		get 
		{
			if(!m_dctChipInfo.ContainsKey(mSavedData.mChipData.Active))
			{
                mSavedData.mChipData.Active = GlobalEnum.CHIP.None;
			}
			
			return mSavedData.mChipData.Active;
		}
		set { mSavedData.mChipData.Active = value; SaveData(); }
	}
	
	public GlobalEnum.CHIP ChipPassiveSelected
	{
		get 
		{
			if(!m_dctChipInfo.ContainsKey(mSavedData.mChipData.Passive))
			{
                mSavedData.mChipData.Passive = GlobalEnum.CHIP.None;
			}
			
			return mSavedData.mChipData.Passive;
		}
		set { mSavedData.mChipData.Passive = value; SaveData(); }
	}

    public GlobalEnum.CHIP ChipPatternSelected
    {
        get {
            if (!m_dctChipInfo.ContainsKey(mSavedData.mChipData.Pattern)) {
                mSavedData.mChipData.Pattern = GlobalEnum.CHIP.None;
            }

            return mSavedData.mChipData.Pattern;
        }
        set { mSavedData.mChipData.Pattern = value; SaveData(); }
    }

    /// <summary>
    /// Strips every "_X2" from the caller's string in place; for example, "ABC_X2" becomes "ABC".
    /// </summary>
    public void ChipSelectedForPacket( ref string _strSelected )
    {
        _strSelected = _strSelected.Replace("_X2", string.Empty );
    }

    public Dictionary<GlobalEnum.CHIP, ChipInfo> m_dctChipInfo = new Dictionary<GlobalEnum.CHIP, ChipInfo>();
	/// <summary>
	/// Rebuilds the chip table from the shop list. Each entry whose product_name parses as a CHIP
	/// name is registered with ChipInGameToransu and then stored; entries that don't parse are
	/// logged and skipped. Dictionary.Add is outside the try block, so two entries with the same
	/// name throw.
	/// </summary>
	public void ChangeShopGameMoneyToChipInfo(List<ShopGameMoney> _ShopGameMoney)
	{
		m_dctChipInfo.Clear();
        foreach(ShopGameMoney obj in _ShopGameMoney)
		{
			ChipInfo chipInfo = new ChipInfo();
			
            try {
                chipInfo.eID = (GlobalEnum.CHIP)Enum.Parse(typeof(GlobalEnum.CHIP), obj.product_name);
                           
            }
            catch (ArgumentException) {
				Debug.LogError("ServerChipInfo.product_name Error");
                continue;
            }
            
            chipInfo.nGem = obj.price;
			chipInfo.nProperty = obj.property;

			chipInfo.visiableLevel = obj.visiable_level;

            ChipInGameToransu.Instance.In(chipInfo.eID, chipInfo);
            m_dctChipInfo.Add(chipInfo.eID, chipInfo);
		}

		// None is always added last with price 0 and a null property. This gives GetChipInfo a
		// fallback and gives the chip getters a valid reset value; a shop entry named None would
		// make this Add throw.
		ChipInfo noneChip = new ChipInfo();
		noneChip.eID = GlobalEnum.CHIP.None;
		noneChip.nGem = 0;
		noneChip.nProperty = null;
		m_dctChipInfo.Add(noneChip.eID, noneChip);
	}
    
    /// <summary>
    /// Returns -1 for a chip that isn't in the table, which lets callers tell an unknown chip from
    /// the free None chip at price 0.
    /// </summary>
    public int GemPriceOfChip(GlobalEnum.CHIP _eChip)
	{
		if(m_dctChipInfo.ContainsKey(_eChip))
		{
			ChipInfo info = m_dctChipInfo[_eChip];
			
			return info.nGem;
		}

		return -1;
	}

    /// <summary>
    /// Unknown chips fall back to the None entry, and either result passes through
    /// ChipInGameToransu.Out before it is returned. If the table has never been built, the None
    /// lookup throws KeyNotFoundException.
    /// </summary>
    public ChipInfo GetChipInfo( GlobalEnum.CHIP _eChip )
    {
        if ( m_dctChipInfo.ContainsKey(_eChip) )
        {
            ChipInfo info =  m_dctChipInfo[_eChip];
            ChipInGameToransu.Instance.Out(_eChip, info);
            return info;
        }

        ChipInfo info2 = m_dctChipInfo[GlobalEnum.CHIP.None];
        ChipInGameToransu.Instance.Out(GlobalEnum.CHIP.None, info2);

        return info2;
    }
	
	/// <summary>
	/// Total gem cost of the three selected chips, with each -1 for an unknown chip counted as 0.
	/// For example, an active chip priced 30, an unknown passive chip and a None pattern chip give
	/// 30 + 0 + 0 = 30.
	/// </summary>
	public int GemCountOfChip
	{
		get
		{
			int activeChipGemPrice = GemPriceOfChip(ChipActiveSelected);
			int passiveChipGemPrice = GemPriceOfChip(ChipPassiveSelected);
            int patternChipGemPrice = GemPriceOfChip(ChipPatternSelected);
			
			activeChipGemPrice = (activeChipGemPrice == -1) ? 0 : activeChipGemPrice;
			passiveChipGemPrice = (passiveChipGemPrice == -1) ? 0 : passiveChipGemPrice;
            patternChipGemPrice = (patternChipGemPrice == -1) ? 0 : patternChipGemPrice;
			
			return activeChipGemPrice + passiveChipGemPrice + patternChipGemPrice;
		}
	}
	
	public long ReviewReward
	{
		get { return mSavedData.mSystemData.review_reward; }
		set { mSavedData.mSystemData.review_reward = value; SaveData(); }
	}
	
	public GlobalEnum.ReviewType ShowReview 
	{
		get { return mSavedData.mSystemData.ShowReview; }
		set { mSavedData.mSystemData.ShowReview = value; SaveData(); }
	}
	
	/// <summary>
	/// Reading this property has side effects: for any review state other than End or Later, each
	/// false result increments PlayCount, which is not saved. With Write, the first two reads
	/// return false and raise PlayCount to 2, and the third returns true. With Later, the result
	/// depends on TimeData comparing the server's alert cycle with PrevReviewTime.
	/// </summary>
	public bool IsShowReview
	{
		get 
		{
			Debug.Log("ReviewType - : " + mSavedData.mSystemData.ShowReview + " PlayCount - : " + PlayCount + " MaxPlayCount - : " + MaxPlayCount);
			//리뷰 할지. 아니면 계속뜨게 할지.
			if (mSavedData.mSystemData.ShowReview == GlobalEnum.ReviewType.Write && PlayCount >= MaxPlayCount)
				return true;
			
			if (mSavedData.mSystemData.ShowReview == GlobalEnum.ReviewType.Later)
			{
				Debug.Log("Review alert_cycle_time - : " + Singleton<NetworkData>.Instance.alert_cycle_time);
				if (TimeData.Instance.IsMarketRevieTime(Singleton<NetworkData>.Instance.alert_cycle_time, _instance.PrevReviewTime) )
					return true;
			}
			
			if (mSavedData.mSystemData.ShowReview != GlobalEnum.ReviewType.End && mSavedData.mSystemData.ShowReview != GlobalEnum.ReviewType.Later)
			{
				PlayCount++;
			}
			
			return false;
		}
	}


	public DateTime PrevReviewTime 
	{
		get { return mSavedData.mSystemData.PrevReviewTime; }
		set { mSavedData.mSystemData.PrevReviewTime = value; SaveData(); }
	}
	
	/// <summary>
	/// Counts a play toward the free chip only when no chip is selected. The offer is flagged once
	/// the count exceeds the last baseline by more than MAX_FREECHIP_PLAY_COUNT. For example, with
	/// a baseline of 0, the third chip-free play makes the count 3, which is greater than 2, so the
	/// flag is set and the baseline becomes 3.
	/// </summary>
	public void UpdatePlayCount()
	{
        if (mSavedData.mChipData.Active == GlobalEnum.CHIP.None && mSavedData.mChipData.Passive == GlobalEnum.CHIP.None && mSavedData.mChipData.Pattern == GlobalEnum.CHIP.None)
		{
            mSavedData.mSystemData.PlayCountForFreeChip++;
        }
		
		if (mSavedData.mSystemData.PlayCountForFreeChip > m_PrevPlayCountForFreeChip + MAX_FREECHIP_PLAY_COUNT)
		{
			m_bIsShowFreeChip = true;
			m_PrevPlayCountForFreeChip = mSavedData.mSystemData.PlayCountForFreeChip;
			
			// Once the count passes 100, for example at 101, both the count and the baseline drop
			// by 100 to 1, so the next offer still needs the same number of plays.
			if (mSavedData.mSystemData.PlayCountForFreeChip > MAX_ACCUMULATE_PLAY_COUNT)
			{
				mSavedData.mSystemData.PlayCountForFreeChip -= MAX_ACCUMULATE_PLAY_COUNT;
				m_PrevPlayCountForFreeChip -= MAX_ACCUMULATE_PLAY_COUNT;
			}
		}
		SaveData();
	}

	
	/// <summary>
	/// The flag only takes effect while all three chip slots are None; the setter stores the flag
	/// without that check.
	/// </summary>
	public bool IsShowFreeChip
	{
		get
		{
            if (mSavedData.mChipData.Active == GlobalEnum.CHIP.None && mSavedData.mChipData.Passive == GlobalEnum.CHIP.None && mSavedData.mChipData.Pattern == GlobalEnum.CHIP.None &&  m_bIsShowFreeChip == true)
			{
				return true;
			}
			
			return false;
		}
		set
		{
			m_bIsShowFreeChip = value;
		}
	}
	
	private bool m_bIsShowFreeChip = false;
	
	/// <summary>
	/// Seeded from the saved count in LoadData, so each launch starts a new counting window instead
	/// of carrying over the previous session's progress.
	/// </summary>
	private int m_PrevPlayCountForFreeChip;

	/// <summary>
	/// Runtime-only review counters used by IsShowReview; they restart from 0 and 2 on every
	/// launch.
	/// </summary>
	private int PlayCount = 0;
	private int MaxPlayCount = 2;
	private int MAX_FREECHIP_PLAY_COUNT = 2;
	
	private GlobalEnum.CHIP m_eFreeChip;
	public GlobalEnum.CHIP FreeChip
	{
		get	{ return m_eFreeChip; }
		set { m_eFreeChip = value; }
	}

	public L_Promotions m_promotionBanner;
	
	public GlobalEnum.HomeSub g_SelectedHome = GlobalEnum.HomeSub.Notice;
	public bool g_SelectedStoreAtMusicSelect = false;
	public GlobalEnum.ContentsSub g_ActiveContents = GlobalEnum.ContentsSub.None;
	public bool IsDemoPlay = true;
	public bool g_SortDesc_Artist = true;
	public bool g_SortDesc_Difficulty = true;
	public bool g_SortDesc_Inventory = true;
	public bool g_SortDesc_Title = true;
	public bool g_ForcePlayHomeMusic = true;
	public bool g_PrevMenuIsMyAlbum = false;
	
	public GlobalEnum.MainMenus MenuMainSelected = GlobalEnum.MainMenus.MUSICLIST_MusicList;
	public GlobalEnum.SubMenus MenuSubSelected = GlobalEnum.SubMenus.MUSICLIST_All;
	
	public GlobalEnum.REQUEST_MUSICLIST_TYPE g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC;
	public MUSIC_LIST_TYPE g_eRequestMusiclistBasicType = MUSIC_LIST_TYPE.NEW;
	public MUSIC_LIST_FILTER_TYPE g_eRequestMusiclistFilterType = MUSIC_LIST_FILTER_TYPE.ORIGINAL;
	
	public static float defaultSync = 0.19f;
	
	public readonly int LADDER_LEVEL = 20;

	/// <summary>
	/// Localized NEW text followed by a digit; if the string is missing, GetString returns an empty
	/// string and the name is just the digit.
	/// </summary>
	public string DEFAULT_ALBUM_NAME1 {get{return (GetString(StringDataEnum.UITEXT.NEW) + "1");}}
	public string DEFAULT_ALBUM_NAME2 {get{return (GetString(StringDataEnum.UITEXT.NEW) + "2");}}
	public string DEFAULT_ALBUM_NAME3 {get{return (GetString(StringDataEnum.UITEXT.NEW) + "3");}}
	public string DEFAULT_ALBUM_NAME4 {get{return (GetString(StringDataEnum.UITEXT.NEW) + "4");}}
	
	public GlobalEnum.MusicResult g_NowPlayResult
	{
		get { return g_NowPlayData.m_MusicResult; }
	}
	
	private readonly string SAVE_FILE = "o2jamu.dat";
	private readonly string SECRET_KEY = "CHANGEME";
	private SavedXMLData mSavedData;
	/// <summary>
	/// Provides the key and IV for both reading and writing the save file, so the same instance has
	/// to serve LoadData and SaveData.
	/// </summary>
	private DESCryptoServiceProvider mCryptoProvider;
	
	public static bool IsForcedHalfTexture;
	public bool InGameDisconnect;
	
	/// <summary>
	/// Builds the DES provider first because LoadData needs it. DES requires an 8-byte key and IV,
	/// so SECRET_KEY must encode to exactly 8 ASCII bytes or these assignments throw. Changing the
	/// key also stops existing save files from decrypting.
	/// </summary>
	private GlobalData()
	{
		mCryptoProvider = new DESCryptoServiceProvider();
		mCryptoProvider.Key = Encoding.ASCII.GetBytes(SECRET_KEY);
		mCryptoProvider.IV = Encoding.ASCII.GetBytes(SECRET_KEY);
		
		
        PBN_System.OnDidDeviceOrientationChanged +=new PBN_System.DidDeviceOrientationChanged(OnDidDeviceOrientationChanged);
		
		LoadData();
	}
    
    public void LoadData()
    {
        // When the file can't be read or decrypted and the deserializer yields null, the branch
        // below starts from default data instead.
        mSavedData = DRATERIA_XML.DeserializeObjectFromEncryptFile(DRATERIA_Text.GetDocumentsFilePath(SAVE_FILE), typeof(SavedXMLData), mCryptoProvider) as SavedXMLData;
        
        if (mSavedData == null)
        {
            Debug.LogWarning(DRATERIA_XML.GetDeserializedErrorString());
            
            mSavedData = new SavedXMLData();
            
            // Defaults for a new save: on iPad 2 and iPad 3 generation devices the G-sensor option
            // starts off. The defaults are written to disk immediately.
            switch (Application.platform) {
                case RuntimePlatform.IPhonePlayer:
                    switch (iPhoneSettings.generation) {
                        case iPhoneGeneration.iPad2Gen:
                        case iPhoneGeneration.iPad3Gen:
                            mSavedData.mOptionData.G_Sensor = GlobalEnum.G_SENSOR.OFF;
                            break;
                    }
                    break;
            }
            
            SaveData();
        } 
        else 
        {
            // Existing saves that hold the Key_1 layout are moved to Key_2 on load; the setter can
            // still choose Key_1 later.
            if (mSavedData.mOptionData.KeySelect == GlobalEnum.KEYSELECT.Key_1)
            {
                mSavedData.mOptionData.KeySelect = GlobalEnum.KEYSELECT.Key_2;
                SaveData();
            }
        }
        
        // Passes the saved display to the ad helper, reduced to either Portrait or LandscapeLeft.
        if (CurrentDisplay == ScreenOrientation.Portrait)
        {
            PBN_AD_Helper.Instance.SetOrientation(ScreenOrientation.Portrait);
        }
        else
        {
            PBN_AD_Helper.Instance.SetOrientation(ScreenOrientation.LandscapeLeft);
        }
        
        
        
        m_PrevPlayCountForFreeChip = mSavedData.mSystemData.PlayCountForFreeChip;
    }
    
    /// <summary>
    /// Does nothing until mSavedData exists. The display is also mirrored to PlayerPrefs as an int,
    /// so it can be read without decrypting the file, and then the whole object is re-encrypted to
    /// the documents folder.
    /// </summary>
    public void SaveData()
    {
        if (mSavedData == null) return;
        
        PlayerPrefs.SetInt("CurrentDisplay", (int)mSavedData.mSystemData.CurrentDisplay);
        DRATERIA_XML.SerializeEncryptObject(DRATERIA_Text.GetDocumentsFilePath(SAVE_FILE), mSavedData, typeof(SavedXMLData), mCryptoProvider);
    }
    
    /// <summary>
    /// Returns an empty string instead of throwing when the key is missing from ClientStringData.
    /// </summary>
    public static string GetString(object obj)
    {
        if (Singleton<ClientStringData>.Instance.Contains(obj))
        {
            return Singleton<ClientStringData>.Instance.GetString(obj);
        }

        return string.Empty;
    }
	
	public static string GetAlbumReleaseDate(DateTime dt)
	{
		// Formats year/month/day without zero padding, followed by the localized release label.
		return string.Format("{0:yyyy/M/d} {1}",dt , GetString(StringDataEnum.UITEXT.ALBUM_RELEASE));	
	}

	/// <summary>
	/// Maps the key layout and difficulty to a single level code: Key_2 gives 1 to 3, Key_4 gives 4
	/// to 6, Key_5 gives 7 to 9 and Key_1 gives 10 to 12, in Easy, Normal, Hard order. Any other
	/// combination gives 0.
	/// </summary>
	public byte GetKeyLevelType()
	{
		switch (OptionKey) 
		{
		case GlobalEnum.KEYSELECT.Key_1:
		{
			switch (OptionDifficulty)
			{
			case GlobalEnum.DIFFICULTY.Easy:
				return 10;
			case GlobalEnum.DIFFICULTY.Normal:
				return 11;
			case GlobalEnum.DIFFICULTY.Hard:
				return 12;
				
				default:
					break;
			}
		}
			break;
		case GlobalEnum.KEYSELECT.Key_2:
		{
			switch (OptionDifficulty)
			{
			case GlobalEnum.DIFFICULTY.Easy:
				return 1;
			case GlobalEnum.DIFFICULTY.Normal:
				return 2;
			case GlobalEnum.DIFFICULTY.Hard:
				return 3;
				
				default:
					break;
			}
		}
			break;
		case GlobalEnum.KEYSELECT.Key_4:
		{
			switch (OptionDifficulty)
			{
			case GlobalEnum.DIFFICULTY.Easy:
				return 4;
			case GlobalEnum.DIFFICULTY.Normal:
				return 5;
			case GlobalEnum.DIFFICULTY.Hard:
				return 6;
				
				default:
					break;
			}
		}
			break;
		case GlobalEnum.KEYSELECT.Key_5:
		{
			switch (OptionDifficulty)
			{
			case GlobalEnum.DIFFICULTY.Easy:
				return 7;
			case GlobalEnum.DIFFICULTY.Normal:
				return 8;
			case GlobalEnum.DIFFICULTY.Hard:
				return 9;
				
				default:
					break;
			}
		}
			break;
		default:
			break;
		}
		
		return 0;		
	}
	
	/// <summary>
	/// Halves the grade with integer division and looks up the rank table. For example, 90 becomes
	/// 45 and maps to index 5, "B"; 101 becomes 50 and maps to "S"; 79 becomes 39 and falls below
	/// the table, giving "E"; anything above 101 gives "S".
	/// </summary>
	public string GetRankTabel(byte grade)
	{
		grade /= 2;
		
		if (grade >= 40 && grade <= 50)
		{
			return mRankTable[50-grade];
		}
		else if(grade > 50)
		{
			return "S";
		}
		else
		{
			return "E";
		}
	}
	
	/// <summary>
	/// After this reset, Filter0 reports NEW, Filter1 reports ORIGINAL and Filter2 reports FREE.
	/// </summary>
	public void RefreshFilter()
	{
        g_eRequestMusiclistType = GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC;
		g_eRequestMusiclistBasicType = MUSIC_LIST_TYPE.ALL;
		g_eRequestMusiclistFilterType = MUSIC_LIST_FILTER_TYPE.NONE;
	}

	/// <summary>
	/// Reports the basic list type only for a BASIC request whose type is neither FREE nor ALL;
	/// every other case reports NEW.
	/// </summary>
	public string Filter0
	{
		get
		{
			return (g_eRequestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.BASIC && 
				(g_eRequestMusiclistBasicType != MUSIC_LIST_TYPE.FREE) && g_eRequestMusiclistBasicType != MUSIC_LIST_TYPE.ALL) ? 
				(g_eRequestMusiclistBasicType.ToString()) : 
				(MUSIC_LIST_TYPE.NEW.ToString());
		}
	}
	
	public string Filter1
	{
		get
		{
			return (g_eRequestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.FILTER) ? 
				(g_eRequestMusiclistFilterType.ToString()) : 
				(MUSIC_LIST_FILTER_TYPE.ORIGINAL.ToString());
		}
	}
	
	public string Filter2
	{
		get
		{
			// FREE is reported both when the basic type is FREE and as the final fallback, so this
			// differs from FREE only for BOUGHT or HIDDEN requests whose basic type is not FREE.
			return (g_eRequestMusiclistBasicType == MUSIC_LIST_TYPE.FREE)?(g_eRequestMusiclistBasicType.ToString()):((g_eRequestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.BOUGHT || g_eRequestMusiclistType == GlobalEnum.REQUEST_MUSICLIST_TYPE.HIDDEN) ? (g_eRequestMusiclistType.ToString()) : MUSIC_LIST_TYPE.FREE.ToString() );
		}
	}
	
	/// <summary>
	/// At or below LADDER_LEVEL, a selected LifeRecovery active chip or LiteShield passive chip is
	/// cleared to None. Each clear goes through the setter, so each one saves the file.
	/// </summary>
	public void CheckedChipAsFromLadderLevel()
	{
		int level = Singleton<NetworkData>.Instance.UserLevel;
		
		if (level > LADDER_LEVEL)
			return;

		switch(ChipActiveSelected)
		{
			case GlobalEnum.CHIP.LifeRecovery:
			{
                ChipActiveSelected = GlobalEnum.CHIP.None;
				Debug.Log("can`t use LifeRecovery");
				break;
			}
		}

		switch(ChipPassiveSelected)
		{
			case GlobalEnum.CHIP.LiteShield:
			{
                ChipPassiveSelected = GlobalEnum.CHIP.None;
				Debug.Log("can`t use LiteShield");
				break;
			}
		}
	}
	
	
}

/*
 * Persistent application object. It resolves the app identifier, pumps the network each run step,
 * loads scenes through an empty scene, and shows black margin blocks around the design area.
 * DoAwake claims the singleton and, on Android, replaces the identifier with the value parsed from
 * the native helper, quitting when it is not a defined enum value. DoStart hooks
 * RunningApplication into PB_Application.OnRun and instantiates four inactive margin sprites.
 * UpdateScreenMarginBlock needs those sprites, so it may only run after DoStart. RegistInvoke
 * schedules OnInvoke through Unity's string-based Invoke.
 */
using System.Collections;
using UnityEngine;

//! \brief _O2JamU_Application
public class _O2JamU_Application : UnityBehaviour {
    public delegate void InvokeDelegate();
    /// <summary>
    /// Called by Invoked when the timer set in RegistInvoke fires; it is not cleared afterwards.
    /// </summary>
    public InvokeDelegate OnInvoke;

    private static _O2JamU_Application _instance;

    //! \brief Singleton 인스턴스를 구한다.
    public static _O2JamU_Application Instance {
        get {
            // Falls back to a scene search when DoAwake has not run yet, and returns null after
            // logging when no object exists.
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(_O2JamU_Application)) as _O2JamU_Application;

                if (_instance == null) {
                    Debug.LogError("Could not locate a _O2JamU_Application object. need play on StartScene!");
                }
            }

            return _instance;
        }
    }

    #region apps
    // 사용자 로그인/인증용 서버 사용
    public bool m_useClientLoginSystem = true;
    // 버젼체크 로직 플래그
    public bool m_updateIssueEnable = true;

    public bool m_useSNSFacebook = true;
    public bool m_useSNSTwitter = true;
    public bool m_useCustomCenter = false;
    public bool m_useSNSWeibo = false;

    public string m_JOIN_URL = string.Empty;
    public bool UseNetworkPlay = true;

    public ApplicationIdentifier identifier = ApplicationIdentifier.ChinaMobileWithMRoad;

    public bool m_TestBed = false;

    //! \brief 어플리케이션 식별자를 가져온다.
    public ApplicationIdentifier GetAppIdentifier() {
        return identifier;
    }

    #endregion

    #region private members
    /// <summary>
    /// Margin blocks are drawn at this queue plus one, 3901, so they render after anything placed
    /// at this queue.
    /// </summary>
    private readonly int LAST_RENDER_QUEUE = 3900;
    #endregion

    #region public member functions
    protected override void DoAwake() {
        // Only the first instance to awaken claims the singleton.
        if (_instance == null) {
            _instance = this;
        }

        if (Application.platform == RuntimePlatform.Android) {
            // The native helper's string must name an ApplicationIdentifier member for the parse
            // to yield a value.
            ApplicationIdentifier a = (ApplicationIdentifier)System.Enum.Parse(typeof(ApplicationIdentifier), PBN_System_Helper.Instance.GetApplicationIdentifier());
            if (System.Enum.IsDefined(typeof(ApplicationIdentifier), a))
                identifier = a;
            else {
                Debug.LogError("[O2JamU_Application] Check in current Android Activity Identifier!!!! ->> current : " + identifier.ToString());
                Application.Quit();
            }
        }

        // With the client login system off, the prompt controlled by ShowInduceFormal is turned
        // off as well.
        if (!m_useClientLoginSystem) GlobalData.Instance.ShowInduceFormal = false;

        Debug.Log("[O2JamU_Application] Application Identifier : " + identifier.ToString());
    }

    protected override void DoStart() {
        DontDestroyOnLoad(this);

        // NetworkData.UseNetwork takes the inspector's UseNetworkPlay value once, at start.
        BRIVONOR.Singleton<NetworkData>.Instance.UseNetwork = UseNetworkPlay;
        // Replaces any earlier OnRun callback, so that each run step calls UpdateNetwork.
        PB_Application.OnRun = new PB_Application._CoRoutineCallbackFunc(RunningApplication);

        Debug.Log("***********************_O2JamU_Application Camera.main.fieldOfView : " + Camera.main.fieldOfView);

        GameObject origin = LocalizeManager.PrefabLoad("_Prefabs/" + m_ScreenMarginPrefabName);

        // Creates exactly four blocks: in portrait, indices 0 and 1 are left and right and 2 and 3
        // are top and bottom. All start inactive until UpdateScreenMarginBlock sizes them.
        for (int n = 0; n < mScreenMarginBlocks.Length; n++) {
            GameObject obj = Instantiate(origin) as GameObject;
            obj.name = "ScreenMarginObj-" + (n + 1).ToString();
            obj.transform.parent = this.transform;
            obj.transform.localPosition = Vector3.zero;
            mScreenMarginBlocks[n] = obj.GetComponent<SimpleSprite>();
            obj.active = false;
        }
    }

    protected override void DoOnDestroy() {
        Debug.Log("---- O2JamU Destroy!");
        // The string must match the Invoked method's name; renaming that method silently breaks
        // this line and RegistInvoke.
        this.CancelInvoke("Invoked");
        ImageCache.Instance.ClearBytesCache();
    }

    private void RunningApplication() {
        BRIVONOR.Singleton<Network>.Instance.UpdateNetwork();
    }
    #endregion

    #region scene loading
    public SceneInfo[] m_SceneInfos = new SceneInfo[0];

    public string GetSceneName(GlobalEnum.LoadScene scene) {
        // Returns the first SceneInfo whose type matches, or an empty string when none does.
        foreach (SceneInfo info in m_SceneInfos) {
            if (info.SceneType == scene)
                return info.SceneName;
        }

        return string.Empty;
    }

    public void LoadScene(GlobalEnum.LoadScene scene) {
        string sceneName = GetSceneName(scene);
        if (string.IsNullOrEmpty(sceneName)) {
            Debug.Log("Invalid Scene : " + scene);
            return;
        }

        StartCoroutine(LoadLevelAsync(sceneName));
    }

    IEnumerator LoadLevelAsync(string loadScene) {

        // Empty Level 으로 로드
        string emptyScene = GetSceneName(GlobalEnum.LoadScene.Empty);
        // The empty scene is loaded first and waited for by name, so the previous scene is gone
        // and its assets are unreferenced before unloading runs.
        Application.LoadLevel(emptyScene);
        while (!Application.loadedLevelName.Equals(emptyScene))
            yield return null;

        Debug.Log(string.Format("**** LoadScene:{0} GC : {1}", loadScene, System.GC.GetTotalMemory(true)));
        // Unused assets are freed and the garbage collector runs before the target scene loads, so
        // the two scenes' assets are not held in memory together.
        AsyncOperation unloadAsync = Resources.UnloadUnusedAssets();
        yield return unloadAsync;

        System.GC.Collect();

        Debug.Log(string.Format("**** LoadScene GC Finish : {0}", System.GC.GetTotalMemory(true)));

        AsyncOperation loadAsync = Application.LoadLevelAsync(loadScene);
        yield return loadAsync;
    }
    #endregion

    #region Margin Control

    [SerializeField]
    public string m_ScreenMarginPrefabName = string.Empty;
    private SimpleSprite[] mScreenMarginBlocks = new SimpleSprite[4];

    public void UpdateScreenMarginBlock(float zPosition) {

        if (!EZCamera.IsInitialize) {
            Debug.Log("UpdateScreenMarginBlock called when EZCamera not initialize!");
            return;
        }

        // Both the screen and the camera's base size are turned into native-orientation width and
        // height, so the comparisons below work in one frame.
        bool isPortrait = (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.Portrait);
        float screenWidth = isPortrait ? Mathf.Min(Screen.width, Screen.height) : Mathf.Max(Screen.width, Screen.height);
        float screenHeight = isPortrait ? Mathf.Max(Screen.width, Screen.height) : Mathf.Min(Screen.width, Screen.height);

        // The design area is the camera base size times CameraScale; a margin appears only where
        // the physical screen exceeds it.
        float width = (isPortrait ? Mathf.Min(EZCamera.StaticBaseSize.x, EZCamera.StaticBaseSize.y) : Mathf.Max(EZCamera.StaticBaseSize.x, EZCamera.StaticBaseSize.y)) * EZCamera.CameraScale;
        float height = (isPortrait ? Mathf.Max(EZCamera.StaticBaseSize.x, EZCamera.StaticBaseSize.y) : Mathf.Min(EZCamera.StaticBaseSize.x, EZCamera.StaticBaseSize.y)) * EZCamera.CameraScale;

        Debug.Log("*****UpdateScreenMarginBlock**** GlobalData.Instance.g_NativeOrientation : " + GlobalData.Instance.g_NativeOrientation
            + " Screen.orientation : " + Screen.orientation + " iPhoneSettings.screenOrientation" + iPhoneSettings.screenOrientation);
        Debug.Log("*****Screen.width : " + Screen.width + " Screen.height : " + Screen.height);

        bool isUpdate = false;

        float pScale = EZCamera.GetPerspectiveScale(zPosition);
        Debug.Log("**** screenWidth : " + screenWidth + " width : " + width + " pScale : " + pScale);

        if (isPortrait) {
            if (screenWidth > width) {
                // Each side gets half the excess. For example, with screenWidth 720 and width 640,
                // sToP is 40, block 0 sits at (-360 + 20) * pScale and block 1 at (360 - 20) *
                // pScale.
                float sToP = (screenWidth - width) * 0.5f;
                float sHToP = screenHeight * pScale;
                for (int n = 0; n < 2; n++) {
                    // Sizes are multiplied by pScale so the blocks cover the same screen pixels at
                    // depth zPosition.
                    mScreenMarginBlocks[n].Setup(sToP * pScale, sHToP, Vector2.zero, Vector2.zero);
                    Vector3 vPos = mScreenMarginBlocks[n].transform.localPosition;
                    vPos.x = ((n == 0 ? screenWidth * -0.5f + sToP * 0.5f : screenWidth * 0.5f - sToP * 0.5f)) * pScale;
                    vPos.y = 0;
                    vPos.z = zPosition;
                    mScreenMarginBlocks[n].transform.localPosition = vPos;
                    mScreenMarginBlocks[n].renderer.material.renderQueue = LAST_RENDER_QUEUE + 1;
                    mScreenMarginBlocks[n].gameObject.active = true;
                }
                isUpdate = true;
            } else {
                mScreenMarginBlocks[0].active = false;
                mScreenMarginBlocks[1].active = false;
            }

            Debug.Log("**** screenHeight : " + screenHeight + " height : " + height + " pScale : " + pScale);
            if (screenHeight > height) {
                float sToP = screenWidth * pScale;
                float sVToP = (screenHeight - height) * 0.5f;
                for (int n = 2; n < 4; n++) {
                    mScreenMarginBlocks[n].Setup(sToP, sVToP * pScale, Vector2.zero, Vector2.zero);
                    Vector3 vPos = mScreenMarginBlocks[n].transform.localPosition;
                    vPos.x = 0;
                    vPos.y = ((n == 2 ? screenHeight * 0.5f - sVToP * 0.5f : screenHeight * -0.5f + sVToP * 0.5f)) * pScale;
                    vPos.z = zPosition;
                    mScreenMarginBlocks[n].transform.localPosition = vPos;
                    mScreenMarginBlocks[n].renderer.material.renderQueue = LAST_RENDER_QUEUE + 1;
                    mScreenMarginBlocks[n].gameObject.active = true;
                }
                isUpdate = true;
            } else {
                mScreenMarginBlocks[2].active = false;
                mScreenMarginBlocks[3].active = false;
            }
        } else {
            // In landscape, the same margins are laid out with width and height swapped and placed
            // on the other axis, matching the native-orientation frame.
            if (screenWidth > width) {
                float sToP = (screenWidth - width) * 0.5f;
                float sHToP = screenHeight * pScale;
                for (int n = 0; n < 2; n++) {
                    mScreenMarginBlocks[n].Setup(sHToP, sToP * pScale, Vector2.zero, Vector2.zero);
                    Vector3 vPos = mScreenMarginBlocks[n].transform.localPosition;
                    vPos.x = 0;
                    vPos.y = ((n == 0 ? screenWidth * 0.5f - sToP * 0.5f : screenWidth * -0.5f + sToP * 0.5f)) * pScale;
                    vPos.z = zPosition;
                    mScreenMarginBlocks[n].transform.localPosition = vPos;
                    mScreenMarginBlocks[n].renderer.material.renderQueue = LAST_RENDER_QUEUE + 1;
                    mScreenMarginBlocks[n].gameObject.active = true;
                }
                isUpdate = true;
            } else {
                mScreenMarginBlocks[0].active = false;
                mScreenMarginBlocks[1].active = false;
            }

            Debug.Log("**** screenHeight : " + screenHeight + " height : " + height + " pScale : " + pScale);
            if (screenHeight > height) {
                float sToP = screenWidth * pScale;
                float sVToP = (screenHeight - height) * 0.5f;
                for (int n = 2; n < 4; n++) {
                    mScreenMarginBlocks[n].Setup(sVToP * pScale, sToP, Vector2.zero, Vector2.zero);
                    Vector3 vPos = mScreenMarginBlocks[n].transform.localPosition;
                    vPos.x = ((n == 2 ? screenHeight * -0.5f + sVToP * 0.5f : screenHeight * 0.5f - sVToP * 0.5f)) * pScale;
                    vPos.y = 0;
                    vPos.z = zPosition;
                    mScreenMarginBlocks[n].transform.localPosition = vPos;
                    mScreenMarginBlocks[n].renderer.material.renderQueue = LAST_RENDER_QUEUE + 1;
                    mScreenMarginBlocks[n].gameObject.active = true;
                }
                isUpdate = true;
            } else {
                mScreenMarginBlocks[2].active = false;
                mScreenMarginBlocks[3].active = false;
            }
        }

        // The camera is re-sorted only when at least one block was shown.
        if (isUpdate) {
            EZCamera.Sort();
        }
    }

    public float getMarginBlockWidth() {
        // Returns 0 in portrait. In landscape, block 0 was set up with its margin thickness as
        // height, so that height is the width of the side margin.
        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
            return 0;

        return mScreenMarginBlocks[0] != null ? mScreenMarginBlocks[0].height : 0;
    }

    #endregion

    public void RegistInvoke(float afterSeconds) {
        // Cancelling first keeps at most one pending call, and each new call restarts the delay.
        CancelInvoke("Invoked");
        Invoke("Invoked", afterSeconds);
    }

    private void Invoked() {
        if (OnInvoke != null) {
            OnInvoke();
        }
    }

}

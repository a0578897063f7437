/*
 * Hosts one popup at a time on one of five background panels chosen by PopupControl.Kind, and
 * routes the popup's button clicks and its closing to delegates supplied by the caller. A caller
 * uses MakeContents, which picks the panel and fetches that panel's orientation-specific title and
 * close button from its PopupBackgroundBase. It then instantiates the content prefab under the
 * panel and shows everything through _showInternal. The content's PopupBase reports clicks back to
 * OnContentsButtonClicked, which notifies the caller's delegates and may call Close, while the
 * close button calls OnClose instead. Close destroys this whole object, so the instance is gone
 * once its popup closes.
 */
using UnityEngine;

public class PopupBackground : UnityBehaviour {
    private enum eTYPE : int
    {
        POPUPBACKGROUND = 0,
        POPUPBACKGROUND_SMALL = 1,
        POPUPBACKGROUND_CHIP = 2,
    }
    /// <summary>
    /// Sound names passed to PB_Audio when a popup is shown and when it closes, either from a
    /// content button or from OnClose.
    /// </summary>
    public string m_openSoundName;
    public string m_closeSoundName;
	
	/// <summary>
	/// Input-blocking layer shown with the popup; _showInternal sets its local y from this object's
	/// position, and Close deactivates it separately from this object.
	/// </summary>
	public GameObject m_PopupBlock;		// 팝업 블럭
	
	/// <summary>
	/// Only one of the five background panels stays active after _showInternal. MakeContents,
	/// _showInternal and EnableBackgroundTranslate need each panel to carry a PopupBackgroundBase,
	/// an EZAnimate and a SimpleSprite.
	/// </summary>
	public GameObject	m_Popup;			// 공용 팝업 배경
    public GameObject	m_Popup_small;		// 스피드 팝업
    public GameObject	m_Popup_chip;		// 칩 팝업

    public GameObject m_Popup_purchase_music;	// 뮤직 구매
    public GameObject m_Popup_purchase_alert;
	
	/// <summary>
	/// State that MakeContents captures for the current popup: the chosen panel, and the title
	/// image, title bar and close button taken from that panel for the current orientation.
	/// </summary>
	private GameObject      m_PopupParent;      // 팝업 부모
    private PackedSprite    m_TitleImg;
    private GameObject      m_TitleBar;
    private UIButton		m_CloseBtn;		    // 팝업 배경 닫기 버튼
    private PopupBackgroundBase m_PopupBackgroundBase;  // 팝업 베이스
    /// <summary>
    /// Content created through DoContent; the Alert path in MakeContents does not set this field,
    /// so UpdateParam never reaches an alert.
    /// </summary>
    private PopupBase		m_CurrentPopup;

    /// <summary>
    /// Delegates supplied by the caller; each one is cleared right after it is invoked.
    /// </summary>
    private PopupControl.delegatePopupClose             OnCloseHandler = null;
    private PopupControl.delegatePopupNotify            mPopupNotifyHandler = null;
    private PopupControl.delegatePopupNotifyWithData    mPopupNotifyWithDataHandler = null;

    private PopupControl.Kind m_PopupKind;
    /// <summary>
    /// Copied from the content's CloseWhenButtonClicked; a content click closes the popup only when
    /// this flag and the content's isCloseWhenClicked are both true.
    /// </summary>
    private bool	m_CloseWhenClicked = true;

    protected override void	DoAwake(){
	}
	
    /// <summary>
    /// Shows the alert through the single-argument _showInternal, which reads the panel and title
    /// bar from fields that MakeContents has already set.
    /// </summary>
    bool _resizeAlert(PopupAlert alert, float height)
    {
        return _showInternal(alert);
    }

    /// <summary>
    /// Deactivates every background panel except the one for _Kind, and PurchaseMusic and
    /// PurchaseRecipe share the purchase-music panel. Any other kind, such as Alert, turns off the
    /// four special panels and leaves m_Popup untouched, relying on _showInternal having activated
    /// it just before.
    /// </summary>
    void	DoVisible(PopupControl.Kind _Kind){
        switch (_Kind)
        {
            case PopupControl.Kind.SpeedSetting:
                m_Popup.SetActiveRecursively(false);
                m_Popup_chip.SetActiveRecursively(false);
                m_Popup_purchase_music.SetActiveRecursively(false);
                m_Popup_purchase_alert.SetActiveRecursively(false);
                m_Popup_small.SetActiveRecursively(true);
                break;
            case PopupControl.Kind.Chip:
                m_Popup_chip.SetActiveRecursively(true);
                m_Popup.SetActiveRecursively(false);
                m_Popup_small.SetActiveRecursively(false);
                m_Popup_purchase_music.SetActiveRecursively(false);
                m_Popup_purchase_alert.SetActiveRecursively(false);
                break;
            case PopupControl.Kind.PurchaseMusic:
            case PopupControl.Kind.PurchaseRecipe:
                m_Popup_chip.SetActiveRecursively(false);
                m_Popup.SetActiveRecursively(false);
                m_Popup_small.SetActiveRecursively(false);
                m_Popup_purchase_music.SetActiveRecursively(true);
                m_Popup_purchase_alert.SetActiveRecursively(false);
                break;
            case PopupControl.Kind.PurchaseAlert:
                m_Popup_chip.SetActiveRecursively(false);
                m_Popup.SetActiveRecursively(false);
                m_Popup_small.SetActiveRecursively(false);
                m_Popup_purchase_music.SetActiveRecursively(false);
                m_Popup_purchase_alert.SetActiveRecursively(true);
                break;
            default:
                m_Popup_chip.SetActiveRecursively(false);
                m_Popup_small.SetActiveRecursively(false);
                m_Popup_purchase_music.SetActiveRecursively(false);
                m_Popup_purchase_alert.SetActiveRecursively(false);
                break;
            
        }
    }
	
	/// <summary>
	/// 처리한다.
    /// 프리팹을 받아 팝업내에 세팅한다.
	/// 프리팹에 시트를 상속받은 클래스를 통해 각 시트의 기능들을 세팅
	/// </summary>
	/// <returns>
	/// The content.
	/// </returns>
	/// <param name='_PopupParent'>
	/// Popup parent.
	/// </param>
	/// <param name='_ContentPrefab'>
	/// Content prefab.
	/// </param>
    PopupBase	DoContent(GameObject _PopupParent, GameObject _ContentPrefab, object[] _Param){
        // Instantiates the prefab under the panel and returns null if that fails, which
        // MakeContents turns into a false result.
        GameObject	content = GUI_Base.InstantiateScale(_PopupParent, _ContentPrefab);

        if (content == null)
            return null;

        PopupBase	popup = content.GetComponent<PopupBase>();

        // Gives the content this host object and the caller's parameter array, which may be null,
        // before it is shown.
        popup.Parent = this.gameObject;
        popup.SetParam(_Param);

        // Turns the panel around z to the angle GlobalData gives for the current orientation,
        // keeping its x and y rotation; the Alert path in MakeContents repeats this step.
        Vector3     deg = _PopupParent.transform.localEulerAngles;
        deg.z = GlobalData.Instance.GetOrientationAngle();
        _PopupParent.transform.localEulerAngles = deg;

		return popup;
	}
	
	/// <summary>
	/// 새로운 팝업을 만들기위해 필요한 기본적인 중요한 것들
	/// 팝업의 종류
	/// ,나타날 내용
	/// ,닫기 이벤트
    /// ,하나의 인자만 받는 팝업이벤트 처리기 
	/// </summary>
	/// <returns>
	/// The contents.
	/// </returns>
    public bool MakeContents(PopupControl.Kind _Kind, GameObject _ContentsPrefab,
        PopupControl.delegatePopupClose _CloseHandler, 
        PopupControl.delegatePopupNotifyWithData _NotifyHandler,
        bool useCloseButton){

            // Stored before delegating because the other overload never assigns this field; this
            // overload passes no plain notify handler, alert data or parameters.
            mPopupNotifyWithDataHandler = _NotifyHandler; 

            return MakeContents(_Kind, _ContentsPrefab, _CloseHandler, null, null, null, useCloseButton);
        }

    public bool MakeContents(PopupControl.Kind _Kind, GameObject _ContentsPrefab, 
        PopupControl.delegatePopupClose _CloseHandler, 
        PopupControl.delegatePopupNotify _NotifyHandler,
        AlertData _AlertData, object[] _Param,
        bool useCloseButton){
			
		// The close handler and plain notify handler are replaced rather than added to, so calling
		// MakeContents again on the same instance drops the earlier ones.
		m_PopupKind = _Kind;
        OnCloseHandler	= _CloseHandler;
        mPopupNotifyHandler = _NotifyHandler;

        // Chooses the panel for the kind; for example, Kind.Chip uses m_Popup_chip, while Alert
        // and any other unlisted kind fall through to the common m_Popup.
        switch (m_PopupKind)
        {
            case PopupControl.Kind.SpeedSetting:
                m_PopupParent = m_Popup_small;
                m_PopupBackgroundBase = m_Popup_small.GetComponent<PopupBackgroundBase>();
                break;
            case PopupControl.Kind.Chip:
                m_PopupParent = m_Popup_chip;
                m_PopupBackgroundBase = m_Popup_chip.GetComponent<PopupBackgroundBase>();
                break;
            //------------------------------------------------------------------------------ secret koma 해금 구매팝업
            case PopupControl.Kind.PurchaseMusic:
            case PopupControl.Kind.PurchaseRecipe:
                m_PopupParent = m_Popup_purchase_music;
                m_PopupBackgroundBase = m_Popup_purchase_music.GetComponent<PopupBackgroundBase>();
                break;
            case PopupControl.Kind.PurchaseAlert:
                m_PopupParent = m_Popup_purchase_alert;
                m_PopupBackgroundBase = m_Popup_purchase_alert.GetComponent<PopupBackgroundBase>();
                break;
            //------------------------------------------------------------------------------ secret koma 해금 구매팝업
            default:
                m_PopupParent = m_Popup;
                m_PopupBackgroundBase = m_Popup.GetComponent<PopupBackgroundBase>();
                break;
        }

        // All three depend on GlobalData's orientation at this moment, so the landscape or
        // portrait title and close button are chosen once per popup.
        m_TitleImg = m_PopupBackgroundBase.GetTitleImage();
        m_TitleBar = m_PopupBackgroundBase.GetTitleBar();
        m_CloseBtn = m_PopupBackgroundBase.GetCloseButton();

        if (useCloseButton)
        {
            // The button invokes OnClose by name through scriptWithMethodToInvoke, so renaming
            // OnClose would break the close button.
            m_CloseBtn.scriptWithMethodToInvoke = this;
            m_CloseBtn.methodToInvoke = "OnClose";
            m_CloseBtn.gameObject.active = true;
        }
        else
        {
            // Hidden and deactivated, so closing then depends on a content button or a direct
            // Close call.
            m_CloseBtn.Hide(true);
            m_CloseBtn.gameObject.active = false;
        }

        // Alert content is built here rather than in DoContent. It gets its text from SetAlert
        // instead of a parameter array, and neither Parent nor m_CurrentPopup is set for it.
        if (m_PopupKind == PopupControl.Kind.Alert && _AlertData != null)
        {
            GameObject _alert = GUI_Base.InstantiateScale(m_PopupParent, _ContentsPrefab);
            PopupAlert alert = _alert.GetComponent<PopupAlert>();

            Vector3 deg = m_PopupParent.transform.localEulerAngles;
            deg.z = GlobalData.Instance.GetOrientationAngle();
            m_PopupParent.transform.localEulerAngles = deg;

            float height = alert.SetAlert(_AlertData);
            return _resizeAlert(alert, height);
        }

        // The non-alert path, also taken by an Alert when no AlertData is given.
        m_CurrentPopup = DoContent(m_PopupParent, _ContentsPrefab, _Param);

        if (m_CurrentPopup == null)
            return false;

        bool ret = _showInternal(m_CurrentPopup, m_TitleImg, m_PopupParent, m_TitleBar);

        return ret;
	}
	
	/// <summary>
	/// 실제적으로 팝업이 보이게 나타내어 준다.
	/// </summary>
	/// <returns>
	/// The internal.
	/// </returns>
	/// <param name='_Popup'>
	/// If set to <c>true</c> _ popup.
	/// </param>
    bool		_showInternal(PopupBase _Popup){
        // Used by the alert path. It matches the four-argument overload except that the panel and
        // title bar come from m_PopupParent and m_TitleBar.
        m_CloseWhenClicked = _Popup.CloseWhenButtonClicked;
        // Activating the whole hierarchy turns on every background panel; DoVisible further down
        // switches off all but the current one, so it must run after this line.
        this.gameObject.SetActiveRecursively(true);
		
		m_PopupBlock.active = true;

        // From here on, the content's button clicks arrive at OnContentsButtonClicked.
        _Popup.Init(OnContentsButtonClicked);

        Vector3 temp = m_PopupBlock.transform.localPosition;
        // Sets the block's local y to the negative of this object's local y; for example, this
        // object at y 120 puts the block at -120.
        temp.y = -transform.localPosition.y;
        m_PopupBlock.transform.localPosition = temp;

        if (!_Popup.IsShowTitle())
        {
            m_TitleBar.SetActiveRecursively(false);
        }
        else
        {
            // The title animation is looked up by the kind's enum name, so Kind.Chip plays "Chip",
            // and each kind shown with a title needs an animation of that name.
            m_TitleImg.PlayAnim(m_PopupKind.ToString());
            m_TitleBar.SetActiveRecursively(true);
        }
        //---------------------------------------------------------------------------

        //------------------------------ 팝업 연출
        EZAnimate eza = m_PopupParent.GetComponent<EZAnimate>();
        // Restarts the panel's first EZAnimate animation as the opening effect.
        eza.ForceStart();
        eza.PlayAnim(0);
        //------------------------------ 팝업 연출
		
		PB_Audio.PlaySound(m_openSoundName);
		
		// 각각의 팝업넷중 자신의 팝업만 보여준다.
        DoVisible(m_PopupKind);

        //------------------------------ 팝업 닫기/사전 구매버튼 위치
        m_PopupBackgroundBase.CheckCurrentDisplay();
        //------------------------------ 팝업 닫기/사전 구매버튼 위치

        //------------------------------ 팝업 사전 이벤트
        _Popup.DoVisible();
        //------------------------------ 팝업 사전 이벤트

        return true;
	}

    /// <summary>
    /// Used by MakeContents for non-alert content; _PopupParent and _Titlebar hold the values that
    /// MakeContents stored in m_PopupParent and m_TitleBar.
    /// </summary>
    bool _showInternal(PopupBase _Popup, PackedSprite _Titleimg, GameObject _PopupParent, GameObject _Titlebar)
    {
        m_CloseWhenClicked = _Popup.CloseWhenButtonClicked;
        this.gameObject.SetActiveRecursively(true);

        m_PopupBlock.active = true;

        _Popup.Init(OnContentsButtonClicked);

        Vector3 temp = m_PopupBlock.transform.localPosition;
        temp.y = -transform.localPosition.y;
        m_PopupBlock.transform.localPosition = temp;

        if (!_Popup.IsShowTitle())
        {
            _Titlebar.SetActiveRecursively(false);
        }
        else
        {
            // The title image is still read from the field rather than from _Titleimg; both were
            // set by MakeContents.
            m_TitleImg.PlayAnim(m_PopupKind.ToString());
            _Titlebar.SetActiveRecursively(true);
        }
        //---------------------------------------------------------------------------

        //------------------------------ 팝업 연출
        EZAnimate eza = _PopupParent.GetComponent<EZAnimate>();
        eza.ForceStart();
        eza.PlayAnim(0);
        //------------------------------ 팝업 연출

        PB_Audio.PlaySound(m_openSoundName);

        // 각각의 팝업넷중 자신의 팝업만 보여준다.
        DoVisible(m_PopupKind);

        //------------------------------ 팝업 닫기/사전 구매버튼 위치
        m_PopupBackgroundBase.CheckCurrentDisplay();
        //------------------------------ 팝업 닫기/사전 구매버튼 위치

        //------------------------------ 팝업 사전 이벤트
        _Popup.DoVisible();
        //------------------------------ 팝업 사전 이벤트

        return true;
    }

	
	/// <summary>
	/// ANY 팝업 내부에서 버튼이벤트를 발생하여 제어하는 이벤트 
	/// </summary>
	/// <param name='_Index'>
	/// _ index.
	/// </param>
	void		OnContentsButtonClicked(int _Index){
		// Looks up the content under this object instead of using m_CurrentPopup, which also
		// covers alerts created without that field.
		PopupBase _Popup = this.gameObject.GetComponentInChildren(typeof(PopupBase)) as PopupBase;
		
		// Returns without notifying anyone when no content is found.
		if(_Popup == null)
			return;
		
        // When closing, the close handler runs before the notify handlers, which is the reverse of
        // the order in OnClose.
        if (m_CloseWhenClicked && _Popup.isCloseWhenClicked(_Index))
        {
            if (OnCloseHandler != null)
                OnCloseHandler(this.gameObject);

            OnCloseHandler = null;
        }

        if (mPopupNotifyHandler != null)
            mPopupNotifyHandler(_Index, m_PopupKind);

        // Both notify handlers are cleared after the first content click whether or not the popup
        // closes, so later clicks on a popup that stays open reach only the content's own
        // handling.
        mPopupNotifyHandler = null;

        if (mPopupNotifyWithDataHandler != null)
        {
            Debug.Log("popup.getParams()");
            // Passes the content's getParams result; the base PopupBase returns null unless a
            // subclass overrides it.
            mPopupNotifyWithDataHandler(_Index, m_PopupKind, _Popup.getParams());
        }

        mPopupNotifyWithDataHandler = null;

        // The same condition is tested again so that the close sound and Close come after every
        // delegate has run.
        if (m_CloseWhenClicked && _Popup.isCloseWhenClicked(_Index))
        {
            PB_Audio.PlaySound(m_closeSoundName);
            Close();
        }
	}
	
	/// <summary>
	/// X버튼처럼 팝업닫기 이벤트
	/// </summary>
	public void		OnClose(){
        // Reports index -1 to both notify handlers, so callers can tell the close button apart
        // from content buttons, which are indexed from 0.
        PB_Audio.PlaySound(m_closeSoundName);

        if (mPopupNotifyHandler != null)
            mPopupNotifyHandler(-1, m_PopupKind);

        mPopupNotifyHandler = null;

        if (mPopupNotifyWithDataHandler != null)
            mPopupNotifyWithDataHandler(-1, m_PopupKind, null);

        mPopupNotifyWithDataHandler = null;

		if(OnCloseHandler != null)
			OnCloseHandler(this.gameObject);
		
		OnCloseHandler = null;
		
		Close();
	}
	
	/// <summary>
	/// 닫기
	/// </summary>
	public void	Close(){
		// Destroy takes effect later in the frame, so the object is deactivated first to hide it
		// at once; the block is switched off separately.
		m_PopupBlock.active = false;
		this.gameObject.SetActiveRecursively(false);
        Destroy(this.gameObject);
	}

    public void UpdateParam(params object[] _Param)
    {
        // Does nothing when no content was created through DoContent, for example for alerts.
        if (m_CurrentPopup != null)
            m_CurrentPopup.UpdateParam(_Param);
    }

    // 팝업 방해금지(라이브씬 에서 캐릭터 노티스 배경 가리기 위해 m_Popup = m_PopupBg 임)
    public void EnableBackgroundTranslate(bool _isTranslate = true)
    {
        // Passing true hides the SimpleSprite of all five panels and false shows them; the content
        // and the block are not touched.
        m_Popup.GetComponent<SimpleSprite>().Hide(_isTranslate);
        m_Popup_small.GetComponent<SimpleSprite>().Hide(_isTranslate);
        m_Popup_chip.GetComponent<SimpleSprite>().Hide(_isTranslate);
        m_Popup_purchase_music.GetComponent<SimpleSprite>().Hide(_isTranslate);
        m_Popup_purchase_alert.GetComponent<SimpleSprite>().Hide(_isTranslate);
    }
}

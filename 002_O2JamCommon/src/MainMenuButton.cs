using System;
using UnityEngine;


/// <summary> ButtonControl클래스를 상속한 MainMenuButton 버튼객체입니다.</summary>
/// <remarks>MainMenuButton 버튼객체 입니다.
/// 버튼객체에 활성화 애니메이션을 입힐수있으며 선택 여부에 따라 버튼의 이미지와 텍스트가 바뀝니다.
/// 탭 메뉴에 많이 쓰이는 버튼객체 입니다.
/// </remarks>
[RequireComponent(typeof(UIStateToggleBtn))]
public class MainMenuButton : ButtonControl
{
	/// <summary> 버튼 활성화 애니메이션 씬을 호출시킬 핸들러 </summary>
	///
	///<param name = "selectedMenu"> 선택된 메뉴 </param>
	///<param name = "selected"> 선택된 메뉴의 결과 </param>
	public delegate void delegateOnSelect(GlobalEnum.MainMenus selectedMenu, Boolean selected);

	/// <summary> 버튼 활성화 애니메이션 종료시 호출할 핸들러</summary>
	///
	///<param name = "bActive"> 활성화되는지 비활성화 되는지 true => 활성화, false => 비활성화 </param>
	///<param name = "button"> 현재 MainMenuButton </param>
	public delegate void delegateActiveAnimEnd(Boolean bActive, MainMenuButton button);

	/// <summary>
	/// Set in Init and reset to None by Clear; it picks the sprite names and is passed to the
	/// selection handler.
	/// </summary>
	[HideInInspector]
	public GlobalEnum.MainMenus		m_Menu = GlobalEnum.MainMenus.None;

	/// <summary> 버튼 이미지 견본 </summary>
	public PackedSprite					m_Image;
	public	PackedSprite				m_TextSprite;
	public string 						m_clickSoundName;

	// 버튼 Sprite Setting name Define
	/// <summary> 버튼 활성화 시 스프라이트 이름 설정 </summary>
	readonly private string SPRITE_ACTIVE_NAME = "_Active";

	/// <summary> 현재 버튼 활성화 애니메이션시 캡쳐할 이름 설정 </summary>
	readonly private string ACTIVE_ANIM_NAME = "_mainmenu_active";

	/// <summary> 현재 버튼 비활성화 애니메이션시 캡쳐할 이름 설정 </summary>
	readonly private string DEACTIVE_ANIM_NAME = "_mainmenu_deactive";

	/// <summary> 현재 버튼 즉시 활성화 하고 애니메이션은 Skip합니다.</summary>
	readonly private string IMMEDIATE_ACTIVE_ANIM_NAME = "_mainmenu_immediate_active";

	/// <summary> 현재 버튼 즉시 비활성화 하고 애니메이션은 Skip합니다.</summary>
	readonly private string IMMEDIATE_DEACTIVE_ANIM_NAME = "_mainmenu_immediate_deactive";

	/// <summary> 현재 버튼을 활성화 하고 입력을 막습니다.</summary>
	readonly private string ACTIVE_BLOCK_ANIM_NAME = "_mainmenu_active_block";

	/// <summary> 현재 버튼을 비활성화 하고 입력을 막습니다.</summary>
	readonly private string DEACTIVE_BLOCK_ANIM_NAME = "_mainmenu_deactive_block";


	//== 내부 처리 전용 변수 ===========================================
	/// <summary> 버튼 활성화 애니메이션 종료시 호출할 핸들러 </summary>
	private delegateActiveAnimEnd		mActiveAnimEndHandler = null;

	/// <summary> 버튼 활성화 애니메이션 씬을 호출시킬 핸들러 </summary>
	private delegateOnSelect			mSelectedHandler = null;

	// Region에 따른 리소스 설정
	private string 						m_RegionCode = string.Empty;
	/// <summary>
	/// True only for the Korean language on the three OPTION menus; other menus use the shared text
	/// sprite.
	/// </summary>
	private bool						bUseKorean = false;
	//////////////////////////////////////////////////////////////////////////

	private string GetSpriteName (Boolean bActive, bool bKorean = false)
	{
		if(bKorean)
			m_RegionCode = "_KR";
		else
			m_RegionCode = string.Empty;

		// Example: menu OPTION_Setup, active and Korean gives "OPTION_Setup_Active_KR". The suffix
		// order matches the sprite animation names.
		return string.Format("{0}{1}" + m_RegionCode, m_Menu.ToString(), (bActive) ? SPRITE_ACTIVE_NAME : string.Empty );
	}

	/// <summary> 현재 버튼 객체의 리소스를 가지고 MainMenuButton을 초기화 시킵니다. </summary>
	/// <param name="mainMenu"> MainMenu enum 이넘 엘리먼트 </param>
	public void Init(GlobalEnum.MainMenus mainMenu)
	{
		m_Menu = mainMenu;
		// Both sprites are reactivated because a pooled button may arrive inactive after
		// OnDeactiveAnimEnd.
		m_TextSprite.gameObject.active = true;
		m_Image.gameObject.active = true;
		
		bUseKorean = (FT_Manager.Language == BRIVONOR.LocalizeType.Korean) == true;
		if(bUseKorean)
		{
			switch(m_Menu)
			{
				case GlobalEnum.MainMenus.OPTION_Setup:
				case GlobalEnum.MainMenus.OPTION_Optimize:
				case GlobalEnum.MainMenus.OPTION_About:
					break;
				default:
					bUseKorean = false;
					break;
			}
		}
		
		m_TextSprite.StopAnim();
		// Only the text sprite can take the region suffix; the image always uses the plain name.
		m_TextSprite.PlayAnim(GetSpriteName(false, bUseKorean));
		m_Image.StopAnim();
		m_Image.PlayAnim(GetSpriteName(false));

		// Runs last so the sprites are set before the transitions and click delegate are attached.
		Initialize();
	}
	/// <summary> 
	/// PoolingSystem에 의해 Waiting 상태가 지정되기 직전에 호출되는 함수입니다.
	/// 각 Leaf별 필요한 객체의 초기화를 진행합니다.
	/// 이 함수가 호출되는 객체는 Global Object가 아닙니다.
	/// </summary>
	public override void Clear()
	{
		// Clearing the menu to None lets a pooled button report nothing until Init sets it again.
		base.Clear();

		m_Menu = GlobalEnum.MainMenus.None;

		base.gameObject.name = "MainMenuButton(Clone)";
	}

	/// <summary> 버튼 클래스 초기화 하는 메소드입니다. </summary>
	protected override void Initialize()
	{
		// Transitions are built only once; adding them again would duplicate them in EZAnimate.
		if (mStart)
			return;

		//////////////////////////////////////////
		// 1.활성화 애니메이션 추가

		EZAnimate anim = gameObject.GetComponent<EZAnimate>();

		// Keyframes must exist before AddTransition, or the new transitions have no start state.
		anim.ForceStart(); // make sure it has initialized its keyframes

		///////////////////////////////
		// Alpha 증가

		// 애니메이션 트랜지션 설정 => "_mainmenu_active"
		EZTransition trans = new EZTransition(ACTIVE_ANIM_NAME);
		AnimParams p = trans.AddElement(EZAnimation.ANIM_TYPE.Alpha);
		p.duration = 0.2f;				
		p.easing = EZAnimation.EASING_TYPE.Linear;
		// From mode with floatVal 0 and floatVal2 1 fades in from transparent to opaque over 0.2
		// seconds.
		p.mode = EZAnimation.ANIM_MODE.From;
		p.floatVal = 0f;
		p.floatVal2 = 1.0f;
		trans.AddTransitionEndDelegate(OnActiveAnimEnd);
		anim.AddTransition(trans);

		///////////////////////////////
		// Alpha 감소

		trans = new EZTransition(DEACTIVE_ANIM_NAME);
		p = trans.AddElement(EZAnimation.ANIM_TYPE.Alpha);
		p.duration = 0.2f;				
		p.easing = EZAnimation.EASING_TYPE.Linear;
		p.mode = EZAnimation.ANIM_MODE.From;
		p.floatVal = 1.0f;
		p.floatVal2 = 0f;
		trans.AddTransitionEndDelegate(OnDeactiveAnimEnd);
		anim.AddTransition(trans);

		///////////////////////////////
		// 애니메이션을 skip하고 Alpha 증가 - 설정값에 따라 애니메이션 변동

		trans = new EZTransition(IMMEDIATE_ACTIVE_ANIM_NAME);
		p = trans.AddElement(EZAnimation.ANIM_TYPE.Alpha);
		// With a duration of zero the end callback fires at once, giving the same end state as the
		// animated version.
		p.duration = 0f;				
		p.easing = EZAnimation.EASING_TYPE.Linear_NoSpeedXml;
		p.mode = EZAnimation.ANIM_MODE.From;
		p.floatVal = 0f;
		p.floatVal2 = 1.0f;
		trans.AddTransitionEndDelegate(OnActiveAnimEnd);
		anim.AddTransition(trans);
	
		///////////////////////////////
		// 애니메이션을 skip하고 Alpha 감소 - 설정값에 따라 애니메이션 변동

		trans = new EZTransition(IMMEDIATE_DEACTIVE_ANIM_NAME);
		p = trans.AddElement(EZAnimation.ANIM_TYPE.Alpha);
		p.duration = 0f;				
		p.easing = EZAnimation.EASING_TYPE.Linear_NoSpeedXml;
		p.mode = EZAnimation.ANIM_MODE.From;
		p.floatVal = 1.0f;
		p.floatVal2 = 0f;
		trans.AddTransitionEndDelegate(OnDeactiveAnimEnd);
		anim.AddTransition(trans);

		///////////////////////////////
		// Alpha 반투명 증가

		trans = new EZTransition(ACTIVE_BLOCK_ANIM_NAME);
		p = trans.AddElement(EZAnimation.ANIM_TYPE.Alpha);
		p.duration = 0.2f;				
		p.easing = EZAnimation.EASING_TYPE.Linear;
		p.mode = EZAnimation.ANIM_MODE.From;
		p.floatVal = 0f;
		// The block variants stop at half alpha, so a disabled button appears faded and the same
		// end handlers still apply.
		p.floatVal2 = 0.5f;
		trans.AddTransitionEndDelegate(OnActiveAnimEnd);
		anim.AddTransition(trans);

		///////////////////////////////
		// Alpha 반투명 감소

		trans = new EZTransition(DEACTIVE_BLOCK_ANIM_NAME);
		p = trans.AddElement(EZAnimation.ANIM_TYPE.Alpha);
		p.duration = 0.2f;				
		p.easing = EZAnimation.EASING_TYPE.Linear;
		p.mode = EZAnimation.ANIM_MODE.From;
		p.floatVal = 0.5f;
		p.floatVal2 = 0f;
		trans.AddTransitionEndDelegate(OnDeactiveAnimEnd);
		anim.AddTransition(trans);

		UIStateToggleBtn button = gameObject.GetComponent<UIStateToggleBtn>();
		mUIObject = button;

		// Disabled buttons get no click delegate; they only animate.
		if (!ButtonDisabled)		// Button is used as a control, not disabled
			button.SetValueChangedDelegate(OnClicked);

		base.Initialize();
	}
	/// <summary> 사용자의 클릭 이벤트 발생시 처리하는 부분입니다. </summary>
	/// <param name="obj"> IUIObject 클래스 객체 </param>
	private void OnClicked(IUIObject obj)
	{
		if (mEnable == true)
		{
			UIStateToggleBtn btn = (UIStateToggleBtn)obj;

			// The toggle state was already changed when this runs, so ACTIVE means the button has
			// just been pressed.
			if (btn.StateName == BTN_STATE_ACTIVE)		// Toggle 버튼이 눌림
			{
				PB_Audio.PlaySound(m_clickSoundName);
				Select();
			}
			// Popup메뉴와 Tab 메뉴의 사용 방식이 다를 수 있기 때문에 - 명시적으로 호출해야함
			else if (btn.StateName == BTN_STATE_NORMAL)	// Toggle 버튼이 놓여짐		
			{
				Unselect();
			}
		}
	}

	/// <summary> 버튼 입력를 활성화 시킵니다. </summary>
	/// <param name="enable"> (true) 입력을 받습니다. (false) 입력을 받지 않습니다.  </param>
	///
	public override void EnableInput (Boolean enable)
	{
		UIStateToggleBtn button = gameObject.GetComponent<UIStateToggleBtn>();
		if (button != null)
			button.EnableInput = enable;
	}	

	/// <summary> 버튼 객체의 활성화 애니메이션 함수입니다. </summary>
	/// <param name="selectedHandler"> 버튼 활성화 애니메이션 씬을 호출시킬 핸들러 </param>
	/// <param name="activeAnimEndHandler"> 버튼 활성화 애니메이션 종료시 호출할 핸들러 </param>
	public void PlayActiveAnim (delegateOnSelect selectedHandler, delegateActiveAnimEnd activeAnimEndHandler)
	{
		Debug.Log("public void PlayActiveAnim(delegateOnSelect selectedHandler, delegateActiveAnimEnd activeAnimEndHandler)");
		
		// Input is turned off until OnActiveAnimEnd turns it back on, so a click cannot interrupt
		// the fade in.
		BlockButton (false, true);
		EnableInput (false);
		SetEnable (true);

		// The select handler stays set after the animation ends; OnPostSelected uses it for every
		// later selection.
		mSelectedHandler = selectedHandler;

		// The object must be active before PlayAnim, or the transition will not run.
		gameObject.SetActiveRecursively (true);

		mActiveAnimEndHandler = activeAnimEndHandler;
		
		EZAnimate animate = gameObject.GetComponent<EZAnimate>();
		// Stopping first keeps the end handler of an interrupted fade from firing with the new
		// handler.
		animate.StopAnim();

		if (ButtonDisabled) 
		{
			animate.PlayAnim(ACTIVE_BLOCK_ANIM_NAME);	// 비활성화된 버튼(Popup 메뉴에서 주로 활용)
		}
		else
		{
			// When the animation option is off the zero-length transition is used, so the end
			// handlers still run.
			if (GlobalData.Instance.OptionAnimation)
			{
				animate.PlayAnim(ACTIVE_ANIM_NAME);	// 활성화된 버튼
			}
			else
			{
				animate.PlayAnim(IMMEDIATE_ACTIVE_ANIM_NAME);	// 버튼의 활성화 애니메이션을 바로 skip
			}
		}
	}

	/// <summary> 버튼 객체의 비활성화 애니메이션 함수입니다. </summary>
	/// <param name="handler"> 버튼 활성화 애니메이션 종료시 호출할 핸들러 </param>
	public void PlayDeactiveAnim (delegateActiveAnimEnd handler)
	{
		Debug.Log("public void PlayDeactiveAnim(delegateActiveAnimEnd handler)");
		
		// The deactivate path leaves the select handler in place, only replacing the end handler.
		EnableInput (false);            
		
		mActiveAnimEndHandler = handler;

		EZAnimate animate = gameObject.GetComponent<EZAnimate>();
		animate.StopAnim();

		if (ButtonDisabled) 
		{
			animate.PlayAnim(DEACTIVE_BLOCK_ANIM_NAME);	// 비활성화된 버튼(Popup 메뉴에서 주로 활용)
		}
		else
		{
			if (GlobalData.Instance.OptionAnimation)
			{
				animate.PlayAnim(DEACTIVE_ANIM_NAME);	// 활성화된 버튼
			}
			else
			{
				animate.PlayAnim(IMMEDIATE_DEACTIVE_ANIM_NAME);		// 버튼의 활성화 애니메이션을 바로 skip
			}
		}
	}

	/// <summary> 버튼 활성화 애니메이션 종료시 자동 호출되는 함수입니다. </summary>
	///
	/// <param name="trans"> EZTransition 이펙트 효과에 필요한 Params </param>
	private void OnActiveAnimEnd (EZTransition trans)
	{
		EnableInput (true);
		
		// The handler is cleared after the call so each animation fires its end handler at most
		// once.
		if (mActiveAnimEndHandler != null)
			mActiveAnimEndHandler (true, this);
		mActiveAnimEndHandler = null;
	}

	/// <summary> 버튼 비활성화 애니메이션 종료시 자동 호출되는 함수입니다. </summary>
	/// <param name="trans"> EZTransition 이펙트 효과에 필요한 Params </param>
	private void OnDeactiveAnimEnd (EZTransition trans)
	{
		// Input is turned back on before the object is deactivated, so the button accepts input
		// when it is shown next.
		EnableInput (true);

		SetEnable (false);

		// Deactivated before the handler runs, so the handler sees the button already hidden.
		gameObject.SetActiveRecursively (false);

		if (mActiveAnimEndHandler != null)
			mActiveAnimEndHandler (false, this);
		mActiveAnimEndHandler = null;
	}

	/// <summary> 버튼 선택시 이미지 상태를 변경시키는 메소드입니다. </summary>
	///
	///<param name = "bSelect">  현재 버튼 선택 여부 </param>
	protected override void OnSelected (Boolean bSelect, Boolean notify)
	{
		m_Image.PlayAnim(GetSpriteName(bSelect));
		m_TextSprite.PlayAnim(GetSpriteName(bSelect, bUseKorean));
		UIStateToggleBtn button = gameObject.GetComponent<UIStateToggleBtn>();
		// The toggle state is changed only when it differs, so selecting from code matches the
		// visual state.
		if (bSelect == true && button.StateName == BTN_STATE_NORMAL)
			button.SetToggleState(BTN_STATE_ACTIVE);
		else if (bSelect == false && button.StateName == BTN_STATE_ACTIVE)
			button.SetToggleState(BTN_STATE_NORMAL);
	}

	/// <summary> 버튼 선택시 메뉴씬으로 선택결과를 보낼 delegate 함수 호출 메소드입니다.</summary>
	///
	///<param name = "bSelect">  현재 버튼 선택 여부 </param>
	protected override void OnPostSelected (Boolean bSelect, Boolean notify)
	{
		// Nothing is reported when notify is false, when the button is not enabled, or when no
		// handler is set.
		if (mSelectedHandler != null && mEnable == true && notify == true)
			mSelectedHandler(m_Menu, bSelect);
	}

	public void RefreshButton()
	{
	}



	/// <summary> Toggle btn과 delegate간의  Reset처리 </summary>
	public void ResetToggleButtonDelegate()
	{
		// Reattaches the click delegate without rebuilding the transitions, which Initialize skips
		// once started.
		UIStateToggleBtn button = gameObject.GetComponent<UIStateToggleBtn>();
		mUIObject = button;
		
		if (!ButtonDisabled)		// Button is used as a control, not disabled
			button.SetValueChangedDelegate(OnClicked);
	
	}


	/// <summary>
	/// Sets the selected flag only; no sprite change or handler call follows.
	/// </summary>
	public void SetSelecte(bool _isSelect)
	{
		mSelected = _isSelect;
	}

}

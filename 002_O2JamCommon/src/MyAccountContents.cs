/*
 * Account screen that switches between a profile page and a state page by sub-menu value. It
 * slides the previous page out, slides the new one in and refreshes its data. When the client
 * login system flag is off, it moves the nickname, title and info rows once at Awake, and hides
 * the listed login-only objects each time the profile page is shown. The deactivation end resets
 * the remembered pages and deactivates the profile.
 */
using UnityEngine;

public class MyAccountContents : ContentsPanelBase
{
	public MyAccountProfile m_MyAccountProfile;

	public MyAccountState m_MyAccountState;

	public MyAccountSNS m_MyAccountSNS;

	/// <summary>
	/// Pages shown before and after the last ScreenInOut. None slides nothing, so the first switch
	/// only brings a page in.
	/// </summary>
	private GlobalEnum.SubMenus m_ePrevMenu;

	private GlobalEnum.SubMenus m_eCurrentMenu;

	public FT_Text m_ID_Title;

	public GameObject m_NicknameLabelObj;

	public GameObject m_NicknameFieldObj;

	public GameObject m_Title;

	public GameObject[] m_LoginDeactiveInObjects;

	public GameObject m_MyInfo;

	public GameObject m_SNS;

	protected override void DoAwake()
	{
		base.DoAwake();
		GUIClientLoginSystemAwake(_O2JamU_Application.Instance.m_useClientLoginSystem);
	}

	public void Init()
	{
		mDefPosition = base.transform.position;
		m_ePrevMenu = GlobalEnum.SubMenus.None;
		m_eCurrentMenu = GlobalEnum.SubMenus.None;
		m_MyAccountProfile.Init();
		m_MyAccountState.Init();
		m_MyAccountSNS.Init();
	}

	public void Close()
	{
	}

	/// <summary>
	/// Example: going from MYINFO_MyInfo to MYINFO_STATE slides the profile out, slides the state
	/// page in and calls its UpdateData. A sub-menu other than these two is recorded but moves no
	/// page.
	/// </summary>
	public void ScreenInOut(bool screenIn, bool bLeft, GlobalEnum.SubMenus _eSubMenu)
	{
		m_ePrevMenu = m_eCurrentMenu;
		m_eCurrentMenu = _eSubMenu;
		switch (m_ePrevMenu)
		{
		case GlobalEnum.SubMenus.MYINFO_MyInfo:
			m_MyAccountProfile.ScreenInOut(false, bLeft, null);
			break;
		case GlobalEnum.SubMenus.MYINFO_STATE:
			m_MyAccountState.ScreenInOut(false, bLeft, null);
			break;
		}
		switch (m_eCurrentMenu)
		{
		case GlobalEnum.SubMenus.MYINFO_MyInfo:
			m_MyAccountProfile.ScreenInOut(screenIn, bLeft, null);
			m_MyAccountProfile.UpdateData();
			GUIClientLoginSystemEnabled(_O2JamU_Application.Instance.m_useClientLoginSystem);
			break;
		case GlobalEnum.SubMenus.MYINFO_STATE:
			m_MyAccountState.ScreenInOut(screenIn, bLeft, null);
			m_MyAccountState.UpdateData();
			break;
		}
	}

	protected override void OnActiveAnimEnd(EZAnimation anim)
	{
		base.OnActiveAnimEnd(anim);
	}

	/// <summary>
	/// Clearing both values makes the next ScreenInOut treat the screen as freshly opened.
	/// </summary>
	protected override void OnDeactiveAnimEnd(EZAnimation anim)
	{
		base.OnDeactiveAnimEnd(anim);
		m_ePrevMenu = GlobalEnum.SubMenus.None;
		m_eCurrentMenu = GlobalEnum.SubMenus.None;
		m_MyAccountProfile.Deactive();
	}

	public void RefreshText()
	{
		if (m_MyAccountProfile.gameObject.active)
		{
			m_MyAccountProfile.RefreshText();
		}
	}

	/// <summary>
	/// Runs once from DoAwake. It reparents the point and gem panel under this object, sets fixed y
	/// values on the nickname, title and info rows, and sets the info sprite height to 100 and the
	/// ID title font size to 23.
	/// </summary>
	private void GUIClientLoginSystemAwake(bool _enable)
	{
		if (!_enable)
		{
			m_MyAccountProfile.m_PointGemPanel.transform.parent = base.transform;
			Vector3 localPosition = m_NicknameFieldObj.transform.localPosition;
			localPosition.y = 0f;
			m_NicknameFieldObj.transform.localPosition = localPosition;
			localPosition = m_NicknameLabelObj.transform.localPosition;
			localPosition.y = 0f;
			m_NicknameLabelObj.transform.localPosition = localPosition;
			localPosition = m_Title.transform.localPosition;
			localPosition.y = 100f;
			m_Title.transform.localPosition = localPosition;
			localPosition = m_MyInfo.transform.localPosition;
			localPosition.y = 124f;
			m_MyInfo.transform.localPosition = localPosition;
			SimpleSprite component = m_MyInfo.GetComponent<SimpleSprite>();
			component.height = 100f;
			m_ID_Title.m_LanguageData.m_fontSize = 23;
		}
	}

	/// <summary>
	/// Null entries in the array are skipped.
	/// </summary>
	public void GUIClientLoginSystemEnabled(bool _enable)
	{
		if (!_enable)
		{
			GameObject[] loginDeactiveInObjects = m_LoginDeactiveInObjects;
			foreach (GameObject gameObject in loginDeactiveInObjects)
			{
				if (gameObject != null)
				{
					gameObject.SetActiveRecursively(false);
				}
			}
		}
	}
}

using UnityEngine;

/// <summary>
/// SNS tab: link and unlink Facebook, Twitter and Weibo; each row shows as linked or unlinked.
/// </summary>
public class MyAccountSNS : ContentsPanelBase
{
	public GameObject m_Facebook;
	public GameObject m_Twitter;
	public GameObject m_Weibo;
	
	public UIButton m_FaceBookLogin;
	public UIButton m_FaceBookLogout;
	
	public UIButton m_TwitterLogin;
	public UIButton m_TwitterLogout;
	
	public UIButton m_WeiboLogin;
	public UIButton m_WeiboLogout;
	
	public PackedSprite m_FaceBookLoginText;
	public PackedSprite m_FaceBookLogoutText;
	
	public PackedSprite m_TwitterLoginText;
	public PackedSprite m_TwitterLogoutText;
	
	public PackedSprite m_WeiboLoginText;
	public PackedSprite m_WeiboLogoutText;
	
	protected override void DoStart ()
	{
		base.DoStart ();
	}
	
	public void Init()
	{
		mDefPosition = transform.position;

		// Static handlers, so these screens are refreshed from the PBN classes; a later Init from
		// another instance replaces them.
		PBN_Twitter.UpdateTwitterStateHandler = UpdateTwitterState;
		PBN_Facebook.UpdateFacebookStateHandler = UpdateFacebookState;
		
		m_FaceBookLogin.SetValueChangedDelegate(OnFacebookLoginClicked);
		m_FaceBookLogout.SetValueChangedDelegate(OnFacebookLogoutClicked);
		
		m_TwitterLogin.SetValueChangedDelegate(OnTwitterLoginClicked);
		m_TwitterLogout.SetValueChangedDelegate(OnTwitterLogoutClicked);
		
		m_WeiboLogin.SetValueChangedDelegate(OnWeiboLoginClicked);
		m_WeiboLogout.SetValueChangedDelegate(OnWeiboLogoutClicked);
	}
	
	public void UpdateData()
	{
		// Rows for services turned off in the application settings are hidden but their state is
		// still refreshed below.
		m_Facebook.SetActiveRecursively(_O2JamU_Application.Instance.m_useSNSFacebook);
		m_Twitter.SetActiveRecursively(_O2JamU_Application.Instance.m_useSNSTwitter);
		m_Weibo.SetActiveRecursively(_O2JamU_Application.Instance.m_useSNSWeibo);
		
		UpdateFacebookState();
		UpdateTwitterState();
		UpdateWeiboState();
	}
	
	void UpdateFacebookState()
	{
		FacebookAccess(PBN_Facebook_Helper.Instance.IsAuthorized());
	}
	
	void UpdateTwitterState()
	{
		TwitterAccess(PBN_Twitter_Helper.Instance.IsAuthorized());
	}
	
	public void UpdateWeiboState()
	{
		WeiboAccess(PBN_Weibo_Helper.Instance.IsAuthorized());
	}
	
	/// <summary>
	/// Linked: login disabled, logout enabled; unlinked: the reverse. The label animations follow
	/// the same state.
	/// </summary>
	void FacebookAccess(bool bAccess)
	{
		if(bAccess)
		{
			m_FaceBookLogin.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			m_FaceBookLogout.SetControlState(UIButton.CONTROL_STATE.NORMAL);

			m_FaceBookLoginText.PlayAnim("OPTION_On_Active");
			m_FaceBookLogoutText.PlayAnim("OPTION_Off");
		}
		else
		{
			m_FaceBookLogin.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			m_FaceBookLogout.SetControlState(UIButton.CONTROL_STATE.DISABLED);

			m_FaceBookLoginText.PlayAnim("OPTION_On");
			m_FaceBookLogoutText.PlayAnim("OPTION_Off_Active");
		}
	}
	
	void TwitterAccess(bool bAccess)
	{
		if(bAccess)
		{
			m_TwitterLogin.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			m_TwitterLogout.SetControlState(UIButton.CONTROL_STATE.NORMAL);

			m_TwitterLoginText.PlayAnim("OPTION_On_Active");
			m_TwitterLogoutText.PlayAnim("OPTION_Off");
		}
		else
		{
			m_TwitterLogin.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			m_TwitterLogout.SetControlState(UIButton.CONTROL_STATE.DISABLED);

			m_TwitterLoginText.PlayAnim("OPTION_On");
			m_TwitterLogoutText.PlayAnim("OPTION_Off_Active");
		}
	}
	
	void WeiboAccess(bool bAccess)
	{
		if(bAccess)
		{
			m_WeiboLogin.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			m_WeiboLogout.SetControlState(UIButton.CONTROL_STATE.NORMAL);

			m_WeiboLoginText.PlayAnim("OPTION_On_Active");
			m_WeiboLogoutText.PlayAnim("OPTION_Off");
		}
		else
		{
			m_WeiboLogin.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			m_WeiboLogout.SetControlState(UIButton.CONTROL_STATE.DISABLED);

			m_WeiboLoginText.PlayAnim("OPTION_On");
			m_WeiboLogoutText.PlayAnim("OPTION_Off_Active");
		}
	}

	void OnFacebookLoginClicked(IUIObject _Obj)
	{
		// The result handler is set just before Authorize so that only this request's result
		// reaches the screen; each result callback clears it.
		PBN_Facebook.OnFacebookResponseHandler = OnFacebookAuthResult;
		PBN_Facebook_Helper.Instance.Authorize();
	}

	void OnFacebookLogoutClicked(IUIObject _Obj)
	{
		// The row is shown as unlinked at once, without waiting for a logout result.
		FacebookAccess(false);
		PBN_Facebook_Helper.Instance.Logout();
	}
	
	void OnTwitterLoginClicked(IUIObject _Obj)
	{
		PBN_Twitter.OnTwitterResponseHandler = OnTwitterAuthResult;
		PBN_Twitter_Helper.Instance.Authorize();
	}

	void OnTwitterLogoutClicked(IUIObject _Obj)
	{
		TwitterAccess(false);
		PBN_Twitter_Helper.Instance.LogoffAll();
	}

	void OnWeiboLoginClicked(IUIObject _Obj)
	{
		PBN_Weibo.OnWeiboResponseHandler = OnWeiboAuthResult;
		PBN_Weibo_Helper.Instance.Authorize();
	}

	void OnWeiboLogoutClicked(IUIObject _Obj)
	{
		WeiboAccess(false);
		PBN_Weibo_Helper.Instance.Logout();
	}

	void OnTwitterAuthResult(PBN_Twitter.eTwitterResponse response, PBN_Twitter.eTwitterError error, string errMsg)
	{
		Debug.Log("response : "+response + " error : "+error);

		// Unblocks input before the state is updated, for every response.
		GUI_Main.Instance.BlockInput(false, false, true);

		if( response == PBN_Twitter.eTwitterResponse.Login &&
		    error == PBN_Twitter.eTwitterError.None )
		{
			TwitterAccess(true);
		}
		else if( response == PBN_Twitter.eTwitterResponse.Logout &&
		         error == PBN_Twitter.eTwitterError.None )
		{
			TwitterAccess(false);
		}
		else
		{
			// Any other result or an error falls back to the helper's current authorization state.
			TwitterAccess(PBN_Twitter_Helper.Instance.IsAuthorized());
		}

		PBN_Twitter.OnTwitterResponseHandler = null;
	}

	void OnFacebookAuthResult(PBN_Facebook.eFacebookResponse response, PBN_Facebook.eFacebookError error, string errMsg)
	{
		PBN_Facebook.OnFacebookResponseHandler = null;

		GUI_Main.Instance.BlockInput(false, false, true);

		// A failed Facebook or Weibo login leaves the row unchanged, unlike Twitter, which rereads
		// the state.
		if( response == PBN_Facebook.eFacebookResponse.Login )
		{
			if( error == PBN_Facebook.eFacebookError.None )
			{
				FacebookAccess(true);
			}
		}
		else if( response == PBN_Facebook.eFacebookResponse.Logout &&
		    error == PBN_Facebook.eFacebookError.None )
		{
			FacebookAccess(false);
		}
	}

	void OnWeiboAuthResult(PBN_Weibo.eWeiboResponse response, PBN_Weibo.eWeiboError error, string errMsg)
	{
		PBN_Weibo.OnWeiboResponseHandler = null;

		GUI_Main.Instance.BlockInput(false, false, true);

		if( response == PBN_Weibo.eWeiboResponse.Login )
		{
			if( error == PBN_Weibo.eWeiboError.None )
			{
				WeiboAccess(true);
			}
		}
		else if( response == PBN_Weibo.eWeiboResponse.Logout &&
		    error == PBN_Weibo.eWeiboError.None )
		{
			WeiboAccess(false);
		}
	}
}

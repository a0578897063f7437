/*
 * Shows a Facebook, a Twitter and a Weibo row, each with a login and a logout button, and keeps
 * them in step with each helper's IsAuthorized state. Init hooks this panel into the static
 * Twitter and Facebook state handlers and binds the six buttons. UpdateData shows each row
 * according to the application's SNS flags and syncs its state. A login click installs a one-shot
 * response handler and then calls Authorize. The matching result handler releases input, updates
 * its row and clears the static handler. A logout click switches the row to logged-out at once and
 * then calls the helper's logout.
 */
using UnityEngine;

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

		// These are static fields, so each assignment replaces the previous handler and the most
		// recent Init owns them. Weibo has no such handler and is refreshed only through
		// UpdateWeiboState.
		SOLVETRA_Twitter.UpdateTwitterStateHandler = UpdateTwitterState;
		SOLVETRA_Facebook.UpdateFacebookStateHandler = UpdateFacebookState;
		
		m_FaceBookLogin.SetValueChangedDelegate(OnFacebookLoginClicked);
		m_FaceBookLogout.SetValueChangedDelegate(OnFacebookLogoutClicked);
		
		m_TwitterLogin.SetValueChangedDelegate(OnTwitterLoginClicked);
		m_TwitterLogout.SetValueChangedDelegate(OnTwitterLogoutClicked);
		
		m_WeiboLogin.SetValueChangedDelegate(OnWeiboLoginClicked);
		m_WeiboLogout.SetValueChangedDelegate(OnWeiboLogoutClicked);
	}
	
	public void UpdateData()
	{
		// Hidden rows still have their state updated just below.
		m_Facebook.SetActiveRecursively(_O2JamU_Application.Instance.m_useSNSFacebook);
		m_Twitter.SetActiveRecursively(_O2JamU_Application.Instance.m_useSNSTwitter);
		m_Weibo.SetActiveRecursively(_O2JamU_Application.Instance.m_useSNSWeibo);
		
		UpdateFacebookState();
		UpdateTwitterState();
		UpdateWeiboState();
	}
	
	void UpdateFacebookState()
	{
		FacebookAccess(SOLVETRA_Facebook_Helper.Instance.IsAuthorized());
	}
	
	void UpdateTwitterState()
	{
		TwitterAccess(SOLVETRA_Twitter_Helper.Instance.IsAuthorized());
	}
	
	public void UpdateWeiboState()
	{
		WeiboAccess(PBN_Weibo_Helper.Instance.IsAuthorized());
	}
	
	/// <summary>
	/// When authorized, login is disabled and logout enabled, and each label plays its matching
	/// animation; when not authorized the states and animations are swapped. TwitterAccess and
	/// WeiboAccess follow the same pattern.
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
		// The response handler is set before Authorize is called, so a result raised during the
		// call is still delivered here.
		SOLVETRA_Facebook.OnFacebookResponseHandler = OnFacebookAuthResult;
		SOLVETRA_Facebook_Helper.Instance.Authorize();
	}

	void OnFacebookLogoutClicked(IUIObject _Obj)
	{
		// The row is switched before Logout is called and does not wait for any response.
		FacebookAccess(false);
		SOLVETRA_Facebook_Helper.Instance.Logout();
	}
	
	void OnTwitterLoginClicked(IUIObject _Obj)
	{
		SOLVETRA_Twitter.OnTwitterResponseHandler = OnTwitterAuthResult;
		SOLVETRA_Twitter_Helper.Instance.Authorize();
	}

	void OnTwitterLogoutClicked(IUIObject _Obj)
	{
		TwitterAccess(false);
		// Twitter logs out with LogoffAll, while the other two helpers use Logout.
		SOLVETRA_Twitter_Helper.Instance.LogoffAll();
	}

	void OnWeiboLoginClicked(IUIObject _Obj)
	{
		// The response handler goes on SOLVETRA_Weibo, but authorization goes through
		// PBN_Weibo_Helper.
		SOLVETRA_Weibo.OnWeiboResponseHandler = OnWeiboAuthResult;
		PBN_Weibo_Helper.Instance.Authorize();
	}

	void OnWeiboLogoutClicked(IUIObject _Obj)
	{
		WeiboAccess(false);
		PBN_Weibo_Helper.Instance.Logout();
	}

	void OnTwitterAuthResult(SOLVETRA_Twitter.eTwitterResponse response, SOLVETRA_Twitter.eTwitterError error, string errMsg)
	{
		Debug.Log("response : "+response + " error : "+error);

		// Releases the input block as soon as any Twitter result arrives.
		GUI_Main.Instance.BlockInput(false, false, true);

		// A successful login or logout sets the row directly. Any other result, including an
		// error, falls back to the helper's IsAuthorized value.
		if( response == SOLVETRA_Twitter.eTwitterResponse.Login &&
		    error == SOLVETRA_Twitter.eTwitterError.None )
		{
			TwitterAccess(true);
		}
		else if( response == SOLVETRA_Twitter.eTwitterResponse.Logout &&
		         error == SOLVETRA_Twitter.eTwitterError.None )
		{
			TwitterAccess(false);
		}
		else
		{
			TwitterAccess(SOLVETRA_Twitter_Helper.Instance.IsAuthorized());
		}

		// Twitter clears its handler at the end, while the Facebook and Weibo handlers clear
		// theirs first.
		SOLVETRA_Twitter.OnTwitterResponseHandler = null;
	}

	void OnFacebookAuthResult(SOLVETRA_Facebook.eFacebookResponse response, SOLVETRA_Facebook.eFacebookError error, string errMsg)
	{
		SOLVETRA_Facebook.OnFacebookResponseHandler = null;

		GUI_Main.Instance.BlockInput(false, false, true);

		// A failed Facebook login leaves the row as it was, unlike Twitter, which re-reads
		// IsAuthorized.
		if( response == SOLVETRA_Facebook.eFacebookResponse.Login )
		{
			if( error == SOLVETRA_Facebook.eFacebookError.None )
			{
				FacebookAccess(true);
			}
		}
		else if( response == SOLVETRA_Facebook.eFacebookResponse.Logout &&
		    error == SOLVETRA_Facebook.eFacebookError.None )
		{
			FacebookAccess(false);
		}
	}

	void OnWeiboAuthResult(SOLVETRA_Weibo.eWeiboResponse response, SOLVETRA_Weibo.eWeiboError error, string errMsg)
	{
		SOLVETRA_Weibo.OnWeiboResponseHandler = null;

		GUI_Main.Instance.BlockInput(false, false, true);

		// Same as Facebook: only an error-free login or logout changes the row.
		if( response == SOLVETRA_Weibo.eWeiboResponse.Login )
		{
			if( error == SOLVETRA_Weibo.eWeiboError.None )
			{
				WeiboAccess(true);
			}
		}
		else if( response == SOLVETRA_Weibo.eWeiboResponse.Logout &&
		    error == SOLVETRA_Weibo.eWeiboError.None )
		{
			WeiboAccess(false);
		}
	}
}

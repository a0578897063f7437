/*
 * Shows a social-sharing popup whose message depends on an SNSText type taken from its parameters.
 * DoAwake shows or hides the Facebook and Twitter buttons from application flags. DoStart binds
 * the close, Facebook, Twitter and Weibo buttons to this component's methods by name. Init picks
 * and formats the message. Each button method calls its delegate with this popup's game object,
 * clears that delegate, then hides and destroys the popup. Update switches the Facebook and
 * Twitter label sprites to state 1 whenever their button is in the ACTIVE control state.
 */
using UnityEngine;
using System.Text;

using BRIVONOR;
public class GUI_SNSPopup : UnityBehaviour
{
	/// <summary>
	/// The handler properties are write-only setters. The stored delegates are only read by the
	/// matching On* method below.
	/// </summary>
	public PopupControl.delegatePopupClose CloseHandler{
		set { OnCloseHandler = value;}
	}
	
	public PopupControl.delegatePopupClose FacebookHandler{
		set { OnFacebookHandler = value;}
	}
	
	public PopupControl.delegatePopupClose TwiiterHandler{
		set { OnTwitterHandler = value;}
	}
	
	public PopupControl.delegatePopupClose WeiboHandler{
		set { OnWeiboHandler = value;}
	}
	
	
	public UIButton CloseBtn;
	public UIButton FacebookBtn;
	public PackedSprite FaceBookText;
	public UIButton TwitterBtn;
	public PackedSprite TwitterText;
	public UIButton WeiboBtn;
	public PackedSprite WeiboText;
	
	public FT_Text m_text;
	
	public GameObject m_popup;
	
	/// <summary>
	/// Kept from Init. Element 0 is the SNS type, and the later elements depend on that type.
	/// </summary>
	protected object[] mParams;
	
	StringDataEnum.SNSText nType;
	
	public StringDataEnum.SNSText SNSType
	{
		get { return nType;}
	}
	
	
	private PopupControl.delegatePopupClose OnCloseHandler;
	private PopupControl.delegatePopupClose OnFacebookHandler;
	private PopupControl.delegatePopupClose OnTwitterHandler;
	private PopupControl.delegatePopupClose OnWeiboHandler;
		
	protected override void DoAwake()
	{
		base.DoAwake();
		
		// Only Facebook and Twitter are switched by application flags here. The Weibo button keeps
		// its prefab state.
		FacebookBtn.gameObject.SetActiveRecursively(_O2JamU_Application.Instance.m_useSNSFacebook);
		TwitterBtn.gameObject.SetActiveRecursively(_O2JamU_Application.Instance.m_useSNSTwitter);
	}
		
  	// Use this for initialization
	protected override void DoStart ()
	{
		base.DoStart();
		
		// The button calls a method found by name on scriptWithMethodToInvoke. If one of these
		// methods is renamed without changing its string, that button is left without a target.
		CloseBtn.scriptWithMethodToInvoke = this;
		CloseBtn.methodToInvoke = "OnClose";
		FacebookBtn.scriptWithMethodToInvoke = this;
		FacebookBtn.methodToInvoke = "OnFacebook";
		TwitterBtn.scriptWithMethodToInvoke = this;
		TwitterBtn.methodToInvoke = "OnTwitter";
		WeiboBtn.scriptWithMethodToInvoke = this;
		WeiboBtn.methodToInvoke = "OnWeibo";		
	}

	public void Rotate(int nAngle)
	{
		m_popup.transform.localEulerAngles = new Vector3(0, 0, nAngle);
	}
	
	public void OnFacebook()
	{
		if (OnFacebookHandler != null)
			OnFacebookHandler(gameObject);
		
		// Clearing the delegate makes it fire at most once, even if the button is pressed again
		// before the deferred Destroy takes effect.
		OnFacebookHandler = null;
		
		Close();
	}
		
	public void OnTwitter()
	{
		if (OnTwitterHandler != null)
			OnTwitterHandler(gameObject);
		OnTwitterHandler = null;
				
		Close();
	}	
	
	public void OnWeibo()
	{
		if (OnWeiboHandler != null)
			OnWeiboHandler(gameObject);
		OnWeiboHandler = null;
		
		Close();
	} 
		
	public void OnClose()
	{
		if (OnCloseHandler != null)
			OnCloseHandler(gameObject);
		OnCloseHandler = null;
		Close ();
	}
	
	public void Close()
	{
	    // Destroy only completes at the end of the frame, so the popup is deactivated first to
	    // hide it at once.
	    gameObject.SetActiveRecursively(false);
        Destroy(gameObject);
	}

    /// <summary>
    /// Call after the popup exists and before it is shown. The message comes from a localised
    /// format string chosen by the type in element 0.
    /// </summary>
    public void Init(object[] popupParams)
    {
        mParams = popupParams;
        // Element 0 is unboxed as an int and then cast to the enum, so it must hold an
        // int-compatible boxed value.
        nType = (StringDataEnum.SNSText)(int)mParams[0];
        switch (nType)
        {
        case StringDataEnum.SNSText.NEW_RANK:
            {
                // [0]SNS Type  [1]주간곡 곡 이름 [2]랭킹 
                string strMusicName = (string)mParams[1]; 
                // For NEW_RANK, element 1 must be a string and element 2 a boxed int. They fill
                // format slots {0} and {1}.
                int nRank = (int)mParams[2];
                m_text.SetText( string.Format(GlobalData.GetString(StringDataEnum.POPUPTEXT.SNS_NEW_RANK),strMusicName,nRank));    
            }
            break;
            
        // CHANGE_RANK sets no text, so m_text keeps whatever the prefab or an earlier call left in
        // it.
        case StringDataEnum.SNSText.CHANGE_RANK:
                    
            break;
            
        case StringDataEnum.SNSText.S_RANK:
            {
                // [0]SNS Type  [1]주간곡이름 
                string strMusicName = (string)mParams[1];
                // S_RANK and PERFECT both use only the music name from element 1.
                m_text.SetText(string.Format(GlobalData.GetString(StringDataEnum.POPUPTEXT.SNS_S_RANK),strMusicName));    
            }
            
            break;
            
        case StringDataEnum.SNSText.PERFECT:
        {
                // [0]SNS Type  [1]주간곡이름
                string strMusicName = (string)mParams[1];
                m_text.SetText(string.Format(GlobalData.GetString(StringDataEnum.POPUPTEXT.SNS_PERFECT),strMusicName));    
        }
            break;
        // NEW_RECORD falls through into default. Any other type also gets the new-record message,
        // which has no arguments.
        case StringDataEnum.SNSText.NEW_RECORD:
        
        default:
            // [0]SNS Type
            m_text.SetText(string.Format(GlobalData.GetString(StringDataEnum.POPUPTEXT.SNS_NEW_RECORD)));
            break;
        }            
    }
	
	protected void Update()
	{
		// Runs every frame. It keeps each label sprite in step with its button: state 1 while
		// pressed and state 0 otherwise.
		if (FacebookBtn.controlState == UIButton.CONTROL_STATE.ACTIVE)
		{
			FaceBookText.SetState(1);
		}
		else
		{
			FaceBookText.SetState(0);
		}
		
		if (TwitterBtn.controlState == UIButton.CONTROL_STATE.ACTIVE)
		{
			TwitterText.SetState(1);
		}
		else
		{
			TwitterText.SetState(0);
		}		
	}
}

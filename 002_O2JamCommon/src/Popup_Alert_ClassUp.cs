/*
 * Class-up popup that shows the new class icon, a message, up to two reward items and share
 * buttons. UpdateParam reads a ClassUpInfo, spawns one item per reward that has an image, and
 * spaces the items across the row. OnContentClicked removes the reward from the network data's
 * pending list. In the Play scene the accept button builds a reward summary for the static
 * navigator callback, then destroys the popup and calls the click handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_Alert_ClassUp : PopupBase
{
	public FT_Text m_txtTitle;
	public UIButton m_blockInput;
	public GameObject m_rewardRoot;

	public UIButton m_btnFacebook;
	public UIButton m_btnTwitter;

	public UIButton m_btnAccept;

	public SimpleSprite m_classIcon;
	public FT_Text m_classMsg;

	private ClassUpInfo m_classUpInfo;
	/// <summary>
	/// Reward items spawned by the current UpdateParam; Init empties it and ItemReposition lays it
	/// out.
	/// </summary>
	private List<ClassUpRewardItem> m_listItem = new List<ClassUpRewardItem>();

	public delegate void ShowNavigator( string text );
	/// <summary>
	/// Static, so it outlives any popup; it is cleared when a popup is destroyed outside the Play
	/// scene.
	/// </summary>
	public static ShowNavigator delegateShowNavigator = null;

	public override void Init(delegateOnClicked handler)
	{
		base.Init(handler);

		mShowTitle = false;
		m_listItem.Clear();

		m_txtTitle.SetText( GlobalData.GetString( StringDataEnum.POPUPTEXT.CLASSUP ) );
		m_btnFacebook.SetValueChangedDelegate( this.OnClickFacebook );
		m_btnTwitter.SetValueChangedDelegate( this.OnClickTwitter );

		// Passing true hides the input-blocking button.
		DisableBackground( true );
	}

	protected override void OnContentClicked (int index)
	{
		// A failed Remove means the reward was not in the pending list; it is only logged.
		if ( false == BRIVONOR.Singleton<NetworkData>.Instance.levelUpRewardInfo.Remove( m_classUpInfo.reward ) )
		{
			Debug.LogError( "*** NetworkData.Instance.levelUpRewardInfo.Remove error" );
		}
	}

	protected override void DoStart()
	{
		base.DoStart();

		// Accept is wired only in the Play scene; in other scenes this class attaches no handler
		// to it.
		if ( Application.loadedLevelName == _O2JamU_Application.Instance.GetSceneName(GlobalEnum.LoadScene.Play) )
		{
			m_btnAccept.SetValueChangedDelegate( this.OnClickAccept );
		}
	}

	protected override void DoOnDestroy ()
	{
		base.DoOnDestroy();

		if( _O2JamU_Application.Instance != null && Application.loadedLevelName != _O2JamU_Application.Instance.GetSceneName(GlobalEnum.LoadScene.Play) )
		{
			delegateShowNavigator = null;
		}
	}

	public override void UpdateParam(params object[] _Params)
	{
		base.UpdateParam( _Params );

		// Without a parameter nothing is filled in, so m_classUpInfo keeps its previous value.
		if( _Params.Length < 1 )
		{
			return;
		}
		m_classUpInfo = (ClassUpInfo)_Params[0];
		// The result screens' NoItem popup comes without a reward: an empty one shows no items.
		if( m_classUpInfo.reward == null ) m_classUpInfo.reward = new LevelUpReward();

		SetClass( m_classUpInfo.classType );

		SetMessage( m_classUpInfo.msg );

		// Rewards with a null or empty image string get no item.
		if( m_rewardRoot != null )
		{
			if( m_classUpInfo.reward.reward1_image != null && false == m_classUpInfo.reward.reward1_image.Equals( string.Empty ) )
			{
				SetRewardItem( m_classUpInfo.reward.reward1_Type, m_classUpInfo.reward.reward1_image );
			}

			if( m_classUpInfo.reward.reward2_image != null && false == m_classUpInfo.reward.reward2_image.Equals( string.Empty ) )
			{
				SetRewardItem( m_classUpInfo.reward.reward2_Type, m_classUpInfo.reward.reward2_image );
			}

			ItemReposition();
		}

		// Each share button is visible only when its network is enabled in the application
		// settings.
		m_btnFacebook.gameObject.SetActiveRecursively( _O2JamU_Application.Instance.m_useSNSFacebook );
		m_btnTwitter.gameObject.SetActiveRecursively( _O2JamU_Application.Instance.m_useSNSTwitter );
	}

	private void OnClickFacebook( IUIObject _Obj ){

		// The CLASSUP text is a format string: {0} is the user's nickname and {1} the reward name.
		string strMessage = string.Format( GlobalData.GetString( StringDataEnum.SNSText.CLASSUP ), BRIVONOR.Singleton<NetworkData>.Instance.UserNickname , m_classUpInfo.reward.name );
		string strCaption = string.Format( GlobalData.GetString( StringDataEnum.SNSText.CAPTION ) );
		// Random.Range with int bounds excludes the upper bound, so this picks 0, 1 or 2, i.e.
		// DESCRIPTION_TYPE1 and the two entries after it.
		int nRamdom = Random.Range( 0 , 3 );
		string strDescription = string.Format( GlobalData.GetString( (StringDataEnum.SNSText)( (int)StringDataEnum.SNSText.DESCRIPTION_TYPE1 + nRamdom ) ) );

		// Clears any earlier response handler, so the Facebook result is not handled here.
		SOLVETRA_Facebook.OnFacebookResponseHandler = null;
		SOLVETRA_Facebook_Helper.Instance.PublishFeed( strMessage, strCaption, strDescription );
	}

	private void OnClickTwitter( IUIObject _Obj ){

		string strMessage = string.Format( GlobalData.GetString( StringDataEnum.SNSText.CLASSUP ), BRIVONOR.Singleton<NetworkData>.Instance.UserNickname , m_classUpInfo.reward.name );
		string strCaption = string.Format( GlobalData.GetString( StringDataEnum.SNSText.CAPTION ) );
		int nRamdom = Random.Range( 0 , 3 );
		string strDescription = string.Format( GlobalData.GetString( (StringDataEnum.SNSText)( (int)StringDataEnum.SNSText.DESCRIPTION_TYPE1 + nRamdom ) ) );

		// Twitter gets one string made by joining message, caption and description without
		// separators.
		SOLVETRA_Twitter.twitterAuthResultHandle = new SOLVETRA_Twitter.TwitterAuthResult( OnLoginResult );
		SOLVETRA_Twitter.twitterPostResultHandle = new SOLVETRA_Twitter.TwitterPostResult( OnPostResult );
		SOLVETRA_Twitter_Helper.Instance.TwitterPublishFeed( strMessage + strCaption + strDescription );
	}

	/// <summary>
	/// Unlike the other share methods, only the message is posted.
	/// </summary>
	private void OnClickWeibo( IUIObject _Obj ){

		string strMessage = string.Format( GlobalData.GetString( StringDataEnum.SNSText.CLASSUP ), BRIVONOR.Singleton<NetworkData>.Instance.UserNickname , m_classUpInfo.reward.name );
		string strCaption = string.Format( GlobalData.GetString( StringDataEnum.SNSText.CAPTION ) );
		int nRamdom = Random.Range( 0 , 3 );
		string strDescription = string.Format( GlobalData.GetString( (StringDataEnum.SNSText)( (int)StringDataEnum.SNSText.DESCRIPTION_TYPE1 + nRamdom ) ) );

		SOLVETRA_Weibo.weiboAuthResultHandle = new SOLVETRA_Weibo.WeiboAuthResult( OnLoginResult );
		SOLVETRA_Weibo.weiboPostResultHandle = new SOLVETRA_Weibo.WeiboPostResult( OnPostResult );
		PBN_Weibo_Helper.Instance.WeiboPublishFeed( strMessage );
	}

	private void OnClickAccept( IUIObject _Obj ){

		Debug.Log( "OnClickAccept" );

		if( delegateShowNavigator != null )
		{
			string strGetReward = string.Empty;
			// The ", " separator is added only when reward1 text precedes reward2.
			if( m_classUpInfo.reward.reward1_Type != eLevelRewardType.NONE )
			{
				strGetReward += m_classUpInfo.reward.reward1_Type.ToString();
			}
			
			if( m_classUpInfo.reward.reward2_Type != eLevelRewardType.NONE )
			{
				strGetReward += ( strGetReward.Length > 0 ? ", " : string.Empty ) + m_classUpInfo.reward.reward2_Type.ToString();
			}
			
			strGetReward = string.Format( GlobalData.GetString( StringDataEnum.UITEXT.LELVEL_UP_REWARD ), strGetReward );

			delegateShowNavigator( strGetReward );
		}

		// Destroy is deferred to the end of the frame, so the handler call below still runs on
		// this instance.
		gameObject.SetActiveRecursively( false );
		Destroy( gameObject );

		if (mOnClickedHandler != null)
		{
			this.mOnClickedHandler(0);
		}
	}

	private void SetClass( GlobalEnum.CLASS_TYPE _type )
	{
		GUI_Base.LevelLoad( (int)_type , m_classIcon );
	}

	private void SetMessage( string msg )
	{
		// msg is a format string whose {0} becomes the reward name; UpdateParam has made sure
		// reward is not null.
		m_classMsg.SetText( string.Format( msg, m_classUpInfo.reward.name ) );
	}

	private void SetRewardItem( eLevelRewardType _list, string _downloadImage )
	{
		GameObject _resource;
		// The reward item prefab path depends on whether the Play scene is loaded.
		if( Application.loadedLevelName != _O2JamU_Application.Instance.GetSceneName(GlobalEnum.LoadScene.Play) )
		{
			_resource = LocalizeManager.PrefabLoad( "_Prefabs/_POPUP/ClassUpRewardItem" );
		}
		else
		{
			_resource = LocalizeManager.PrefabLoad( "NotePrefabs/ClassUpRewardItem" );
		}
		GameObject _Obj = GUI_Base.InstantiateScale( m_rewardRoot, _resource );
		ClassUpRewardItem _Instance = _Obj.GetComponent<ClassUpRewardItem>();
		_Instance.SetType( _list );
		_Instance.DownloadImage( _list, _downloadImage );

		// Resets the spawned item's local transform so it sits at the reward root until
		// ItemReposition moves it.
		_Obj.transform.localPosition = Vector3.zero;
		_Obj.transform.localEulerAngles = Vector3.zero;
		_Obj.transform.localScale = Vector3.one;
		_Obj.SetActiveRecursively(true);

		m_listItem.Add( _Instance );

		// Re-sorts the EZ GUI camera so the new item draws in the right order.
		EZCamera.Sort();
	}

	/// <summary>
	/// Uses the first item's width for all items. With one item it stays at x = 0; with two items
	/// of width 100 they go to x = -50 and x = 50.
	/// </summary>
	private void ItemReposition()
	{
		if( m_listItem.Count < 2 )
		{
			return;
		}
		float unititemWidth = m_listItem[0].GetWidth();
		float halfWidth = unititemWidth / 2;
		for( int i = 0; i < m_listItem.Count ; i++ )
		{
			Vector3 itemPos = m_listItem[i].transform.localPosition;
			itemPos.x = - halfWidth + unititemWidth * i;
			m_listItem[i].transform.localPosition = itemPos;
		}
	}

	/// <summary>
	/// The post and login results are received here and ignored.
	/// </summary>
	private void OnPostResult(bool result){
	}
	
	private void OnLoginResult(bool result){
	}

	public void DisableBackground( bool _enable )
	{
		this.m_blockInput.Hide( _enable );
	}
}

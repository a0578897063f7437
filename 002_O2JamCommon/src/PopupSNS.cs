/*
 * Shows a sharing popup whose message depends on an SNSText kind passed in mParams[0], followed by
 * the values that kind needs: a name at index 1 and, for the rank kinds, rank numbers at 2 and 3.
 * Init formats the on-screen text from a POPUPTEXT template. OnContentClicked builds the share
 * strings from the matching SNSText template, using the same parameters. Each frame, DoUpdate
 * swaps the label sprites under the Facebook and Twitter buttons to match whether those buttons
 * are held down.
 */
using UnityEngine;

public class PopupSNS : PopupBase
{
	public FT_Text m_text;
	public StringDataEnum.SNSText nType;

	public UIButton FacebookButton;
	public PackedSprite FaceBookText;
	
	public UIButton TwitterButton;
	public PackedSprite TwitterText;

	public override void Init(PopupBase.delegateOnClicked handler)
	{
		SetTitle(GlobalData.GetString( StringDataEnum.POPUPTEXT.SNS_TITLE));


		// nType is kept in a field so OnContentClicked can take the same branch later; a boxed
		// value in mParams[0] that is not the enum's underlying integer type throws on this cast.
		nType = (StringDataEnum.SNSText)mParams[0];

		switch( nType ) 
		{
		case StringDataEnum.SNSText.NEW_RANK:
			{
				string strName =  (string)mParams[1];
				int strRank = (int)mParams[2];
				m_text.SetText(string.Format(GlobalData.GetString(StringDataEnum.POPUPTEXT.SNS_NEW_RANK),strName, strRank ));
			}
			break;
		case StringDataEnum.SNSText.CHANGE_RANK:
			{

				string strName =  (string)mParams[1];
				int prevRank = (int)mParams[2];
				int CurrRank = (int)mParams[3];
				// With params (CHANGE_RANK, name, 5, 3), the template receives {0}=name, {1}=5 and
				// {2}=3.
				m_text.SetText(string.Format(GlobalData.GetString(StringDataEnum.POPUPTEXT.SNS_CHANG_RANK), strName, prevRank,CurrRank));


			}
			break;
		case StringDataEnum.SNSText.S_RANK:
			{
				string strName =  (string)mParams[1];
				m_text.SetText(string.Format(GlobalData.GetString(StringDataEnum.POPUPTEXT.SNS_S_RANK), strName));
			}
			break;
		case StringDataEnum.SNSText.PERFECT:
			{
				string strName =  (string)mParams[1];
				m_text.SetText(string.Format(GlobalData.GetString(StringDataEnum.POPUPTEXT.SNS_PERFECT), strName));
			}
			break;
		case StringDataEnum.SNSText.NEW_RECORD:
		// Any unlisted kind falls through to the record text and so needs only the name at
		// mParams[1].
		default:
			{
				string strName =  (string)mParams[1];
				m_text.SetText(string.Format(GlobalData.GetString(StringDataEnum.POPUPTEXT.SNS_NEW_RECORD), strName));
			}
			break;																																		
		}

		
		base.Init(handler);
	}
	
	protected override void OnContentClicked(int index) 
	{
		
		string szContent = string.Empty;		
		
		switch( nType ) 
		{
		case StringDataEnum.SNSText.NEW_RANK:
			{
				string strName =  (string)mParams[1];
				int strRank = (int)mParams[2];
				szContent = string.Format(GlobalData.GetString(StringDataEnum.SNSText.NEW_RANK),strName, strRank );
			}
			break;
		case StringDataEnum.SNSText.CHANGE_RANK:
			{
				
				string strName =  (string)mParams[1];
				int prevRank = (int)mParams[2];
				int CurrRank = (int)mParams[3];
				szContent = string.Format(GlobalData.GetString(StringDataEnum.SNSText.CHANGE_RANK), strName, prevRank,CurrRank);
				
				
			}
			break;
		case StringDataEnum.SNSText.S_RANK:
			{
				string strName =  (string)mParams[1];
				szContent = string.Format(GlobalData.GetString(StringDataEnum.SNSText.S_RANK), strName);
			}
			break;
		case StringDataEnum.SNSText.PERFECT:
			{
				string strName =  (string)mParams[1];
				szContent = string.Format(GlobalData.GetString(StringDataEnum.SNSText.PERFECT), strName);
			}
			break;
		case StringDataEnum.SNSText.NEW_RECORD:
		default:
			{
				string strName =  (string)mParams[1];
				szContent = string.Format(GlobalData.GetString(StringDataEnum.SNSText.NEW_RECORD), strName);
			}
			break;																																		
		}		
		

		
		// The caption and hashtag use SNSText string keys, separate from the POPUPTEXT keys used
		// for the popup body.
		string caption =  string.Format(GlobalData.GetString(StringDataEnum.SNSText.CAPTION));
		
		

		// Random.Range with int bounds excludes the maximum, so ran is 0, 1 or 2, picking
		// DESCRIPTION_TYPE1 or one of the two entries that follow it in the enum.
		int ran = Random.Range(0,3);
		string hashTag =  string.Format(GlobalData.GetString((StringDataEnum.SNSText)((int)StringDataEnum.SNSText.DESCRIPTION_TYPE1 + ran)));

		base.OnContentClicked(index);
	}

	protected void Update()
	{
		try
		{
			// Frames are skipped entirely while the shared MonoBehaviourUpdateAllow flag is off,
			// and any exception is passed to HandleException instead of escaping Update.
			if (UnityBehaviour.MonoBehaviourUpdateAllow)
			{
				DoUpdate();
			}
		}
		catch(System.Exception exc)
		{
			UnityBehaviour.HandleException(exc);
		}
	}

	protected override void DoUpdate()
	{
		if( FacebookButton.controlState == UIButton.CONTROL_STATE.DOWN )
		{
			// Frame 1 is the pressed look and frame 0 the normal one; the state is set every
			// frame, not only when the button changes.
			FaceBookText.SetState(1);
		}
		else
		{
			FaceBookText.SetState(0);
		}

		if( TwitterButton.controlState == UIButton.CONTROL_STATE.DOWN )
		{
			TwitterText.SetState(1);
		}
		else
		{
			TwitterText.SetState(0);
		}
	}
}

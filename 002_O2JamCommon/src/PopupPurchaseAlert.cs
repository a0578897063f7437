/*
 * Fills an alert popup from UpdateParam arguments laid out as DATA_TYPE: a boxed int button count
 * at index 0, then the title and two alert lines as strings.
 */
using UnityEngine;

public class PopupPurchaseAlert : PopupBase {
	public FT_Text m_txtTitle;
	public FT_Text m_txtAlert1;
	public FT_Text m_txtAlert2;
	
	public enum DATA_TYPE
	{
		NUM_BUTTON = 0,
		TITLE,
		ALERT1,
		ALERT2
	}
	
	protected override void DoOnDestroy()
	{
		base.DoOnDestroy();
	}
	
	public override void Init(PopupBase.delegateOnClicked handler)
	{
		base.Init(handler);
		
		Debug.Log("Melong Melong " );
	}
	
	public override void UpdateParam(params object[] _Params)
	{
		base.UpdateParam(_Params);
		
		// A count of 1 hides buttons 0 and 1, and a count of 2 hides button 2; any other value
		// leaves all buttons shown.
		if((int) _Params[(int) DATA_TYPE.NUM_BUTTON] == 1)
		{
			UIButtonObjects[0].gameObject.SetActiveRecursively(false);
			UIButtonObjects[1].gameObject.SetActiveRecursively(false);
		}
		if((int) _Params[(int) DATA_TYPE.NUM_BUTTON] == 2)
		{
			UIButtonObjects[2].gameObject.SetActiveRecursively(false);
		}
		
		m_txtTitle.SetText((string) _Params[(int) DATA_TYPE.TITLE]);
		m_txtAlert1.SetText((string) _Params[(int) DATA_TYPE.ALERT1]);
		m_txtAlert2.SetText((string) _Params[(int) DATA_TYPE.ALERT2]);
	}
}

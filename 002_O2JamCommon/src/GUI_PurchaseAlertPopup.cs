/*
 * Alert popup with up to three buttons. Init stores the caller's three handlers and connects the
 * buttons. UpdateParam reads a positional params array whose slots follow DATA_TYPE. Each button
 * calls its handler, if one is set, then deactivates and destroys the popup.
 */
using UnityEngine;

public class GUI_PurchaseAlertPopup : UnityBehaviour
{
	/// <summary>
	/// Each value is a slot index in the array passed to UpdateParam.
	/// </summary>
	public enum DATA_TYPE
	{
		NUM_BUTTON = 0,
		TITLE,
		ALERT1,
		ALERT2,
	}

	public FT_Text	m_txtTitle;
	public FT_Text	m_txtAlert1;
	public FT_Text	m_txtAlert2;

	public UIButton	m_btnOK;
	public UIButton	m_btnCANCLE;
	public UIButton	m_btnPURCHASE;

	public GameObject m_objPopup;

	private EZValueChangedDelegate mOnClickCancleHandler;
	private EZValueChangedDelegate mOnClickOkHandler;
	private EZValueChangedDelegate mOnClickPurchaseHandler;

	public void Init(EZValueChangedDelegate _OnClickCancleHandler, EZValueChangedDelegate _OnClickOkHandler, EZValueChangedDelegate _OnClickPurchaseHandler)
	{
		mOnClickCancleHandler = _OnClickCancleHandler;
		mOnClickOkHandler = _OnClickOkHandler;
		mOnClickPurchaseHandler = _OnClickPurchaseHandler;

		m_btnOK.SetValueChangedDelegate(OnClickedOK);
		m_btnCANCLE.SetValueChangedDelegate(OnClickedCANCLE);
		m_btnPURCHASE.SetValueChangedDelegate(OnClickedPURCHASE);
	}

	public void UpdateParam(params object[] _Params)
	{
		//버튼 종류 - 1: OK , 2: 취소/구매, 3:취소/OK/구매
		if((int)_Params[(int)DATA_TYPE.NUM_BUTTON] == (int)1)
		{
			// A button count of 1 hides cancel and purchase, and 2 hides OK; any other value keeps
			// all three. For example, {2, "t", "a", "b"} shows cancel and purchase.
			m_btnCANCLE.gameObject.SetActiveRecursively(false);
			m_btnPURCHASE.gameObject.SetActiveRecursively(false);
		}
		else if( (int)_Params[(int)DATA_TYPE.NUM_BUTTON] == (int)2)
		{
			m_btnOK.gameObject.SetActiveRecursively(false);
		}

		// Slot 0 must hold a boxed int and slots 1–3 strings or null. Other types throw
		// InvalidCastException, and an array shorter than four throws IndexOutOfRangeException.
		m_txtTitle.SetText((string)_Params[(int)DATA_TYPE.TITLE]);
		m_txtAlert1.SetText((string)_Params[(int)DATA_TYPE.ALERT1]);
		m_txtAlert2.SetText((string)_Params[(int)DATA_TYPE.ALERT2]);
	}

	public void Rotate(int nAngle)
	{
		m_objPopup.transform.localEulerAngles = new Vector3(0.0f, 0.0f, nAngle);
	}

	void OnClickedOK(IUIObject _Obj) 
	{
		if(mOnClickOkHandler != null)
		{
			mOnClickOkHandler(_Obj);
		}
		
		this.gameObject.SetActiveRecursively(false);
		GameObject.Destroy(this.gameObject);
	}
	
	void OnClickedCANCLE(IUIObject _Obj)
	{
		if(mOnClickCancleHandler != null)
		{
			mOnClickCancleHandler(_Obj);
		}
		
		this.gameObject.SetActiveRecursively(false);
		GameObject.Destroy(this.gameObject);
	}

	void OnClickedPURCHASE(IUIObject _Obj)
	{
		if(mOnClickPurchaseHandler != null)
		{
			mOnClickPurchaseHandler(_Obj);
		}
		
		this.gameObject.SetActiveRecursively(false);
		GameObject.Destroy(this.gameObject);
	}

}

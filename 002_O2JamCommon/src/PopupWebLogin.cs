/*
 * Shows a login text field when the popup starts and hides it again once the input UI closes;
 * entered text is only logged.
 */
using UnityEngine;

public class PopupWebLogin : PopupBase
{
	public TextFieldControl m_loginTextField;
	protected override void DoStart()
	{
		Debug.Log("[PopupWebLogin] Start");
		m_loginTextField.gameObject.active = true;
		m_loginTextField.Init(new TextFieldControl.delegateOnShow(OnInputShowHandler), new TextFieldControl.delegateOnInput(OnInputHandler));
	}
	

	void Update()
	{
		
	}


	private void OnInputShowHandler(bool bShow, bool isCanceled)
	{
		Debug.Log("[PopupWebLogin] OnInputShowHandler");
		// The field is hidden whether the input was confirmed or canceled.
		if(!bShow)
		{
			m_loginTextField.gameObject.SetActiveRecursively(false);
		}
	}
	private void OnInputHandler(string inputText)
	{
		Debug.Log("[PopupWebLogin] OnInputHandler");
	}
}

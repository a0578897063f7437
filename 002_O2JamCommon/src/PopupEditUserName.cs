/// <summary>
/// Single-field popup that fills its label with the user's nickname on start. When the input
/// keyboard hides, the typed text is copied into the label and the field is closed. getParams
/// returns the field's validity flag followed by the label's set text.
/// </summary>
public class PopupEditUserName : PopupBase
{
	public TextFieldControl m_textfield_Email;

	public FT_Text m_text_Email;

	public override object[] getParams()
	{
		return new object[2]
		{
			m_textfield_Email.isValid(),
			m_text_Email.m_SettedText
		};
	}

	protected override void DoStart()
	{
		base.DoStart();
		m_textfield_Email.Init(OnInputShowHandler, OnInputHandler);
		m_text_Email.SetText(NetworkData.Instance.UserNickname);
	}

	private void OnInputShowHandler(bool bShow, bool isCanceled)
	{
		UnityEngine.Debug.Log("[PopupEmailVerify] OnInputShowHandler");
		if (!bShow)
		{
			m_text_Email.SetText(m_textfield_Email.GetText());
			m_textfield_Email.Close();
		}
	}

	private void OnInputHandler(string inputText)
	{
		UnityEngine.Debug.Log("[PopupEmailVerify] OnInputHandler");
	}
}

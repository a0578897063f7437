/*
 * Password-recovery popup with three input fields (ID, email, password), each mirrored in a label.
 * All three fields share one show handler, so when any keyboard hides, every label is refreshed
 * from its field and every field is closed. The real password is kept in m_strPassword while its
 * label shows asterisks. An empty field shows its localized placeholder instead. getParams returns
 * whether all three fields are valid, then the ID and email label texts, then the stored password.
 */
using UnityEngine;

public class PopupFindPassword : PopupBase
{
	public TextFieldControl m_textfield_ID;

	public TextFieldControl m_textfield_Email;

	public TextFieldControl m_textfield_Password;

	public FT_Text m_text_ID;

	public FT_Text m_text_Email;

	public FT_Text m_text_Password;

	private string m_strPassword = string.Empty;

	public override object[] getParams()
	{
		return new object[4]
		{
			m_textfield_ID.isValid() && m_textfield_Email.isValid() && m_textfield_Password.isValid(),
			m_text_ID.m_SettedText,
			m_text_Email.m_SettedText,
			m_strPassword
		};
	}

	/// <summary>
	/// Appends one asterisk per character of the original to the ref string; for example, "abc"
	/// appends "***", and an empty original appends nothing.
	/// </summary>
	private void HideWord(ref string _strTrans, string _strOri)
	{
		int length = _strOri.Length;
		for (int i = 0; i < length; i++)
		{
			_strTrans += "*";
		}
	}

	/// <summary>
	/// Returns the word when it is non-empty, otherwise the localized string for the ID.
	/// </summary>
	private string GetWord(string _strWord, StringDataEnum.UITEXT _eID)
	{
		if (_strWord != string.Empty)
		{
			return _strWord;
		}
		_strWord = GlobalData.GetString(_eID);
		return _strWord;
	}

	protected override void DoStart()
	{
		base.DoStart();
		m_textfield_ID.Init(OnInputShowHandler, OnInputHandler);
		m_textfield_Email.Init(OnInputShowHandler, OnInputHandler);
		m_textfield_Password.Init(OnInputShowHandler, OnInputHandler);
		m_text_ID.SetText(GetWord(string.Empty, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE));
		m_text_Email.SetText(GetWord(string.Empty, StringDataEnum.UITEXT.TEXTFIELD_SAMPLE_EMAIL));
		m_text_Password.SetText(GetWord(string.Empty, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE));
	}

	private void OnInputShowHandler(bool bShow, bool isCanceled)
	{
		Debug.Log("[PopupSignUp] OnInputShowHandler");
		if (!bShow)
		{
			m_text_ID.SetText(GetWord(m_textfield_ID.GetText(), StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE));
			m_textfield_ID.Close();
			m_text_Email.SetText(GetWord(m_textfield_Email.GetText(), StringDataEnum.UITEXT.TEXTFIELD_SAMPLE_EMAIL));
			m_textfield_Email.Close();
			// Starting from an empty string makes the asterisk count equal the password length,
			// and an empty password leaves it empty so GetWord substitutes the placeholder.
			string _strWord = string.Empty;
			m_strPassword = m_textfield_Password.GetText();
			HideWord(ref _strWord, m_strPassword);
			m_text_Password.SetText(GetWord(_strWord, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE));
			m_textfield_Password.Close();
		}
	}

	private void OnInputHandler(string inputText)
	{
	}
}

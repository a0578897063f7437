/*
 * Login popup with an ID field and a password field, each mirrored in a label that shows a
 * localized placeholder while empty. A stored user name, if present, prefills the ID field and
 * label and is checked at once. Both fields share one show handler; when a keyboard hides, it
 * refreshes the ID label, stores the real password and shows it as asterisks, then closes both
 * fields. getParams returns whether both fields are valid, the ID label text and the stored
 * password.
 */
using UnityEngine;

public class PopupLogin : PopupBase
{
	public TextFieldControl m_IDTextField;

	public TextFieldControl m_PasswordTextField;

	public FT_Text m_IDText;

	public FT_Text m_Password;

	private string m_strPassword = string.Empty;

	public override object[] getParams()
	{
		return new object[3]
		{
			m_IDTextField.isValid() && m_PasswordTextField.isValid(),
			m_IDText.m_SettedText,
			m_strPassword
		};
	}

	/// <summary>
	/// Appends one asterisk per character; for example, a 6-character password appends "******",
	/// and an empty one appends nothing.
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
	/// Returns the word unless it is empty, in which case it returns the localized string for the
	/// ID.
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
		m_IDTextField.Init(OnInputShowHandler, OnInputHandler);
		m_PasswordTextField.Init(OnInputShowHandler, OnInputHandler);
		m_IDText.SetText(GetWord(string.Empty, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE));
		m_Password.SetText(GetWord(string.Empty, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE));
		if (GlobalData.Instance.UserName != string.Empty)
		{
			m_IDTextField.SetText(GlobalData.Instance.UserName);
			m_IDText.SetText(GlobalData.Instance.UserName);
			// Check validates the prefilled ID so getParams can report it valid before any typing.
			m_IDTextField.Check();
		}
	}

	private void OnInputShowHandler(bool bShow, bool isCanceled)
	{
		if (!bShow)
		{
			m_IDText.SetText(GetWord(m_IDTextField.GetText(), StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE));
			// An empty start makes the label show exactly one asterisk per password character, or
			// the placeholder when no password was typed.
			string _strWord = string.Empty;
			m_strPassword = m_PasswordTextField.GetText();
			HideWord(ref _strWord, m_strPassword);
			m_Password.SetText(GetWord(_strWord, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE));
			m_IDTextField.Close();
			m_PasswordTextField.Close();
		}
	}

	private void OnInputHandler(string inputText)
	{
	}
}

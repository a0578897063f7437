/*
 * ID lookup popup with one email field whose label shows a sample-email placeholder until text is
 * entered. Init hides the base title. When the keyboard hides, the label takes the typed text, or
 * the placeholder if the text is empty, and the field closes. getParams returns the field's
 * validity and the label's text.
 */
using UnityEngine;

public class PopupFindID : PopupBase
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

	public override void Init(delegateOnClicked handler)
	{
		base.Init(handler);
		mShowTitle = false;
	}

	protected override void DoStart()
	{
		base.DoStart();
		m_textfield_Email.Init(OnInputShowHandler, OnInputHandler);
		m_text_Email.SetText(GetWord(string.Empty, StringDataEnum.UITEXT.TEXTFIELD_SAMPLE_EMAIL));
	}

	/// <summary>
	/// Empty input yields the localized placeholder for the ID; any other input is returned
	/// unchanged.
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

	private void OnInputShowHandler(bool bShow, bool isCanceled)
	{
		if (!bShow)
		{
			m_text_Email.SetText(GetWord(m_textfield_Email.GetText(), StringDataEnum.UITEXT.TEXTFIELD_SAMPLE_EMAIL));
			m_textfield_Email.Close();
		}
	}

	private void OnInputHandler(string inputText)
	{
	}
}

/*
 * Email entry popup that shows a sample-email placeholder until text is entered. A stored email,
 * if present, prefills both field and label. When the keyboard hides, the label shows the typed
 * text or the placeholder again. getParams reports the field's validity and the label's text.
 */
using UnityEngine;

public class PopupEmailVerify : PopupBase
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

	/// <summary>
	/// Returns the given word unless it is empty, in which case it returns the localized string for
	/// the ID; for example, an empty entry yields the sample-email text.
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
		m_textfield_Email.Init(OnInputShowHandler, OnInputHandler);
		m_text_Email.SetText(GetWord(string.Empty, StringDataEnum.UITEXT.TEXTFIELD_SAMPLE_EMAIL));
		if (GlobalData.Instance.Email != string.Empty)
		{
			m_textfield_Email.SetText(GlobalData.Instance.Email);
			m_text_Email.SetText(GlobalData.Instance.Email);
			// Check runs on the prefilled value so that the field's validity already reflects the
			// stored email before any typing.
			m_textfield_Email.Check();
		}
	}

	private void OnInputShowHandler(bool bShow, bool isCanceled)
	{
		Debug.Log("[PopupEmailVerify] OnInputShowHandler");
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

/*
 * Lets a guest user enter a nickname. Each keystroke is mirrored into a label, and when the input
 * closes the field is validated and its text is written to GlobalData.Instance.UserName. getParams
 * returns the validity flag and the label text.
 */
using UnityEngine;

/// <summary>
/// 게스트 유저의 닉네임 창
/// </summary>
public class PopupNickname : PopupBase
{
	public TextFieldControl m_NicknameTextField;
	public FT_Text m_NicknameText;		
	
	public override object[] getParams()
	{
		object[] aobjectData = new object[2];
	
		aobjectData[0] = m_NicknameTextField.isValid();
		aobjectData[1] = m_NicknameText.m_SettedText;
		
		return aobjectData;
	}
	
	public override void Init(PopupBase.delegateOnClicked handler)
	{
		base.Init(handler);
		mShowTitle = false;
		
		m_NicknameTextField.Init( OnInputShowHandler, OnInputHandler );		
		m_NicknameTextField.Check();
		m_NicknameText.SetText( string.Empty );		
	}
	
	void OnInputShowHandler( bool bShow, bool isCanceled )
	{
		if ( !bShow )
		{
			m_NicknameTextField.Check();			
			GlobalData.Instance.UserName = m_NicknameTextField.GetText();
			m_NicknameTextField.Close();
		}
	}
	
	void OnInputHandler( string inputText )
	{
		m_NicknameText.SetText( inputText );
	}	
}

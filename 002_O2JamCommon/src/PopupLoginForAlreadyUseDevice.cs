/*
 * Collects an ID and password for logging in when the account is already in use on another device.
 * Both input fields share one close handler. That handler copies the ID into a label, keeps the
 * typed password in a private field and shows it masked. getParams then hands the caller a
 * validity flag, the label's ID text and the unmasked password.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 이미 다른 기기에서 같은 계정 사용했을때
/// </summary>
public class PopupLoginForAlreadyUseDevice : PopupBase
{
	public TextFieldControl m_IDTextField;
	public TextFieldControl m_PasswordTextField;
	
	public FT_Text m_IDText;	
	public FT_Text m_Password;
	
	/// <summary>
	/// Unmasked password returned by getParams; the label shows only stars or the placeholder.
	/// </summary>
	private string m_strPassword = string.Empty;
		
	public override object[] getParams()
	{
		object[] aobjectData = new object[3];
	
		aobjectData[0] = m_IDTextField.isValid() && m_PasswordTextField.isValid();
		aobjectData[1] = m_IDText.m_SettedText;
		aobjectData[2] = m_strPassword;
		return aobjectData;
	}
	
	
	/// <summary>
	/// Appends one '*' per character of _strOri, so an empty _strTrans and "abc" yield "***"; an
	/// empty original leaves it empty.
	/// </summary>
	void HideWord( ref string _strTrans, string _strOri )
	{
		int number = _strOri.Length;		
		for ( int i = 0; i < number; i++ )
		{
			_strTrans += "*";
		}
	}
	
	string GetWord( string _strWord, StringDataEnum.UITEXT _eID )
	{
		if ( _strWord != string.Empty )
		{
			return _strWord;
		}
		_strWord = GlobalData.GetString( _eID );
		return _strWord;
	}
	
	
	public override void Init(PopupBase.delegateOnClicked handler)
	{
		base.Init(handler);
		mShowTitle = false;
	}
	protected override void DoStart ()
	{
		base.DoStart ();
		
		m_IDTextField.Init( OnInputShowHandler, OnInputHandler );
		m_PasswordTextField.Init( OnInputShowHandler, OnInputHandler );

		m_IDText.SetText( GetWord( string.Empty, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE ) );
		m_Password.SetText( GetWord( string.Empty, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE ) );
		
		if ( GlobalData.Instance.UserName != string.Empty )
		{
			m_IDTextField.SetText( GlobalData.Instance.UserName );
			m_IDText.SetText( GlobalData.Instance.UserName );
			
			m_IDTextField.Check();
		}
	}
	void OnInputShowHandler( bool bShow, bool isCanceled )
	{
		if ( !bShow )
		{
			m_IDText.SetText( GetWord( m_IDTextField.GetText(), StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE ) );				
			string password = string.Empty;
			
			m_strPassword = m_PasswordTextField.GetText();
			HideWord( ref password, m_strPassword );			
			m_Password.SetText( GetWord( password, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE ) );
			
			m_IDTextField.Close();
			m_PasswordTextField.Close();			
		}
	}
	
	void OnInputHandler( string inputText )
	{		
	}	
}

/*
 * Collects an ID, a password and a password confirmation for sign-up. The three input fields share
 * one close handler that copies the ID into its label, stores both passwords privately and shows
 * starred copies. Empty fields fall back to a localized placeholder. getParams returns a combined
 * validity flag, the ID label text and both raw passwords.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 회원가입
/// </summary>
public class PopupSignUp : PopupBase
{
	public TextFieldControl m_textfield_ID;
	public TextFieldControl m_textfield_Password;
	public TextFieldControl m_textfield_PasswordConfirm;
	
	public FT_Text m_text_ID;
	public FT_Text m_text_Password;
	public FT_Text m_text_PasswordConfirm;	
	
	private string m_strPassword = string.Empty;
	private string m_strPasswordConfirm = string.Empty;
	
	/// <summary>
	/// Index 0 is true only when all three fields are valid. Index 1 is the label's text, which
	/// holds the placeholder rather than an ID when the field was left empty.
	/// </summary>
	public override object[] getParams()
	{
		object[] aobjectData = new object[4];
	
		aobjectData[0] = m_textfield_ID.isValid() && m_textfield_Password.isValid() && m_textfield_PasswordConfirm.isValid();
		aobjectData[1] = m_text_ID.m_SettedText;
		aobjectData[2] = m_strPassword;
		aobjectData[3] = m_strPasswordConfirm;
		
		return aobjectData;
	}
	
	
	void HideWord( ref string _strTrans, string _strOri )
	{
		int number = _strOri.Length;		
		for ( int i = 0; i < number; i++ )
		{
			_strTrans += "*";
		}
	}
	
	/// <summary>
	/// Returns _strWord unless it is empty, in which case it returns the localized string for _eID;
	/// passing string.Empty always yields the placeholder.
	/// </summary>
	string GetWord( string _strWord, StringDataEnum.UITEXT _eID )
	{
		if ( _strWord != string.Empty )
		{
			return _strWord;
		}
		_strWord = GlobalData.GetString( _eID );
		return _strWord;
	}
	
	
	
	
	
	protected override void DoStart ()
	{
		base.DoStart ();
		
		m_textfield_ID.Init( OnInputShowHandler, OnInputHandler );
		m_textfield_Password.Init( OnInputShowHandler, OnInputHandler );
		m_textfield_PasswordConfirm.Init( OnInputShowHandler, OnInputHandler );

		m_text_ID.SetText( GetWord( string.Empty, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE ) );		
		m_text_Password.SetText( GetWord( string.Empty, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE ) );
		m_text_PasswordConfirm.SetText( GetWord( string.Empty, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE ) );
		
		// A stored user name fills in and validates the ID field.
		if ( GlobalData.Instance.UserName != string.Empty )
		{
			m_textfield_ID.SetText( GlobalData.Instance.UserName );
			m_textfield_ID.Check();
			m_text_ID.SetText( GlobalData.Instance.UserName );			
		}
	}
	void OnInputShowHandler( bool bShow, bool isCanceled )
	{
		if ( !bShow )
		{
			m_text_ID.SetText( GetWord( m_textfield_ID.GetText(), StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE ) );				
			
			string password = string.Empty;
			
			m_strPassword = m_textfield_Password.GetText();
			HideWord( ref password, m_strPassword );			
			m_text_Password.SetText( GetWord( password, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE ) );
			
			// The buffer is reset before the confirm field because HideWord appends. Without the
			// reset, a 3-character password and a 4-character confirmation would show 7 stars.
			password = string.Empty;
			
			m_strPasswordConfirm = m_textfield_PasswordConfirm.GetText();
			HideWord( ref password, m_strPasswordConfirm );			
			m_text_PasswordConfirm.SetText( GetWord( password, StringDataEnum.UITEXT.TEXTFIELD_VALID_TYPE ) );
			
			m_textfield_ID.Close();
			m_textfield_Password.Close();
			m_textfield_PasswordConfirm.Close();
		}
		Debug.Log( "Text : " + m_text_ID.m_InitialText + "/" + m_text_Password.m_InitialText + "/" + m_text_PasswordConfirm.m_InitialText );
		Debug.Log( "TextField : " + m_textfield_ID.GetText() );
	}
	
	void OnInputHandler( string inputText )
	{		
	}
}

/*
 * Holds the content of one alert popup: title, up to two text lines, up to two button labels, an
 * optional prefab, text-field settings with their handlers, and parameters supplied by the caller.
 * The enum constructor fills texts and labels from localized strings through GlobalData.GetString,
 * while the string constructor takes them as given. SetParam and GetParam store and return one
 * array that travels with the alert.
 */
using System;

using UnityEngine;

public class AlertData
{
	/// <summary>
	/// Apart from FIND_PASSWORD_CONFIRM's text, EMAIL_NOT_FOUND and FIND_ID, each value is
	/// converted to a StringDataEnum.AlertMsg by name, ignoring case. A new value therefore needs a
	/// matching AlertMsg member, or Enum.Parse throws.
	/// </summary>
	public enum AlertType
	{
		NONE = 0, 
		WELCOME_GUEST_USER, 
		ALREADY_USE_DEVICE, 
		MISMATCH_LOGIN_INFO, 
		VALID_ID, 
		WELCOME_FORMAL_USER, 
		EMAIL_NOT_FOUND, 
		EMailRegisterFinish, 
		FIND_PASSWORD_CONFIRM, 
		FAIL_MAIL_SENDING, 
		SUCCESS_MAIL_SENDING, 
		EMAIL_VERIFY_SENDING, 
		EMAIL_VERIFY_NOT_YET, 
		EMAIL_VERIFY_EXFIRE, 
		EMAIL_VERIFY_FINISH, 
		SIGNUP_CHECK, 
		SIGNUP_COMPLETE, 
		NICKNAME_VALID_DUPLICATE, 
		NICKNAME_VALID_LENGTH, 
		NICKNAME_VALID_CHARACTER, 
		LOGIN_DUPLICATION, 
		FIND_PASSWORD_SUCCESS, 
		FIND_PASSWORD_EMAIL_CONFIRM, 
		INVALID_VERSION, 
		InvalidPassword, 
		AlreadyExistAccount, 
		AlreadyExistsEmail, 
		ExistFormalID, 
		ExistYourUSN, 
		NotCertifyEmail, 
		NotCertifyEmailDiff, 
		NoExistAccount, 
		MismatchInfo, 
		LOGIN_PLZ, 
		PURCHASE_CONFIRM, 
		FIRST_LOGIN_REWARD, 
		DeletedAccount, 
		NotYetConfirmedAccount, 
		FIND_ID
	}

	public string Title = string.Empty;
	public string Text1 = string.Empty;
	public string ButtonText1 = string.Empty;
	public string ButtonText2 = string.Empty;

	/// <summary>
	/// Has no initializer, so it stays null unless the EMAIL_NOT_FOUND case sets it.
	/// </summary>
	public string Text2;

	public GameObject Prefab;	// Alert 대신 Prefab 을 띄운다

	public bool				UseTextField;
	private object[]		mParams;

	public TextFieldControl.delegateOnShow		TextFieldShowHandler;
	public TextFieldControl.delegateOnInput		TextFieldInputHandler;

	public AlertData( AlertType type)
	{
		StringDataEnum.AlertMsg msg;

		switch( type )
		{
		case AlertType.FIND_PASSWORD_CONFIRM:
			msg = (StringDataEnum.AlertMsg)System.Enum.Parse(typeof(StringDataEnum.AlertMsg), type.ToString(), true);
			Text1 = GlobalData.GetString( msg );
			ButtonText1 = GlobalData.GetString( StringDataEnum.UITEXT.OKTEXT );
			ButtonText2 = GlobalData.GetString( StringDataEnum.UITEXT.SEND );
			break;

		case AlertType.EMAIL_NOT_FOUND:
			Text1 = GlobalData.GetString( StringDataEnum.AlertMsg.EMAIL_NOT_FOUND_0 );
			Text2 = GlobalData.GetString( StringDataEnum.AlertMsg.EMAIL_NOT_FOUND_1 );

			ButtonText1 = GlobalData.GetString( StringDataEnum.UITEXT.HOMEPAGE);
			ButtonText2 = GlobalData.GetString( StringDataEnum.UITEXT.OKTEXT);
			break;

		case AlertType.FIND_ID:
			// The localized template receives the stored user name as its first format argument.
			Text1 = string.Format(GlobalData.GetString( StringDataEnum.AlertMsg.FIND_ID ), GlobalData.Instance.UserName);
			
			ButtonText1 = GlobalData.GetString( StringDataEnum.UITEXT.FindPassword);
			ButtonText2 = GlobalData.GetString( StringDataEnum.UITEXT.OKTEXT);
			break;

		// Gives a single OK button; ButtonText2 stays empty and Title stays empty.
		default:
			msg = (StringDataEnum.AlertMsg)System.Enum.Parse(typeof(StringDataEnum.AlertMsg), type.ToString(), true);
			Text1 = GlobalData.GetString( msg );
			ButtonText1 = GlobalData.GetString( StringDataEnum.UITEXT.OKTEXT );
			break;
		}
	}

	public AlertData( string title, string text1, string buttonText1 )
	{
		Title = title;
		Text1 = text1;
		ButtonText1 = buttonText1;
	}

	/// <summary>
	/// Calling this with no arguments stores an empty array, but GetParam returns null if SetParam
	/// was never called.
	/// </summary>
	public void SetParam( params object[]  param  )
	{
		mParams = param;
	}

	public object[] GetParam(  )
	{
		return mParams;
	}
}

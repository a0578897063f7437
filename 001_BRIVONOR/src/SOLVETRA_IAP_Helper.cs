/*
 * Sends in-app purchase commands to the native plugin through the SOLVETRA_NativeBase request
 * methods. A lazily created singleton holds the billing type and the Google Play purchase fields.
 * Each public method builds a request whose first item is an ePBNIAPCommand name, followed by
 * string arguments. Init sends currentBillingType as it stands, so that field must be set before
 * Init is called. Confirm likewise sends mStartId, mSignedData and mSignature as they are at call
 * time.
 */
using UnityEngine;

public class SOLVETRA_IAP_Helper : SOLVETRA_NativeBase {

	static SOLVETRA_IAP_Helper _Instance = null;
	/// <summary>
	/// Created with new on first access and reused afterwards.
	/// </summary>
	public static SOLVETRA_IAP_Helper Instance {
		get {
			if(_Instance == null)
			{
				_Instance = new SOLVETRA_IAP_Helper();
			}
			return _Instance;
		}
	}


	#region --- 빌링타입

	/// <summary>
	/// Init sends the member name (e.g. "GooglePlay"), not its number. It stays None unless game
	/// code sets it.
	/// </summary>
	public	eBillingType	currentBillingType = eBillingType.None;

	public enum eBillingType
	{
		None = 0,
		AppStore = 1,
		GooglePlay = 2,
		TStore = 3,
		AppsPlay = 4,
		Alleh = 5,
		UPlus = 6,
	}

	#endregion
	
	
	
	#region --- extern region 상속받은 pure virtual func

	protected override string GetResultKey()
	{
		return "PBNIAPResult";
	}

	protected override string GetCommandKey()
	{
		return "PBNIAPCommand";
	}

	protected override bool IsValid()
	{
		return true;
	}

	#endregion



	#region --- 커맨드보내기

	/// <summary>
	/// Confirm sends these three values as they are, with mStartId turned into text by ToString.
	/// </summary>
	public int mStartId;
	public string mSignedData;
	public string mSignature;

	public void Confirm()
	{
		Request(MakeRequest(ePBNIAPCommand.GooglePlayConfirm.ToString(),
			mStartId.ToString(),
			 mSignedData,
			 mSignature));

		
	}


	#endregion
	
	
	#region --- Native call for custom

	public void Init()
	{
		LogWrite("Init : ", currentBillingType.ToString());
		
		Request(MakeRequest(ePBNIAPCommand.Init.ToString(), currentBillingType.ToString() ));
	}

	public void IAPRequestPayment(string productId, long usn, long cpparam)
	{
		LogWrite("IAPRequestPayment:{0} / {1}", productId, usn, cpparam);
		
		Request(MakeRequest(ePBNIAPCommand.IAPPayment.ToString(), productId, usn.ToString(), cpparam.ToString()));
	}
	
	public bool IAPCheckPurchase()
	{
		LogWrite("IAPCheckPurchase");
		
		return RequestBool(MakeRequest(ePBNIAPCommand.IAPCheckPurchase.ToString()));
	}
	
	public bool IAPCheckPayment()
	{
		LogWrite("IAPCheckPayment");
		
		return RequestBool(MakeRequest(ePBNIAPCommand.IAPCheckPayment.ToString()));
	}
	
	public void IAPPaymentClear()
	{
		LogWrite("IAPPaymentClear");
		
		Request(MakeRequest(ePBNIAPCommand.IAPPaymentClear.ToString()));
	}
	
	public void IAPPaymentRequestGC(string[] args)
	{
		LogWrite("IAPPaymentRequestGC");
		
		Request(MakeRequest(ePBNIAPCommand.IAPPaymentRequestGC.ToString(), args));
	}


	/// <summary>
	/// Requests carry these names through ToString, so renaming a member changes the command string
	/// sent, while the numbers are never sent.
	/// </summary>
	private enum		ePBNIAPCommand
	{
		Init = 0,
		GooglePlayConfirm = 1,
		IAPPayment = 2,
		IAPCheckPurchase = 3,
		IAPCheckPayment = 4,
		IAPPaymentClear = 5,
		IAPPaymentRequestGC = 6
	}
	
	#endregion

}

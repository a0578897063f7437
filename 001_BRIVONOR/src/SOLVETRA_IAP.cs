/*
 * Turns in-app purchase result packets into typed callbacks for game code. Each Trigger method
 * reads fields by position from one message string with ParseTo, logs them, and calls the matching
 * static delegate if one is registered. Most receipt handlers then fire
 * delegateOnAllPurchaseCompleted as a shared completion signal. The Tstore handler fires it only
 * when the state field is "2", and the China-market handlers never fire it. The ChinaMobile and
 * China360 handlers defer delivery by three seconds through the delayTime coroutine, which calls
 * whatever delayFunc holds when the wait ends.
 */
using UnityEngine;
using System.Collections;

public class SOLVETRA_IAP : SOLVETRA_NativeCallbackBase {

	public delegate void OnPurchaseCompleted();
	/// <summary>
	/// Shared completion signal. The Google Play, generic, Olleh and Appsplay receipt handlers call
	/// it after their own delegate, and the Tstore handler calls it only for state "2", so one
	/// registration here runs once per qualifying receipt.
	/// </summary>
	public static OnPurchaseCompleted delegateOnAllPurchaseCompleted = null;

	#region --- Delegate

	public delegate void IAPEvent (int eventIndex, string productId);
	/// <summary>
	/// Handlers get the raw integer, not the enum, so compare it with eInAppPurchaseEvent values
	/// cast to int.
	/// </summary>
	public static IAPEvent OnIAPEvent;

	public delegate void IAPPaymentReceiptEventWithGooglePlay(int startId, string signedData, string signature);
	public static IAPPaymentReceiptEventWithGooglePlay OnIAPPaymentReceiptEventWithGooglePlay;

	public delegate void IAPPaymentReceiptEvent(string productId, string transactionId, string receiptUTF8Str, bool isRestore);
	public static IAPPaymentReceiptEvent OnIAPPaymentReceiptEvent;

	public delegate void IAPPaymentTstoreReceiptEvent(string purchase_time,string tid, string state, long transaction_idx);
	public static IAPPaymentTstoreReceiptEvent OnIAPPaymentTstoreReceiptEvent;

	public delegate void IAPPaymentOllehReceiptEvent(string appID, string productID, string tr_id, string currentTime);
	public static IAPPaymentOllehReceiptEvent OnIAPPaymentOllehReceiptEvent;

	public delegate void IAPPaymentAppsplayReceiptEvent(string iid, string purchaseType, string purchaseDeviceID, string orderID, string deviceIDList, string publicKey, string currentTime);
	public static IAPPaymentAppsplayReceiptEvent OnIAPPaymentAppsplayReceiptEvent;

	public delegate void IAPPaymentChina91MarketReceiptEvent(int responseCode, long uin, string ErrDesc, string ErrorCode, string OrderSerial);
	public static IAPPaymentChina91MarketReceiptEvent OnIAPPaymentChina91MarketReceiptEvent;

	public static long cpParam;

	public delegate void IAPPaymentChinaMobileReceipt(string resultcode,string billingindex,string obj,string cpparam);
	public static IAPPaymentChinaMobileReceipt OnIAPPaymentChinaMobileReceiptEvent;

	public delegate void IAPPaymentChinaAlipayReceipt(string partner,string seller,string trade_idx,string body);
	public static IAPPaymentChinaAlipayReceipt OnIAPPaymentChinaAlipayReceiptEvent;

	public delegate void IAPPaymentChina360Receipt(string qhopensdk_appkey,string qhopensdk_privatekey,string orderID,string productName,string body,string price);
	public static IAPPaymentChina360Receipt OnIAPPaymentChina360ReceiptEvent;

	#endregion


	#region --- eInAppPurchaseEvent

	/// <summary>
	/// TriggerIAPEvent casts the parsed integer straight to this enum, so renumbering a member
	/// changes which event a packet maps to. An index with no member still casts, and it logs as a
	/// bare number.
	/// </summary>
	public enum eInAppPurchaseEvent {
		eIAPSuccess = 0,					// 구매 성공
		eIAPInvalidArguments = 1,			// 인자가 올바르지 않음
		eIAPCannotMakePayments = 2,			// 구매를 할 수 없는 상태
		eIAPTransactionFailed = 3,			// 구매에 실패
		eIAPTransactionCanceled = 4,		// 구매를 취소
		eIAPRequestProductFailed = 5,		// 구매 정보 오류
		eIAPPaymentProgressing = 6,			// 결제 처리중
	}

	#endregion


	#region --- 전달받은 결제 콜백 호출하기

	private void TriggerIAPEvent(string msg){

		// Position 0 is the event index and position 1 the product id. The fallback given for the
		// index is eIAPSuccess (0), so a packet lacking that field is reported as success.
		int eventIndex = ParseTo<int>(0, msg, (int) eInAppPurchaseEvent.eIAPSuccess);
		string productId = ParseTo<string>(1, msg, string.Empty);

		eInAppPurchaseEvent iapEvent = (eInAppPurchaseEvent) eventIndex;
		LogWrite("TriggerIAPEvent : {0}/{1}", iapEvent.ToString(), productId);


		if(OnIAPEvent != null)
		{
			OnIAPEvent (eventIndex, productId);
		}
	}

	/// <summary>
	/// Positions are 0 startId, 1 signed data, 2 signature. The completion delegate runs after the
	/// store delegate, and it runs even when no store delegate is registered.
	/// </summary>
	private void TriggerIAPPaymentReceiptWithGooglePlay(string msg){

		int startId = ParseTo<int>(0, msg, 0);
		string signedData = ParseTo<string>(1, msg, string.Empty);
		string signature = ParseTo<string>(2, msg, string.Empty);

		LogWrite("TriggerIAPPaymentReceiptWithGooglePlay : {0},{1}", signedData, signature);

		if(OnIAPPaymentReceiptEventWithGooglePlay != null)
		{
			OnIAPPaymentReceiptEventWithGooglePlay(startId, signedData, signature);
		} 
		else
		{
			Debug.Log("OnIAPPaymentReceiptEventWithGooglePlay is null!!!");
		}

		if(delegateOnAllPurchaseCompleted != null)
		{
			delegateOnAllPurchaseCompleted();
		}
				
	}

	/// <summary>
	/// Positions 0-3 are product id, transaction id, receipt text and a restore flag that falls
	/// back to false. Restores fire the completion delegate just like new purchases.
	/// </summary>
	private void TriggerIAPPaymentReceipt(string msg){

		string productId = ParseTo<string>(0, msg, string.Empty);
		string transactionId = ParseTo<string>(1, msg, string.Empty);

		string receiptUTF8Str = ParseTo<string>(2, msg, string.Empty);
		bool isRestore = ParseTo<bool>(3, msg, false);

		LogWrite("TriggerIAPPaymentReceipt : {0},{1},{2}", productId, transactionId, isRestore);

		if(OnIAPPaymentReceiptEvent != null)
		{
			OnIAPPaymentReceiptEvent(productId, transactionId, receiptUTF8Str, isRestore);
		} 
		else
		{
			Debug.Log("OnIAPPaymentReceiptEvent is null!!!");
		}

		if(delegateOnAllPurchaseCompleted != null)
		{
			delegateOnAllPurchaseCompleted();
		}
	}

	/// <summary>
	/// Positions 0-3 are purchase time, tid, state and transaction_idx, the last parsed as a long
	/// with fallback 0.
	/// </summary>
	private void TriggerIAPPaymentTstoreReceipt(string msg)
	{
		string purchase_time = ParseTo<string>(0, msg, string.Empty);
		string tid 			 = ParseTo<string>(1, msg, string.Empty);
		string state 		 = ParseTo<string>(2, msg, string.Empty);
		long transaction_idx  = ParseTo<long>(3, msg, 0);

		LogWrite("TriggerIAPPaymentTstoreReceipt : {0}, {1}, {2}, {3}", purchase_time, tid, state, transaction_idx);
		Debug.Log("TriggerIAPPaymentTstoreReceipt");

		if(OnIAPPaymentTstoreReceiptEvent != null)
		{
			OnIAPPaymentTstoreReceiptEvent(purchase_time, tid, state, transaction_idx);
		} 
		else
		{
			Debug.Log("OnIAPPaymentTstoreReceiptEvent is null!!!");
		}

		// Only state "2" signals completion. Any other state, including the empty fallback, still
		// reaches the Tstore delegate but not delegateOnAllPurchaseCompleted.
		if(delegateOnAllPurchaseCompleted != null && state.Equals("2"))
		{
			delegateOnAllPurchaseCompleted();
		}
	}

	/// <summary>
	/// Four string fields in order, passed through unchanged, then the completion delegate.
	/// </summary>
	private void TriggerIAPPaymentOllehReceipt(string msg)
	{
		string appID = ParseTo<string>(0, msg, string.Empty);
		string productID = ParseTo<string>(1, msg, string.Empty);
		string tr_id = ParseTo<string>(2, msg, string.Empty);
		string currentTime = ParseTo<string>(3, msg, string.Empty);

		LogWrite("TriggerIAPPaymentOllehReceipt : {0}, {1}, {2}, {3}",appID, productID, tr_id, currentTime);

		if(OnIAPPaymentOllehReceiptEvent != null)
		{
			OnIAPPaymentOllehReceiptEvent(appID, productID, tr_id, currentTime);
		}
		else
		{
			Debug.Log("TriggerIAPPaymentOllehReceipt is null!!!");
		}

		if(delegateOnAllPurchaseCompleted != null)
		{
			delegateOnAllPurchaseCompleted();
		}
	}

	/// <summary>
	/// Seven string fields at positions 0-6 are handed over unchanged, in the same order as the
	/// delegate's parameters.
	/// </summary>
	private void TriggerIAPPaymentAppsplayReceipt(string msg)
	{
		string iid = ParseTo<string>(0, msg, string.Empty);
		string purchaseType = ParseTo<string>(1, msg, string.Empty);
		string purchaseDeviceID = ParseTo<string>(2, msg, string.Empty);
		string orderID = ParseTo<string>(3, msg, string.Empty);
		string deviceIDList = ParseTo<string>(4, msg, string.Empty);
		string publicKey = ParseTo<string>(5, msg, string.Empty);
		string currentTime = ParseTo<string>(6, msg, string.Empty);

		LogWrite("TriggerIAPPaymentAppsplayReceipt : {0}, {1}, {2}, {3}, {4}, {5}, {6}",iid, purchaseType, purchaseDeviceID, orderID, deviceIDList,publicKey,currentTime);

		if(OnIAPPaymentAppsplayReceiptEvent != null)
		{
			OnIAPPaymentAppsplayReceiptEvent(iid, purchaseType, purchaseDeviceID, orderID, deviceIDList,publicKey,currentTime);
		}
		else
		{
			Debug.Log("OnIAPPaymentAppsplayReceiptEvent is null!!!");
		}

		if(delegateOnAllPurchaseCompleted != null)
		{
			delegateOnAllPurchaseCompleted();
		}		
	}

	/// <summary>
	/// Logs the raw packet, then delivers the response code, uin as a long, error description,
	/// error code and order serial. No completion delegate is fired.
	/// </summary>
	private void TriggerIAPPaymentChina91MarketReceipt(string msg)
	{
		Debug.Log("TriggerIAPPaymentChina91MarketReceipt packet : " + msg);
		int responseCode = ParseTo<int> (0,msg,0);
		long uin = ParseTo<long> (1,msg,0L);
		string ErrDesc = ParseTo<string> (2,msg,string.Empty);
		string ErrorCode = ParseTo<string> (3,msg,string.Empty);
		string OrderSerial = ParseTo<string> (4,msg,string.Empty);

		if(OnIAPPaymentChina91MarketReceiptEvent != null)
		{
			OnIAPPaymentChina91MarketReceiptEvent(responseCode,uin,ErrDesc,ErrorCode,OrderSerial);
		}
		else
		{
			Debug.Log("TriggerIAPPaymentChina91MarketReceipt is null!!!");
		}
	}

	private delegate void DelayTimeFuntion(string packet);

	/// <summary>
	/// Set just before delayTime starts and read when its wait ends. Both deferred handlers write
	/// this one field, so the send method that runs is whichever was stored last.
	/// </summary>
	private DelayTimeFuntion delayFunc;

	/// <summary>
	/// Starting a coroutine by name allows exactly one argument, which is how packet reaches
	/// delayTime and then ChinaMobileSend.
	/// </summary>
	private void TriggerIAPPaymentChinaMobileReceipt(string packet)
	{
		//로딩바를 띄우고 3초 뒤에 결제콜백을 호출한다.
		SOLVETRA_NativeViewHelper.Instance.ShowLoadingView();
		delayFunc = ChinaMobileSend;
		StartCoroutine("delayTime",packet);
	}

	/// <summary>
	/// Reads four string fields. It runs after the three-second wait and does not fire the
	/// completion delegate.
	/// </summary>
	private void ChinaMobileSend(string msg)
	{
		string resultcode = ParseTo<string> (0,msg,string.Empty);
		string billingindex = ParseTo<string> (1,msg,string.Empty);
		string obj  = ParseTo<string> (2,msg,string.Empty);
		string cpparam = ParseTo<string> (3,msg,string.Empty);

		if(OnIAPPaymentChinaMobileReceiptEvent != null)
		{
			OnIAPPaymentChinaMobileReceiptEvent(resultcode,billingindex,obj,cpparam);
		}
	}

	/// <summary>
	/// Reads four string fields after logging the raw packet. There is no delay and no completion
	/// delegate.
	/// </summary>
	private void TriggerIAPPaymentChinaAlipayReceipt(string msg)
	{
		Debug.Log("TriggerIAPPaymentChinaAlipayReceipt packet : " + msg);
		string partner = ParseTo<string> (0,msg,string.Empty);
		string seller = ParseTo<string> (1,msg,string.Empty);
		string trade_idx = ParseTo<string> (2,msg,string.Empty);
		string body = ParseTo<string> (3,msg,string.Empty);
		
		if(OnIAPPaymentChinaAlipayReceiptEvent != null)
		{
			OnIAPPaymentChinaAlipayReceiptEvent(partner,seller,trade_idx,body);
		}
	}

	/// <summary>
	/// Same three-second deferral as the ChinaMobile path, but without the loading view.
	/// </summary>
	private void TriggerIAPPaymentChina360Receipt(string packet)
	{
		Debug.Log("TriggerIAPPaymentChinaMobileReceipt packet received");
		delayFunc = China360Send;
		StartCoroutine("delayTime",packet);
	}

	private void China360Send(string msg)
	{
		Debug.Log("TriggerIAPPaymentChinaAlipayReceipt packet received");
		string qhopensdk_appkey = ParseTo<string> (0,msg,string.Empty);
		string qhopensdk_privatekey = ParseTo<string> (1,msg,string.Empty);
		string orderID = ParseTo<string> (2,msg,string.Empty);
		string productName = ParseTo<string> (3,msg,string.Empty);
		string body = ParseTo<string> (4,msg,string.Empty);
		string price = ParseTo<string> (5,msg,string.Empty);
		// productName becomes name|body|price; for example "Gem", "Pack" and "6" give
		// "Gem|Pack|6". body and price are still passed separately as well.
		productName = productName + "|" + body + "|" + price;
		if(OnIAPPaymentChina360ReceiptEvent != null)
		{
			OnIAPPaymentChina360ReceiptEvent(qhopensdk_appkey,qhopensdk_privatekey,orderID,productName,body,price);
		}
	}
	/// <summary>
	/// WaitForSeconds counts scaled time, so while Time.timeScale is 0 the deferred send does not
	/// happen.
	/// </summary>
	IEnumerator delayTime(string packet)
	{
		yield return new WaitForSeconds(3);
		delayFunc(packet);
	}
	#endregion

}

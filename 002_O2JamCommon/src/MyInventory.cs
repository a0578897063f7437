/*
 * Manages the user's inventory panel, which is a music list and a ticket view. The three-argument
 * ScreenInOut records which sub panel is current, and the two-argument overload reads that choice
 * back. Init must run before any paging, because the music list only calls back into
 * FirstRequestMusicList and RequestMusicList after Init hands it those delegates. Page requests go
 * out as C2G_PurchaseInventory and return through RequestPurchaseInventoryAck; mRequestEnable
 * links the two, so an empty page stops further sends. While the component is enabled, a coroutine
 * redraws the ticket countdown texts from NetworkData every 10 seconds.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// @class MyInventory
/// @brief ŔŻŔú °łŔÎŔÇ Ŕé°í Á¤ş¸.
/// @date 2012/12/20
/// @sa ContentsPanelBase.cs
/// @sa MyInfoListItemBase.cs
/// @sa MyInventoryListBase.cs
/// @bug ľřŔ˝.
/// @warning ľřŔ˝.
/// </summary>
public class MyInventory : UnityBehaviour{

	/// @brief Ŕé°í ż©şÎ.
	public UnityEngine.GameObject musicGameObject;
	/// @brief »óĹÂ Ľö·® »őłľ.
	public UnityEngine.GameObject ticketGameObject;
	/// @brief Ŕé°í »óĹÂ(»ő łëąé Ć÷ÇÔ).
	public FT_Text remainTimeText;
	/// @brief freeTimeText°ˇ ş¸ż©Áö´Â ±¸°čżˇ ĽłÁ¤µÇÁ¤ şŻĽö.
	public FT_Text freeTimeText;
	/// @brief ş¸ŔŻ ŔÎşłĹä¸® ľřŔ˝...ł»°ˇ ŔÍĽúÇŃ ş¸ŔŻŔÎşĄĹä¸® ľřŔ˝.
	public FT_Text m_NoMusicText;

	/// @brief ë¬śě±¸ ¸®˝şĆ®.
	public InventoryMusicList m_MusicListForPurchase;

	/// @brief ŔŻŔú Á¤ş¸ ÇĎ´Ă·Î.
	private UnityEngine.Vector3 mDefPosition = UnityEngine.Vector3.zero;
	/// @brief Ŕ©¸Ě°íÄÚµĺżˇ łŻ¸˛. FirstRequestż¬µż.
	private bool mRequestEnable = true;
	/// @brief ŔÎşĄĹä¸® żˇ äÂľî˛öĂŚ¸Ó˝şłÝŔÇ Č°ľşČ­.
	private GlobalEnum.SubMenus m_currentSubMenu = GlobalEnum.SubMenus.INVENTORY_Music;
	/// @brief ·Łżő˝ş ĆŰÁöľî˛÷ ¸ÓÁř°°Ŕ˝.
	private TimeSpan remainTicketTime = new TimeSpan(0);
	/// @brief simple string.
	private string remainTicketString = string.Empty; 


	#region inherit Function

	/// <summary>
	/// @brief MyInventory Array ĘÊ±â »ýĽşŔ» ŔŻąöŔÇ ·Î˝ş, ľ÷µĄŔĚĆ®˝Ă°Ł, »Ôł»±â ąöĆ° evt listener ż¬°á.
	/// </summary>
	public void Init()
	{
		// Hands the list its first-request, per-container request and album callbacks, plus the
		// shared list pool from GUI_Main.
		m_MusicListForPurchase.Initialize(new InventoryMusicList.delegateFirstRequest(FirstRequestMusicList), new InventoryMusicList.delegateRequestList(RequestMusicList), new InventoryMusicList.delegateOnAlbumSelected(OnAlbumSelected), GUI_Main.Instance.m_InventoryMusicListPool);
	}

	/// <summary>
	/// @brief ë¬śě±¸ ¸®˝şĆ® ·ÎłŞżŔ±â.
	/// </summary>
	public void Close()
	{
		m_MusicListForPurchase.Deactive();
	}
	
	/// <summary>
	/// @brief ŔŻŔúŔÇ Ŕé°í ČŁĂâ ˝Ă ¸ÇµéŔÇ ĽĽşÎ¸Ţ´ş(OnMainMenuSelected)żˇĽ­ ł»şÎŔűŔ¸·Î »ç¿ëµĘ.
	/// </summary>
	/// <param name="screenIn">ş¸ŔĚ±â & ľČşŇ ż©şÎ.</param>
	/// <param name="bLeft">ľĆ·ˇ or Ŕ§ ż©şÎ.</param>
	public void ScreenInOut(bool screenIn, bool bLeft)
	{
		EZAnimation.CompletionDelegate onComplete = null;
		if(screenIn)
		{
			// The position is captured only on screen-in; it is the animation origin, and the
			// completion callbacks restore it.
			mDefPosition = transform.position;
			onComplete = OnActiveAnimEnd;
		}
		else
		{
			onComplete = OnDeactiveAnimEnd;
		}

		
		// The root's active flag follows screenIn before the slide starts; the slide-out
		// completion later deactivates the whole tree recursively.
		gameObject.active = screenIn;
		GameObject targetObject;
		// Any sub menu other than Music animates the ticket object.
		if(m_currentSubMenu == GlobalEnum.SubMenus.INVENTORY_Music)	targetObject = musicGameObject;
		else																	targetObject = ticketGameObject;
		
		// Portrait slides along the first axis argument and landscape along the second; bLeft
		// gives -1, otherwise 1. This overload moves CONTENT_SIZE, half the distance of the
		// three-argument overload.
		if(GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
			AnimateScreenInOut.Do(targetObject, bLeft ? -1 : 1, 0, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0, null, onComplete);
		else
			AnimateScreenInOut.Do(targetObject, 0, bLeft ? -1 : 1, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0, null, onComplete);

	}
	
	/// <summary>
	/// @brief Č­¸é ŔüČŻżŠşÎ.+ŔŻŔúŔÇ °łŔÎ °í¸đ ŔÎşĄĹä¸®ŔÇ Č°ľşČ­ osm.
	/// </summary>
	/// <param name="screenIn">ş¸ŔĚ±â ¶Ç´Â ľČşŇ ż©şÎ</param>
	/// <param name="bLeft">ÁÂżě ¶Ç´Â »óÇĎ.</param>
	/// <param name="subMenu">ŔŻŔúŔÇ °łŔÎ ŔÎşĄĹä¸®ŔÇ Č°ľşČ­.</param>
	public void ScreenInOut(bool screenIn, bool bLeft, GlobalEnum.SubMenus subMenu)
	{
		EZAnimation.CompletionDelegate onComplete = null;
		GameObject targetObject = null;

		//ŔŢijŔŚ..ľ÷µĄŔĚĆ®..........
		if(screenIn)
		{
			// Only screen-in changes the current sub menu, so a later screen-out or two-argument
			// call reuses it.
			m_currentSubMenu = subMenu;
			
			mDefPosition = transform.position;
			switch(m_currentSubMenu)
			{
			case GlobalEnum.SubMenus.INVENTORY_Music:
				targetObject = musicGameObject;
				// Music hides the ticket view and activates the music list after the slide; Ticket
				// hides the music view, shows tickets, and deactivates the music list instead.
				ticketGameObject.SetActiveRecursively(false);
				onComplete = OnActiveAnimEnd;
				break;
			case GlobalEnum.SubMenus.INVENTORY_Ticket:
				targetObject = ticketGameObject;
				musicGameObject.SetActiveRecursively(false);
				ticketGameObject.SetActiveRecursively(true);
				onComplete = OnActiveTicketAnimEnd;
				break;
			}
		}
		else
		{
			// On screen-out, the empty-list message is hidden before the panel slides away.
			m_NoMusicText.gameObject.SetActiveRecursively(false);
			onComplete = OnDeactiveAnimEnd;
		}
		
		if(GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
			AnimateScreenInOut.Do(targetObject, bLeft ? -1 : 1, 0, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE * 2, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0, null, onComplete);
		else
			AnimateScreenInOut.Do(targetObject, 0, bLeft ? -1 : 1, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE * 2, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0, null, onComplete);

	}
	
	#endregion
	#region private function
	void OnActiveAnimEnd(EZAnimation anim)
	{
		// The purchase list is activated only after the slide finishes, not when it starts.
		m_MusicListForPurchase.Active();
	}
	void OnDeactiveAnimEnd(EZAnimation anim)
	{
		gameObject.SetActiveRecursively(false);
		// Resets the panel to the position captured at screen-in, so the next slide starts from
		// the same origin.
		transform.position = mDefPosition;
		m_MusicListForPurchase.Deactive();
	}
	
	void OnActiveTicketAnimEnd(EZAnimation anim)
	{
		transform.position = mDefPosition;
		
		m_MusicListForPurchase.Deactive();
	}
	
	void OnChangeDeviceClicked(IUIObject obj)
	{
	}


	#endregion

	#region Music Inventory List
	
	/// <summary>
	/// @brief ŔçżäĂ»
	/// </summary>
	void FirstRequestMusicList()
	{
		Debug.Log("FirstRequestMusicList");
		// Re-enables sending before the first two pages go out, since an earlier empty ack may
		// have turned it off.
		mRequestEnable = true;		
		RequestMusicList(0); 
		RequestMusicList(1);
	}
	void RequestMusicList(int containerIndex)
	{
		// Container indices are zero-based and pages one-based. Example: with index 2 and
		// ContainerCount 4, page is 3; 4 > 3 re-enables sending before the request.
		int page = containerIndex + 1;
		Debug.Log("MusicList.ContainerCount - : <" + m_MusicListForPurchase.ContainerCount + "> Page - : <" + page + ">");
		if((m_MusicListForPurchase.ContainerCount) > page){
			mRequestEnable = true;
			}
		RequestMusicListDatabase(page);

	}

	void RequestMusicListDatabase(int page)
	{
		// When an empty ack has cleared the flag, no packet is sent.
		if (mRequestEnable == false) return;
	
		C2G_PurchaseInventory _Packet = new C2G_PurchaseInventory();
		// The cast keeps only the low byte, so page 256 would be sent as 0.
		_Packet.page = (byte)page;

		BRIVONOR.Singleton<Network>.Instance.SendPacket(_Packet);
	}
	

	/// <summary>
	/// @brief ={czChart.cpp -> GUIMusicInventory Delegate}
	/// </summary>
	/// <param name="_infMusic">äÂľî˛öĂŚ¸Ó˝şłÝ </param>
	void OnAlbumSelected(AddMusicInfo _infMusic, Vector3 position)
	{
	}
	#endregion
	#region packet hdr

	/// <summary>
	/// @brief ĆĐĹ¶ żäĂ». G2C_PurchaseInventoryAck ¸¸µé°í G2C_GetRefreshedMyInfoAckżÍ şŻ°ć°ˇ´É? żř˝Ă.˝ĂĆ©...~
	/// </summary>
	public void RequestPurchaseInventoryAck(G2C_PurchaseInventoryAck packet)
	{
		// A non-empty page is appended under its page number. An empty page blocks further
		// requests, and if it is page 1 the list is shown as empty.
		if(packet.list.Count > 0)
		{

			m_MusicListForPurchase.AddMusicList(packet.page, packet.list, true);
		}		
		else
		{
			mRequestEnable = false;
			Debug.Log(" mRequestEnable - " + mRequestEnable);
			if(packet.page == 1){
				m_MusicListForPurchase.EmptyMusicList();
			}
		
		}
	}

#endregion

	#region Packet Send Data
	void OnStoreClick()
	{
		GUI_Main.Instance.ActiveStoreGUI(GlobalEnum.MainMenus.STORE_Item, GlobalEnum.SubMenus.None);
	}
	#endregion
	/// <summary>
	/// @brief ·Łżő˝ş ĆŰÁöľî˛÷ ¸ÓÁř°°Ŕ˝.
	/// </summary>

	public void UpdateTicket()
	{
		//Č»˛˛»ç ˝Ă°Ł. ľ÷µĄŔĚĆ®
		
		Debug.LogWarning("************************************************");
		Debug.LogWarning(BRIVONOR.Singleton<NetworkData>.Instance.FreeTicketAt.ToString());
		Debug.LogWarning(BRIVONOR.Singleton<NetworkData>.Instance.TicketExpiredAt.ToString());
		Debug.LogWarning(BRIVONOR.Singleton<NetworkData>.Instance.ServerTime.ToString());
		
		// NetworkData.TimeDifference is client time minus server time at the last refresh, so
		// remaining time is the expiry minus the estimated server now. Example: expiry at 12:00,
		// client 11:00, difference +0:30 gives an estimated server now of 10:30, so 1:30 remains
		// and the text reads "1HOUR 30MINUTE".
		if(BRIVONOR.Singleton<NetworkData>.Instance.TicketExpiredAt >= BRIVONOR.Singleton<NetworkData>.Instance.ServerTime)
		{
			remainTicketTime =
				BRIVONOR.Singleton<NetworkData>.Instance.TicketExpiredAt 
					- DateTime.Now + BRIVONOR.Singleton<NetworkData>.Instance.TimeDifference;

				// Zero parts are omitted and seconds are ignored, so under one minute, or a
				// negative span, leaves the text empty.
				remainTicketString = string.Empty;
			if(remainTicketTime.Days > 0) 			{	remainTicketString += remainTicketTime.Days.ToString();		remainTicketString += "DAY ";	}
			if(remainTicketTime.Hours > 0)			{	remainTicketString += remainTicketTime.Hours.ToString();	remainTicketString += "HOUR ";	}
			if(remainTicketTime.Minutes > 0)		{	remainTicketString += remainTicketTime.Minutes.ToString();	remainTicketString += "MINUTE";	}
			
			if(remainTimeText != null)		remainTimeText.SetText(remainTicketString);
		}
		
		// Does the same for the free ticket and writes to freeTimeText, reusing the same span and
		// string fields.
		if(BRIVONOR.Singleton<NetworkData>.Instance.FreeTicketAt >= BRIVONOR.Singleton<NetworkData>.Instance.ServerTime)
		{
			remainTicketTime =
					BRIVONOR.Singleton<NetworkData>.Instance.FreeTicketAt 
					- DateTime.Now + BRIVONOR.Singleton<NetworkData>.Instance.TimeDifference;		
			
			remainTicketString = string.Empty;
			if(remainTicketTime.Days > 0){			remainTicketString += remainTicketTime.Days.ToString();		remainTicketString += "DAY ";}
			if(remainTicketTime.Hours > 0){			remainTicketString += remainTicketTime.Hours.ToString();	remainTicketString += "HOUR ";}
			if(remainTicketTime.Minutes > 0){		remainTicketString += remainTicketTime.Minutes.ToString();	remainTicketString += "MINUTE";}
			
			if(freeTimeText != null)		freeTimeText.SetText(remainTicketString);
		}
	}
	
	protected override void DoOnEnable()
	{
		// The countdown runs only while this component is enabled.
		StartTimer();
	}
	protected override void DoOnDisable()
	{
		StopTimer();
	}
	void StartTimer()
	{
		// The coroutine is started by name so that StopTimer can stop it by the same name.
		StartCoroutine("_UpdateTicketRemainTime");
	}
	void StopTimer()
	{
		StopCoroutine("_UpdateTicketRemainTime");
	}
	
	IEnumerator _UpdateTicketRemainTime()
	{		
		while(true)
		{
			// The first tick comes 10 seconds after enabling; an immediate update comes only from
			// an outside UpdateTicket call.
			yield return new WaitForSeconds(10.0f);
			UpdateTicket();
		}
	}
}

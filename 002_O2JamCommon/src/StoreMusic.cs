/*
 * Music shop tab. A paged StoreMusicList asks the server for purchasable songs by purchase type or
 * by search keyword, shows the replies, and runs the buy flow. The list calls back into
 * FirstRequestMusicList, RequestMusicList and OnAlbumSelected, while StoreContents forwards the
 * three ack packets. m_ePurchaseType decides which request packet is built. mRequestEnable gates
 * page requests: an empty reply turns it off until a refresh, a new first request or a large
 * enough container count turns it back on. When the player cannot afford a song, the alert can
 * hand control to the handler given to Init.
 */
using UnityEngine;

public class StoreMusic : UnityBehaviour
{
	/// <summary>
	/// Receives the selected song's purchase_type byte.
	/// </summary>
	public delegate void delegateOnPurchasePointAndGemClick(byte _byPurchaseType);

	public StoreMusicList m_MusicListForPurchase;

	private GlobalEnum.StorePurchaseType m_ePurchaseType;

	public TextFieldControl m_SearchTextField;

	private string m_SearchText;

	private AddMusicInfo m_SelectMusicInfo;

	private delegateOnPurchasePointAndGemClick OnPurchasePointAndGemClickHandler;

	/// <summary>
	/// Cleared by an empty list reply. While it is false, RequestMusicListDatabase sends nothing.
	/// </summary>
	private bool mRequestEnable = true;

	private Vector3 mDefPosition = Vector3.zero;

	public void Init(delegateOnPurchasePointAndGemClick _OnPurchasePointAndGemClickHandler)
	{
		OnPurchasePointAndGemClickHandler = _OnPurchasePointAndGemClickHandler;
		// Must run before the list is used, since it wires the list's callbacks and item pool.
		m_MusicListForPurchase.Initialize(FirstRequestMusicList, RequestMusicList, OnAlbumSelected, GUI_Main.Instance.m_StoreMusicListPool);
		mDefPosition = base.transform.position;
	}

	public void Close()
	{
		m_MusicListForPurchase.Deactive();
	}

	public void RequestPurchaseType(GlobalEnum.StorePurchaseType _ePurchaseType)
	{
		m_ePurchaseType = _ePurchaseType;
		// Re-enables requests and then refreshes, so any requests the list sends use the new type.
		mRequestEnable = true;
		m_MusicListForPurchase.Refresh();
	}

	public void RequestSearch()
	{
		if (!m_SearchTextField.gameObject.active)
		{
			m_SearchTextField.gameObject.SetActiveRecursively(true);
		}
		m_ePurchaseType = GlobalEnum.StorePurchaseType.Search;
		// Clears the list for a search and blocks input until OnKeyboardShowHandler sees the
		// keyboard close.
		m_MusicListForPurchase.RefreshForSearch(false);
		GUI_Main.Instance.BlockInput(true, false, true);
		m_SearchText = string.Empty;
		m_SearchTextField.Init(OnKeyboardShowHandler, OnKeyboardInputHandler);
		m_SearchTextField.SetFocus();
	}

	public void ScreenInOut(bool screenIn, bool bLeft, GlobalEnum.SubMenus _eSubMenu)
	{
		EZAnimation.CompletionDelegate onFinishDelegate = null;
		if (screenIn)
		{
			onFinishDelegate = OnActiveAnimEnd;
		}
		else
		{
			onFinishDelegate = OnDeactiveAnimEnd;
		}
		base.gameObject.active = screenIn;
		// Resets to Point on every call, entering or leaving, so a gem or search filter does not
		// carry across a tab switch.
		m_ePurchaseType = GlobalEnum.StorePurchaseType.Point;
		if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
		{
			AnimateScreenInOut.Do(base.gameObject, bLeft ? (-1f) : 1f, 0f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE * 2f, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0f, null, onFinishDelegate);
		}
		else
		{
			AnimateScreenInOut.Do(base.gameObject, 0f, bLeft ? (-1f) : 1f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE * 2f, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0f, null, onFinishDelegate);
		}
	}

	private void OnActiveAnimEnd(EZAnimation anim)
	{
		// The list is activated only after the slide-in has finished.
		m_MusicListForPurchase.Active();
	}

	private void OnDeactiveAnimEnd(EZAnimation anim)
	{
		base.transform.position = mDefPosition;
		m_MusicListForPurchase.Deactive();
	}

	private void FirstRequestMusicList()
	{
		Debug.Log("FirstRequestMusicList");
		mRequestEnable = true;
		// A search asks for keyword page 1. Otherwise pages 1 and 2 are requested through
		// container indexes 0 and 1.
		if (m_ePurchaseType == GlobalEnum.StorePurchaseType.Search)
		{
			C2G_PurchaseListByKeyword c2G_PurchaseListByKeyword = new C2G_PurchaseListByKeyword();
			c2G_PurchaseListByKeyword.keyword = m_SearchText;
			c2G_PurchaseListByKeyword.page = 1;
			BRIVONOR.Singleton<Network>.Instance.SendPacket(c2G_PurchaseListByKeyword);
		}
		else
		{
			RequestMusicList(0);
			RequestMusicList(1);
		}
	}

	private void RequestMusicList(int containerIndex)
	{
		// Container indexes start at 0 and pages at 1. For index 2 the page is 3. If
		// ContainerCount is 5, then 5 > 3 and requests are re-enabled. If ContainerCount is 3, the
		// flag stays as it was.
		int num = containerIndex + 1;
		Debug.Log("MusicList.ContainerCount - : <" + m_MusicListForPurchase.ContainerCount + "> Page - : <" + num + ">");
		if (m_MusicListForPurchase.ContainerCount > num)
		{
			mRequestEnable = true;
		}
		RequestMusicListDatabase(num);
	}

	private void RequestMusicListDatabase(int page)
	{
		// Pages of a search stay keyword requests, answered through the same keyword ack.
		if (mRequestEnable && m_ePurchaseType == GlobalEnum.StorePurchaseType.Search)
		{
			C2G_PurchaseListByKeyword c2G_PurchaseListByKeyword = new C2G_PurchaseListByKeyword();
			c2G_PurchaseListByKeyword.keyword = m_SearchText;
			c2G_PurchaseListByKeyword.page = page;
			BRIVONOR.Singleton<Network>.Instance.SendPacket(c2G_PurchaseListByKeyword);
		}
		else if (mRequestEnable)
		{
			C2G_PurchaseList c2G_PurchaseList = new C2G_PurchaseList();
			// Cast to byte, so page 256 would be sent as 0. purchase_type is the enum's numeric
			// value.
			c2G_PurchaseList.page = (byte)page;
			c2G_PurchaseList.purchase_type = (byte)m_ePurchaseType;
			BRIVONOR.Singleton<Network>.Instance.SendPacket(c2G_PurchaseList);
		}
	}

	private void OnAlbumSelected(AddMusicInfo _infMusic, Vector3 position)
	{
		// Re-enables list controls, opens the purchase popup for the song, and remembers the song
		// for the later popup and ack callbacks.
		m_MusicListForPurchase.SetControlEnable(true);
		PopupBackground popupBackground = GUI_Main.Instance.Popup(PopupControl.Kind.PurchaseMusic, OnPurchaseMusicClick);
		popupBackground.UpdateParam(_infMusic);
		m_SelectMusicInfo = _infMusic;
	}

	private void OnPurchaseMusicClick(int _nIndex, PopupControl.Kind _eKind)
	{
		// Only popup button index 1 goes on to buy.
		if (_nIndex != 1)
		{
			return;
		}
		// purchase_type 1 checks the Coin balance, and any other value checks GEM. Both compare
		// against purchase_gem_cost. For example, type 1 with Coin 300 and cost 500 shows the
		// alert.
		long num = ((m_SelectMusicInfo.purchase_type != 1) ? BRIVONOR.Singleton<NetworkData>.Instance.GEM : BRIVONOR.Singleton<NetworkData>.Instance.Coin);
		if (num < m_SelectMusicInfo.purchase_gem_cost)
		{
			string tag = ((m_SelectMusicInfo.purchase_type != 1) ? GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEMFailed) : GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINFailed));
			string content = ((m_SelectMusicInfo.purchase_type != 1) ? GlobalData.GetString(StringDataEnum.ShopText.SHOP_MUSIC_GEMFailed) : GlobalData.GetString(StringDataEnum.ShopText.SHOP_MUSIC_COINFailed));
			PopupBackground popupBackground = GUI_Main.Instance.Popup(PopupControl.Kind.PurchaseAlert, OnPurchasePointAndGemClick);
			popupBackground.UpdateParam(2, GlobalData.GetString(StringDataEnum.UITEXT.ALERT), tag, content);
		}
		else
		{
			// Input stays blocked until PurchaseMusicAck arrives.
			GUI_Main.Instance.BlockInput(true, true, true);
			C2G_PurchaseMusic c2G_PurchaseMusic = new C2G_PurchaseMusic();
			c2G_PurchaseMusic.music_idx = m_SelectMusicInfo.music_idx;
			BRIVONOR.Singleton<Network>.Instance.SendPacket(c2G_PurchaseMusic);
		}
	}

	private void OnPurchasePointAndGemClick(int _nIndex, PopupControl.Kind _eKind)
	{
		if (_nIndex == 1 && OnPurchasePointAndGemClickHandler != null)
		{
			// Passes the song's purchase_type to StoreContents, which opens the coin tab on the
			// matching page.
			OnPurchasePointAndGemClickHandler(m_SelectMusicInfo.purchase_type);
		}
	}

	public void RequestPurchaseListAck(G2C_PurchaseListAck packet)
	{
		// A non-empty page is appended. An empty page stops further page requests and, when it is
		// page 1, shows the list as empty.
		if (packet.purchase_list.Count > 0)
		{
			m_MusicListForPurchase.AddMusicList(packet.page, packet.purchase_list, true);
		}
		else
		{
			mRequestEnable = false;
			Debug.Log(" mRequestEnable - " + mRequestEnable);
			if (packet.page == 1)
			{
				m_MusicListForPurchase.EmptyMusicList();
			}
		}
	}

	/// <summary>
	/// Same handling as RequestPurchaseListAck, for keyword replies.
	/// </summary>
	public void PurchaseListByKeywordAck(G2C_PurchaseListByKeywordAck packet)
	{
		if (packet.purchase_list.Count > 0)
		{
			m_MusicListForPurchase.AddMusicList(packet.page, packet.purchase_list, true);
			return;
		}
		mRequestEnable = false;
		Debug.Log(" mRequestEnable - " + mRequestEnable);
		if (packet.page == 1)
		{
			m_MusicListForPurchase.EmptyMusicList();
		}
	}

	private void OnKeyboardShowHandler(bool bShow, bool isCanceled)
	{
		if (!bShow)
		{
			GUI_Main.Instance.BlockInput(false, false, true);
			m_SearchTextField.Close();
		}
		// The search runs only when the keyboard closes with non-empty text and without
		// cancelling.
		if (!bShow && !string.IsNullOrEmpty(m_SearchText) && !isCanceled)
		{
			m_MusicListForPurchase.RefreshForSearch(true);
		}
	}

	private void OnKeyboardInputHandler(string inputText)
	{
		m_SearchText = inputText;
	}

	public void PurchaseMusicAck(G2C_PurchaseMusicAck packet)
	{
		GUI_Main.Instance.BlockInput(false, false, true);
		// Return codes 90002 and 90003 show the same alert as the local balance check, and the
		// balances are left unchanged.
		if (packet.return_code == 90002 || packet.return_code == 90003)
		{
			string tag = ((m_SelectMusicInfo.purchase_type != 1) ? GlobalData.GetString(StringDataEnum.ShopText.SHOP_GEMFailed) : GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINFailed));
			string content = ((m_SelectMusicInfo.purchase_type != 1) ? GlobalData.GetString(StringDataEnum.ShopText.SHOP_MUSIC_GEMFailed) : GlobalData.GetString(StringDataEnum.ShopText.SHOP_MUSIC_COINFailed));
			PopupBackground popupBackground = GUI_Main.Instance.Popup(PopupControl.Kind.PurchaseAlert, OnPurchasePointAndGemClick);
			popupBackground.UpdateParam(2, GlobalData.GetString(StringDataEnum.UITEXT.ALERT), tag, content);
			return;
		}
		// Takes the balances from the server reply and refreshes the list before showing the
		// thank-you popup with the song title.
		BRIVONOR.Singleton<NetworkData>.Instance.Coin = packet.now_coin;
		BRIVONOR.Singleton<NetworkData>.Instance.GEM = packet.now_gem;
		m_MusicListForPurchase.Refresh();
		PopupBackground popupBackground2 = GUI_Main.Instance.Popup(PopupControl.Kind.PurchaseAlert, OnClickedPurchaseAlert);
		popupBackground2.UpdateParam(1, GlobalData.GetString(StringDataEnum.UITEXT.ALERT), m_SelectMusicInfo.title, GlobalData.GetString(StringDataEnum.StoreText.THANKYOU));
	}

	private void OnClickedPurchaseAlert(int _nIndex, PopupControl.Kind _eKind)
	{
		// After the thank-you popup, a guest login with both flags set gets the InduceFormal
		// popup.
		if (GlobalData.Instance.CurrentLoginType == GlobalEnum.LoginType.GuestLogin && GlobalData.Instance.ShowInduceFormal && _O2JamU_Application.Instance.m_useClientLoginSystem)
		{
			GUI_Main.Instance.Popup(PopupControl.Kind.InduceFormal, null);
		}
	}
}

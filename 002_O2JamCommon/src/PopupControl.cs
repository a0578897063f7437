/*
 * Loads a shared popup background prefab and one content prefab per configured popup kind, all
 * from the "_POPUP/" resource folder, then builds popups on demand. Show looks up the entry for a
 * kind, instantiates the background under this object at the given position, and asks its
 * PopupBackground component to build the content from the prefab that Load cached. Each popup that
 * builds successfully is appended to a list and counted, and the camera sort is re-run. The Show
 * overloads differ only in the notify delegate type and in whether alert data and extra parameters
 * are passed along. CloseAll destroys every listed object and resets both list and count, while
 * Close only lowers the count.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupControl : UnityBehaviour
{
	public delegate void delegatePopupClose(GameObject go);

	public delegate void delegatePopupNotify(int btnIndex, Kind popupKind);

	public delegate void delegatePopupNotifyWithData(int btnIndex, Kind popupKind, params object[] data);

	public enum Kind
	{
		None = 0,
		ChangeDisplayMode = 1,
		KeySelect = 2,
		DifficultySelect = 3,
		SpeedSetting = 4,
		Chip = 5,
		PurchaseMusic = 6,
		AlbumPlay = 7,
		Alert = 8,
		PurchaseGem = 9,
		PurchaseCoin = 10,
		PurchaseItem = 11,
		PurchaseMyAlbum = 12,
		Login = 13,
		SignUp = 14,
		FindPassword = 15,
		EmailVerify = 16,
		SelectLoginMethod = 17,
		EditUserName = 18,
		Notice = 19,
		PurchaseAlert = 20,
		PurchaseRecipe = 21,
		Filter_0 = 22,
		Filter_1 = 23,
		Filter_2 = 24,
		Review = 25,
		ChipAdivce = 26,
		ClassUp_Alert_Lader = 27,
		ClassUp_Reward = 28,
		Nickname = 29,
		FindUserImpormation = 30,
		FindID = 31,
		AlreadyUseDevice = 32,
		LoginForAlreadyUseDevice = 33,
		PurchaseSelect = 34,
		InduceFormal = 35,
		ClassUp_Reward_NoItem = 36,
		SignUp_Check = 37
	}

	/// <summary>
	/// One inspector entry pairing a popup kind with the name of its content prefab under
	/// "_POPUP/". ContentPrefab is filled in by Load, and useCloseButton is handed to MakeContents.
	/// </summary>
	[System.Serializable]
	public class PopupContents
	{
		public Kind Kind;

		public string ContentPrefabName;

		[HideInInspector]
		public GameObject ContentPrefab;

		public bool useCloseButton;
	}

	public string m_PopupBackgroundPrefabName;

	/// <summary>
	/// FindContents returns the first entry whose Kind matches, so if a kind appears twice, the
	/// later entries are never used.
	/// </summary>
	public PopupContents[] m_PopupContents = new PopupContents[0];

	private GameObject mPopupBackgroundPrefab;

	/// <summary>
	/// Close does not remove entries, so this list can hold destroyed objects until CloseAll clears
	/// it.
	/// </summary>
	private List<GameObject> mOpendPopupList = new List<GameObject>();

	/// <summary>
	/// Kept separately from the list: Show increments it, Close decrements it (floored at 0) and
	/// CloseAll zeroes it.
	/// </summary>
	private int m_nNumOpenPopup;

	public void Load()
	{
		mPopupBackgroundPrefab = GUI_Base.PrefabLoad("_POPUP/" + m_PopupBackgroundPrefabName);
		for (int i = 0; i < m_PopupContents.Length; i++)
		{
			// An entry that already holds a prefab is skipped, so calling Load again does not
			// reload it.
			if (m_PopupContents[i].ContentPrefab == null)
			{
				m_PopupContents[i].ContentPrefab = GUI_Base.PrefabLoad("_POPUP/" + m_PopupContents[i].ContentPrefabName);
			}
		}
	}

	public void UnLoad()
	{
		mPopupBackgroundPrefab = null;
		for (int i = 0; i < m_PopupContents.Length; i++)
		{
			if (!(m_PopupContents[i].ContentPrefab == null))
			{
				m_PopupContents[i].ContentPrefab = null;
			}
		}
	}

	/// <summary>
	/// Wraps the alert type in a new AlertData and always shows it as a Kind.Alert popup.
	/// </summary>
	public PopupBackground Show(AlertData.AlertType alertType, Vector3 basePosition, delegatePopupClose closeHandler, delegatePopupNotify notifyHandler)
	{
		AlertData alertData = new AlertData(alertType);
		return Show(Kind.Alert, basePosition, closeHandler, notifyHandler, alertData, null);
	}

	public PopupBackground Show(Kind kind, Vector3 basePosition, delegatePopupClose closeHandler = null, delegatePopupNotify notifyHandler = null)
	{
		// The null AlertData fifth argument routes the call to the alert-data overload; with four
		// arguments, this call would resolve back to this same method.
		return Show(kind, basePosition, closeHandler, notifyHandler, (AlertData)null);
	}

	public PopupBackground Show(Kind kind, Vector3 basePosition, delegatePopupClose closeHandler, delegatePopupNotifyWithData notifyHandler)
	{
		PopupContents popupContents = FindContents(kind);
		// A kind with no configured entry yields null and instantiates nothing.
		if (popupContents == null)
		{
			return null;
		}
		GameObject gameObject = GUI_Base.InstantiateScale(base.gameObject, mPopupBackgroundPrefab, basePosition);
		if (gameObject == null)
		{
			return null;
		}
		PopupBackground component = gameObject.GetComponent<PopupBackground>();
		// If MakeContents fails, the instantiated background is destroyed and null is returned, so
		// the list and count stay unchanged.
		if (component.MakeContents(kind, popupContents.ContentPrefab, closeHandler, notifyHandler, popupContents.useCloseButton))
		{
			mOpendPopupList.Add(gameObject);
			m_nNumOpenPopup++;
		}
		else
		{
			Object.Destroy(gameObject);
			return null;
		}
		EZCamera.Sort();
		return component;
	}

	public PopupBackground Show(Kind kind, Vector3 basePosition, delegatePopupClose closeHandler, delegatePopupNotify notifyHandler, AlertData alertData)
	{
		return Show(kind, basePosition, closeHandler, notifyHandler, alertData, null);
	}

	/// <summary>
	/// Same flow as the delegatePopupNotifyWithData overload, but it also forwards the alert data
	/// and the optional extra parameters to MakeContents.
	/// </summary>
	public PopupBackground Show(Kind kind, Vector3 basePosition, delegatePopupClose closeHandler, delegatePopupNotify notifyHandler, AlertData alertData, object[] param)
	{
		PopupContents popupContents = FindContents(kind);
		if (popupContents == null)
		{
			return null;
		}
		GameObject gameObject = GUI_Base.InstantiateScale(base.gameObject, mPopupBackgroundPrefab, basePosition);
		if (gameObject == null)
		{
			return null;
		}
		PopupBackground component = gameObject.GetComponent<PopupBackground>();
		if (component.MakeContents(kind, popupContents.ContentPrefab, closeHandler, notifyHandler, alertData, param, popupContents.useCloseButton))
		{
			mOpendPopupList.Add(gameObject);
			m_nNumOpenPopup++;
		}
		else
		{
			Object.Destroy(gameObject);
			return null;
		}
		EZCamera.Sort();
		return component;
	}

	public void CloseAll()
	{
		foreach (GameObject mOpendPopup in mOpendPopupList)
		{
			// Entries destroyed elsewhere compare equal to null under Unity's object equality and
			// are skipped.
			if (!(mOpendPopup == null))
			{
				Object.Destroy(mOpendPopup);
			}
		}
		mOpendPopupList.Clear();
		m_nNumOpenPopup = 0;
	}

	private PopupContents FindContents(Kind kind)
	{
		PopupContents[] popupContents = m_PopupContents;
		foreach (PopupContents popupContents2 in popupContents)
		{
			if (popupContents2.Kind == kind)
			{
				return popupContents2;
			}
		}
		return null;
	}

	/// <summary>
	/// Only adjusts the counter; it neither destroys an object nor removes it from the list. The
	/// clamp stops an extra Close, for example one after CloseAll, from driving the count to -1.
	/// </summary>
	public void Close()
	{
		m_nNumOpenPopup--;
		if (m_nNumOpenPopup < 0)
		{
			m_nNumOpenPopup = 0;
		}
	}

	/// <summary>
	/// Returns the counter, not the list size, and the two can differ after Close.
	/// </summary>
	public int GetNumOpenPopupList()
	{
		return m_nNumOpenPopup;
	}
}

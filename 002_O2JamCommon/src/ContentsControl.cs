/*
 * Sets up and shows one content screen at a time along with its main and sub menus. InitContents
 * records the requested screen and fills both menus with the entries that screen needs.
 * ContentsActive must come after it: it places this object using the main menu's panel height,
 * turns it to the device orientation, then takes the screen from a cache or loads it from a prefab
 * and activates it. Close undoes both steps and resets the current screen to None. The local
 * position it sets is also stored in a static field, which CONTENTS_CENTER reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ContentsControl : UnityBehaviour
{
	public GUI_MainMenu					m_MainMenu;
	public GUI_SubMenu					m_SubMenu;
	
	/// <summary>
	/// Set by InitContents, read by ContentsActive to pick the screen, and reset to None by Close.
	/// </summary>
	private GlobalEnum.ContentsSub		mCurrentContents;	
	private MenuContentsBase			mContents;
	
	/// <summary>
	/// Cache of screens that were found or instantiated. GetContents appends every newly loaded
	/// prefab, so a later request for the same type is served from here when that screen's IsThis
	/// accepts it.
	/// </summary>
	public List<MenuContentsBase> m_MenuContents = new List<MenuContentsBase>();
	
	public static Vector3 CONTENT_SIZE = new Vector3(1536f, 2048f, 0);
	public static Vector3 CONTENTS_POSITION = Vector3.zero;
	public static Vector3 CONTENTS_LOCAL_POSITION = Vector3.zero;
	/// <summary>
	/// Converts the stored local y back by dividing by the perspective scale at
	/// CONTENTS_POSITION.z, and x is always zero. Example: local y 50 at scale 0.5 gives a center y
	/// of 100.
	/// </summary>
	public static Vector3 CONTENTS_CENTER { 
		get {   //ios, android±¸ºÐ ¾ÈÇÔ.
				Vector3 bCenter = Vector3.zero;
				bCenter.x = 0f;
				bCenter.y = CONTENTS_LOCAL_POSITION.y / EZCamera.GetPerspectiveScale(CONTENTS_POSITION.z);
			
			return bCenter;
		}
	}

	public void DoInit()
	{
		m_MainMenu.DoInit();
		m_SubMenu.DoInit();		
	}
	
	public void InitContents(GlobalEnum.ContentsSub contents)
	{
		gameObject.active = true;
		
		mCurrentContents = contents;
		
		//!!! ContentsSub -> ³¡´ÏÄÉ ¿¬°á ¸Þ´º¸¦ ±¸¼ºÇØ ³õ´Â´Ù.
		List<GlobalEnum.MainMenus> mainMenus = new List<GlobalEnum.MainMenus>();
		List<GlobalEnum.SubMenus> subMenus = new List<GlobalEnum.SubMenus>();
				
		// A screen not listed here, such as None, leaves both lists empty. Result fills only main
		// menu entries, so the sub menu is initialised with an empty list.
		switch (contents)
		{
			case GlobalEnum.ContentsSub.MusicSelect: case GlobalEnum.ContentsSub.MusicSelect1: //¸®½ºÆ® ¹× ¸Þ´º À¯È¿¼º Ã¼Å©¸¦ À§ÇÔ		
				mainMenus.Add(GlobalEnum.MainMenus.MUSICLIST_MusicList);
				mainMenus.Add(GlobalEnum.MainMenus.MUSICLIST_Sort);
				mainMenus.Add(GlobalEnum.MainMenus.MUSICLIST_MyAlbum);
				mainMenus.Add(GlobalEnum.MainMenus.MUSICLIST_Search);
				mainMenus.Add(GlobalEnum.MainMenus.SELECTMUSIC_AddFavorite);
				mainMenus.Add(GlobalEnum.MainMenus.SELECTMUSIC_DetailInfo);
				mainMenus.Add(GlobalEnum.MainMenus.SELECTMUSIC_DelFavorite);
				
				subMenus.Add(GlobalEnum.SubMenus.KeySelect);
				subMenus.Add(GlobalEnum.SubMenus.DifficultySelect);
				subMenus.Add(GlobalEnum.SubMenus.SpeedSelect);
				subMenus.Add(GlobalEnum.SubMenus.ChipSelect);
				
				subMenus.Add(GlobalEnum.SubMenus.MUSICLIST_All);
				subMenus.Add(GlobalEnum.SubMenus.FILTER0);
				subMenus.Add(GlobalEnum.SubMenus.FILTER1);
				subMenus.Add(GlobalEnum.SubMenus.FILTER2);
				subMenus.Add(GlobalEnum.SubMenus.SORT_Difficuty);
				subMenus.Add(GlobalEnum.SubMenus.SORT_Title);
				subMenus.Add(GlobalEnum.SubMenus.SORT_Inventory);

				subMenus.Add(GlobalEnum.SubMenus.MYALBUM_List);
				subMenus.Add(GlobalEnum.SubMenus.MYALBUM_Edit);
				subMenus.Add(GlobalEnum.SubMenus.MYALBUM_Play);
				
				subMenus.Add(GlobalEnum.SubMenus.SEARCH_Title);
				subMenus.Add(GlobalEnum.SubMenus.SEARCH_Artist);
				subMenus.Add(GlobalEnum.SubMenus.SEARCH_Album);
				
				break;
			
			case GlobalEnum.ContentsSub.Store:
				mainMenus.Add(GlobalEnum.MainMenus.STORE_Coin);
				mainMenus.Add(GlobalEnum.MainMenus.STORE_Music);
				
				subMenus.Add(GlobalEnum.SubMenus.STOREPOINTGEM_Gem);
				subMenus.Add(GlobalEnum.SubMenus.STOREPOINTGEM_Point);
				subMenus.Add(GlobalEnum.SubMenus.STOREMUSIC_Point);
				subMenus.Add(GlobalEnum.SubMenus.STOREMUSIC_Gem);
				subMenus.Add(GlobalEnum.SubMenus.STOREMUSIC_Search);
				break;
			
			case GlobalEnum.ContentsSub.MyInfo:
				mainMenus.Add(GlobalEnum.MainMenus.MYINFO_Account);
				mainMenus.Add(GlobalEnum.MainMenus.MYINFO_Inventory);
				mainMenus.Add(GlobalEnum.MainMenus.MYINFO_Mission);
				
				subMenus.Add(GlobalEnum.SubMenus.MYINFO_MyInfo);
				subMenus.Add(GlobalEnum.SubMenus.MYINFO_STATE);
				subMenus.Add(GlobalEnum.SubMenus.INVENTORY_Music);
				subMenus.Add(GlobalEnum.SubMenus.INVENTORY_Ticket);
				
				break;
			
			case GlobalEnum.ContentsSub.Option:
				mainMenus.Add(GlobalEnum.MainMenus.OPTION_Setup);
				mainMenus.Add(GlobalEnum.MainMenus.OPTION_Optimize);
				mainMenus.Add(GlobalEnum.MainMenus.OPTION_About);
				
				subMenus.Add(GlobalEnum.SubMenus.OPTIMIZE_Preset);
				subMenus.Add(GlobalEnum.SubMenus.OPTIMIZE_Play);
				subMenus.Add(GlobalEnum.SubMenus.OPTIMIZE_UI);
				break;
			
			case GlobalEnum.ContentsSub.Result:
				mainMenus.Add(GlobalEnum.MainMenus.RESULT_Home);
				mainMenus.Add(GlobalEnum.MainMenus.RESULT_Retry);
				mainMenus.Add(GlobalEnum.MainMenus.RESULT_NextPlayRandom);
				mainMenus.Add(GlobalEnum.MainMenus.MYINFO_Inventory);
				break;
		}
		
		m_MainMenu.InitMenus(mainMenus);
		m_SubMenu.InitMenus(subMenus);
	}
	
	public void ContentsActive()
	{
		//Contents À§Ä¡ ÇÔ²² Á¶Á¤.
		float scale = EZCamera.GetPerspectiveScale(transform.position.z);
		float panelHeight = m_MainMenu.GetPanelHeight();
		
		Vector3 vPos = transform.localPosition;		
		// Raises the screen by half the main menu panel height in local units. Example: a panel
		// height of 200 at scale 0.5 gives y = 50.
		vPos.y = panelHeight * 0.5f * scale;
		
		transform.localPosition = vPos;
		
		// Stored in the static field so CONTENTS_CENTER can be read without a reference to this
		// object.
		CONTENTS_LOCAL_POSITION = transform.localPosition;
		
		//³õÀº È¸Àü °¢µµ ±íÀÌ¸¦ °¡Áö°íÀÖ´Ù..
		//ÃÊ±âÈ­½Ã À§Ä¡¸¦ ÀâÀ¸¸é ÃÊ±âÈ­ ÀÌÈÄ È¸Àü½Ã À§Ä¡°¡ ±Þº¯ÇÔ.

		UnityEngine.Vector3 r_angle = transform.localEulerAngles;
		// The rotation is applied after the position is set and matches the orientation angle
		// supplied by GlobalData.
		r_angle.z = GlobalData.Instance.GetOrientationAngle();
		transform.localEulerAngles = r_angle;

		mContents = GetContents(mCurrentContents);
		
		// When there is no cached screen and no prefab can be loaded, the menus stay initialised
		// but no screen is activated.
		if (mContents == null)
		{
			Debug.LogWarning("Invalid Contents : " + mCurrentContents);
			return;	
		}
		
		mContents.ActiveContents(m_MainMenu, m_SubMenu, transform.position);
	}
	
	/// <summary>
	/// Returns the cached screen whose IsThis accepts the request. Otherwise it loads the prefab
	/// named after the enum value under Contents/ and instantiates it as a child of this object.
	/// The copy keeps the prefab's local position and angles, is added to the cache, and is
	/// returned inactive so that ActiveContents decides when it appears. Returns null when the
	/// prefab cannot be loaded.
	/// </summary>
	private MenuContentsBase GetContents(GlobalEnum.ContentsSub contents)
	{
		foreach (MenuContentsBase mcb in m_MenuContents)
		{
			if (mcb.IsThis(contents))
			{
				Debug.Log("mcb.gameObject.active - " + mcb.gameObject.active);
				
				return mcb;
				
			}
		}
		
		string prefabPath = "Contents/" + contents.ToString();
		
		GameObject go = GUI_Base.PrefabLoad(prefabPath);
		
		if (go != null)
		{
			GameObject goInstance = (GameObject)UnityEngine.Object.Instantiate(go);
			Debug.Log("!!!******************************************************");
			goInstance.transform.parent = transform;
			goInstance.transform.localPosition = go.transform.localPosition;
			goInstance.transform.localEulerAngles = go.transform.localEulerAngles;
			MenuContentsBase mcb = goInstance.GetComponent<MenuContentsBase>();
			m_MenuContents.Add(mcb);
			
			List<GameObject> lstGuiObjects = new List<GameObject>();
			EZCamera.GetAllGUIObject(goInstance, ref lstGuiObjects, false);
			
			// On non-HD devices, every sprite that already has a texture is switched to
			// half-texture mode before rescaling.
			if (GlobalData.IsHD() == false)  //HD°¡ ¾Æ´Ò°æ¿ì
			{
				for (int i = 0; i < lstGuiObjects.Count; ++i)
				{
					SimpleSprite spTemp = lstGuiObjects[i].GetComponent<SimpleSprite>();
					if (spTemp != null && spTemp.renderer.material.mainTexture != null)
					{
						spTemp.IsHalfTexture = true;
					}
				}
			}
		
			// Rescaling and re-sorting happen once for each newly loaded screen, after the sprite
			// flags are set and before the screen is hidden.
			EZCamera.Rescale(goInstance);
		
			EZCamera.Sort();
		
			goInstance.SetActiveRecursively(false);
			
			return mcb;
		}
		
		return null;
	}
	

	
	/// <summary>
	/// Closes the screen with its own slide-out animation.
	/// </summary>
	public void Close()
	{
		Close(false);
	}
	
	/// <summary>
	/// Order: the screen is deactivated first, then both menus close. mContents is kept, so a later
	/// Close still reaches the last screen shown.
	/// </summary>
	public void Close(bool noContentsAnimation)
	{
		if (mContents != null)
		{
			mContents.DeactiveContent(noContentsAnimation);
		}
		
		m_MainMenu.Close();
		
		m_SubMenu.Close();
		
		mCurrentContents = GlobalEnum.ContentsSub.None;
		
	}
	
	
} //End of class

/*
 * Drives one song or album tile in a music list. Init binds the tile to a song record and wires
 * its button. It also fills the title and level text and starts the cover image, either through
 * the atlas cache or by direct loading. Init then sets the rank, the new, hot and featured tags,
 * the sort highlight colours and the lock overlay. The input delegate records whether the last
 * pointer event was a tap, and OnClicked acts only on taps: it disables the button, plays the
 * highlight and reports the selection with the tile's local position once the highlight ends.
 * SetAtlasMaterial applies a shared atlas to the tile at most once between Init and Close.
 */
using UnityEngine;
using System.Collections.Generic;

public class Music : UnityBehaviour 
{
	public delegate void delegateOnSelected(_GetMusicInfo musicInfo, Vector3 position);
	
	public string m_clickSoundName;
	public PackedSprite m_rank;
	public ImageLoader m_ImageLoader;
	public FT_Text m_TitleText;
	public FT_Text m_LevelText;
	public FT_Recycle m_TitleRecycleText;
	public FT_Recycle m_LevelRecycleText;

	public Color m_colTitleText;
	public Color m_colLevelText;

	public Color m_colRetrieval;
	public MusicLock m_musicLock;
	private delegateOnSelected mOnSelectedHandler;
	private UIButton mButton;
	private _GetMusicInfo mMusicInfo;
	private int mPage;
	private bool mIsSetAtlas;
	private bool mIsClickEnable;

	public PackedSprite m_newImg;
	public PackedSprite m_hotImg;
	public PackedSprite m_freeImg;
	
	// Use this for initialization
	public void Init(int page, _GetMusicInfo musicInfo, delegateOnSelected selectedHandler, GlobalEnum.SubMenus _eSortType) 
	{
		mIsSetAtlas = false;
		
		mButton = gameObject.GetComponent<UIButton>();
		mButton.scriptWithMethodToInvoke = this;
		mButton.methodToInvoke = "OnClicked";
		// OnClicked is reached through methodToInvoke, while OnInputHandler sees every pointer
		// event first and records whether it was a tap.
		mButton.SetInputDelegate(OnInputHandler);
		mOnSelectedHandler = selectedHandler;
		mMusicInfo = musicInfo;
		mPage = page;

		if(m_TitleRecycleText != null)
		{
			m_TitleRecycleText.SetText(FT_Manager.RecycleType.S20T240, musicInfo.title);
		}
		
		if(m_LevelRecycleText != null)
		{
			m_LevelRecycleText.SetText(FT_Manager.RecycleType.S20T140, "Lv." + musicInfo.level.ToString());
		}

		
		m_ImageLoader.SetParent(gameObject);
		if(ImageCache.Instance.UseAtlasCache())
		{
			// Albums use the Information image type and single songs the Thumbnail type, whichever
			// loading path is taken.
			if(mMusicInfo.is_album)
			{
				m_ImageLoader.IsAtlasMaterial(musicInfo.album_asset_idx, DownloadData.DATA_TYPE.Information);
			}
			else
			{
				m_ImageLoader.IsAtlasMaterial(musicInfo.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail);
			}
		}
		else
		{
			if(mMusicInfo.is_album)
			{
				m_ImageLoader.SetImage(musicInfo.album_asset_idx, DownloadData.DATA_TYPE.Information, true);
			}
			else
			{
				m_ImageLoader.SetImage(musicInfo.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail, true);
			}
		}

		string rankTabel = GlobalData.Instance.GetRankTabel(mMusicInfo.grade);
		
		if(m_rank != null)
		{
			m_rank.Hide(false);
			// A rank name containing E hides the rank sprite. Otherwise the sprite's object is
			// made active just long enough to start its animation, and then its earlier inactive
			// state is restored.
			if(rankTabel.Contains("E"))
			{
				m_rank.Hide(true);
			}
			else
			{
				bool activeSelf = m_rank.gameObject.active;
				
				if(!activeSelf)
				{
					m_rank.gameObject.active = true;
				}
				
				m_rank.PlayAnim(rankTabel);
				
				if(!activeSelf)
				{
					m_rank.gameObject.active = false;
				}
			}
		}

		if(m_newImg != null && m_hotImg != null)
		{
			// Hot takes priority over new, so a song flagged as both shows only the hot tag.
			if(mMusicInfo.is_hot)
			{
				m_newImg.Hide(true);
				m_hotImg.Hide(false);
			}
			else if(mMusicInfo.is_new)
			{
				m_newImg.Hide(false);
				m_hotImg.Hide(true);
			}
			else
			{
				m_newImg.Hide(true);
				m_hotImg.Hide(true);
			}
		}

		if(m_freeImg != null)
		{
			if(mMusicInfo.is_featured)
			{
				m_freeImg.Hide(false);
			}
			else
			{
				m_freeImg.Hide(true);
			}
		}

		if(m_TitleText != null && m_LevelText != null)
		{
			// The field the list is sorted by is drawn in the retrieval colour. For example, a
			// difficulty sort colours the level text and leaves the title in its normal colour.
			if(_eSortType == GlobalEnum.SubMenus.SORT_Difficuty)
			{
				m_LevelText.SetColor(m_colRetrieval);
				m_TitleText.SetColor(m_colTitleText);
			}
			else if(_eSortType == GlobalEnum.SubMenus.SORT_Title)
			{
				m_LevelText.SetColor(m_colLevelText);
				m_TitleText.SetColor(m_colRetrieval);
			}
			else
			{
				m_LevelText.SetColor(m_colLevelText);
				m_TitleText.SetColor(m_colTitleText);
			}
		}

		if(m_musicLock != null)
		{
			// Locked and unlocked songs both hide every tag and show the lock overlay. Tag sprites
			// that are not assigned are skipped.
			if(musicInfo.isLocked || musicInfo.isUnLocked)
			{
				if(m_newImg != null) m_newImg.Hide(true);
				if(m_hotImg != null) m_hotImg.Hide(true);
				if(m_freeImg != null) m_freeImg.Hide(true);

				m_musicLock.On();
			}
			else
			{
				m_musicLock.Off();
			}
		}
	}

	public string GetKey()
	{
		return m_ImageLoader.GetKey();
	}
	
	public DownloadData.DATA_TYPE GetImageType()
	{
		return m_ImageLoader.GetImageType();
	}
		
	public void Close()
	{
		mIsSetAtlas = false;
		mOnSelectedHandler = null;
		mPage = 0;
		m_ImageLoader.Close();
	}
	
	public int GetPage()
	{
		return mPage;
	}

	private void OnClicked()
	{
		// Only a tap enables the click, so a press that last reported a non-tap event does not
		// select the tile.
		if(mIsClickEnable == false)
		{
			return;
		}

		if ( mMusicInfo.is_album ) 
		{
			PB_Audio.PlaySound(m_clickSoundName);
		}

		EZButtonEffect button = gameObject.GetComponent<EZButtonEffect>();
		if (button != null)
		{
			// The button stays disabled until the highlight finishes. The selection handler is
			// only called from the highlight callback, so it does not run when no EZButtonEffect
			// is present.
			mButton.controlIsEnabled = false;
			button.BeginHighlight(OnHighlighted);
		}
	}
	
	private void OnHighlighted(bool isBeginEnd, object[] param)
	{
		// isBeginEnd is false when the highlight ends; only then is input restored and the
		// selection reported.
		if (!isBeginEnd)
		{
			mButton.controlIsEnabled = true;
			if (mOnSelectedHandler != null)
			{
				mOnSelectedHandler(mMusicInfo, gameObject.transform.localPosition);
			}
		}
	}
	
	public void BeginImageDownload()
	{
		if(mMusicInfo == null)
		{
			return;
		}
		m_ImageLoader.BeginDownload();

	}
	
	public void SetAtlasMaterial(Material sharedMat, List<ImageCache.PageAtlasData.IMAGE_INFO_DATA> imageInfoList)
	{
		// The flag is reset only by Init and Close, so further atlas updates are ignored until the
		// tile is rebound.
		if(mIsSetAtlas == true)
		{
			return;
		}
		
		mIsSetAtlas = true;
		for(int ui = 0; ui < imageInfoList.Count; ++ui)
		{
			// The first entry whose key matches the loader's key is applied. If none matches,
			// nothing is applied but the flag stays set.
			if(imageInfoList[ui].Key == m_ImageLoader.GetKey())
			{
				m_ImageLoader.SetAtlasMaterial(sharedMat, imageInfoList[ui].IsImageNone, imageInfoList[ui].uvRect);
				return;
			}
		}
	}
	
	private void OnInputHandler(ref POINTER_INFO ptr)
	{
		if(ptr.isTap == true)
		{
			mIsClickEnable = true;
		}
		else
		{
			mIsClickEnable = false;
		}
	}
}

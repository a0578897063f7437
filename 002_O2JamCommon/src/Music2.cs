/*
 * Drives one row of a song list. Init stores the song and handler and wires the button; a null
 * song gives an empty placeholder row, and any other song is passed to UpdateUI. UpdateUI also
 * runs on every enable and turns the row off when no song is bound. Album rows show the album bar
 * and icon and hide level, rank and tags, while song rows show level, rank, tags and lock state.
 * Both kinds get a title, an artist and a level colour. A click plays the highlight and calls the
 * handler at once with a zero position and this row's page index.
 */
using UnityEngine;

public class Music2 : UnityBehaviour
{
	public delegate void delegateOnSelected(_GetMusicInfo musicInfo, Vector3 position, float fPageIndex);

	public string m_clickSoundName;
	public Color[] m_levelColor;
	public PackedSprite m_levelBG;
	public FT_Text m_level;
	public FT_Text m_levelIcon;
	public FT_Recycle m_levelRecycle;
	public FT_Recycle m_levelIconRecycle;
	public PackedSprite m_albumClick;
	public PackedSprite m_bar;
	public PackedSprite m_icon;
	public PackedSprite m_rankBG;
	public PackedSprite m_rank;
	public FT_Text m_rankText;
	public Transform m_dot;
	public FT_Recycle m_name;
	public FT_Recycle m_artist;
	public MusicLock m_musicLock;

	public PackedSprite m_new;
	public PackedSprite m_hot;
	public PackedSprite m_free;
	public float m_fPageIndex;

	private _GetMusicInfo m_musicInfo;
	private delegateOnSelected mOnSelectedHandler;

	public _GetMusicInfo MusicInfo
	{
		get { return m_musicInfo; }
	}

	public void Init(_GetMusicInfo musicInfo, delegateOnSelected selectedHandler)
	{
		mOnSelectedHandler = selectedHandler;

		UIButton button = gameObject.GetComponent<UIButton>();
		button.scriptWithMethodToInvoke = this;
		button.methodToInvoke = "OnClicked";

		m_musicInfo = musicInfo;

		// With no song the row is drawn as an empty bar: frame 0 for bar and icon, blank texts,
		// and the level, rank and album-click sprites hidden.
		if (m_musicInfo == null)
		{
			Debug.Log("if (m_musicInfo == null)");
			m_bar.PlayAnim(0);
			m_levelRecycle.SetText(FT_Manager.RecycleType.S18T140, string.Empty);
			m_levelIconRecycle.SetText(FT_Manager.RecycleType.S18T140, string.Empty);
			m_name.SetText(FT_Manager.RecycleType.S28T240, string.Empty);
			m_artist.SetText(FT_Manager.RecycleType.S18T140, string.Empty);
			
			m_levelBG.Hide(true);
			m_rankBG.Hide(true);
			m_rank.Hide(true);
			

			m_rankText.SetText(string.Empty);
			
			m_icon.PlayAnim(0);
			
			m_albumClick.Hide(true);
		}
		else
		{
			UpdateUI();
		}
	}
	
	private void OnClicked()
	{
		Debug.Log("OnClicked(IUIObject obj)");

		if (m_musicInfo == null)
		{
			return;
		}

		if(m_musicInfo.is_album == true)
		{
			PB_Audio.PlaySound(m_clickSoundName);
		}

	  
		EZButtonEffect button = gameObject.GetComponent<EZButtonEffect>();
		if (button != null)
		{
			button.BeginHighlight(null);
		}

		if (mOnSelectedHandler != null)
		{
			// The handler runs right away rather than waiting for the highlight to end.
			mOnSelectedHandler(m_musicInfo, Vector3.zero, m_fPageIndex);
		}
	}
	
	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		UpdateUI();
	}

	private void UpdateUI()
	{
		if (m_musicInfo == null)
		{
			// Enabling a row that has no song turns the whole object and its children off,
			// including a placeholder set up by Init.
			gameObject.SetActiveRecursively(false);
			return;
		}
		
		if (m_musicInfo.is_album)
		{
			m_bar.PlayAnim(1);
			m_icon.PlayAnim(1);
			m_albumClick.Hide(false);
			m_levelRecycle.SetText(FT_Manager.RecycleType.S18T140, string.Empty);
			m_levelIconRecycle.SetText(FT_Manager.RecycleType.S18T140, string.Empty);
			
			m_levelBG.Hide(true);
			m_rankBG.Hide(true);
			m_rank.Hide(true);
			
			m_rankText.SetText(string.Empty);
			
			m_free.Hide(true);
			m_hot.Hide(true);
			m_new.Hide(true);
		}
		else
		{
			m_bar.PlayAnim(0);
			m_icon.PlayAnim(0);
			m_albumClick.Hide(true);
			m_levelIconRecycle.SetText(FT_Manager.RecycleType.S18T140, "Lv.");
			m_levelBG.Hide(false);
			m_rankBG.Hide(false);
			m_rank.Hide(false);
			
			m_levelRecycle.SetText(FT_Manager.RecycleType.S18T140, m_musicInfo.level.ToString());
			
			// Featured songs show the free tag; for the other two tags hot takes priority over
			// new.
			m_free.Hide(!m_musicInfo.is_featured);
			
			if(m_musicInfo.is_hot)
			{
				m_hot.Hide(false);
				m_new.Hide(true);
			}
			else if(m_musicInfo.is_new)
			{
				m_hot.Hide(true);
				m_new.Hide(false);
			}
			else
			{
				m_hot.Hide(true);
				m_new.Hide(true);
			}
			
			string rankTabel = GlobalData.Instance.GetRankTabel(m_musicInfo.grade);
			// A rank name containing E has no rank sprite, so a dot and a dash are shown in its
			// place.
			if(rankTabel.Contains("E"))
			{
				m_rank.Hide(true);
				m_dot.active = true;
				m_rankText.SetText("-");
			}
			else
			{
				m_dot.active = false;
				m_rankText.SetText(string.Empty);
				m_rank.PlayAnim(rankTabel);
			}

			if(m_musicLock != null)
	        {
	            // Unlocked is checked before locked. A song with neither flag leaves the overlay
	            // in whatever state it already shows.
	            if(m_musicInfo.isUnLocked == true)
	            {
					m_musicLock.Off2();
	            }
				else if(m_musicInfo.isLocked == true)
				{
					m_musicLock.On2();
				}
	        }
		}
		
		m_name.SetText(FT_Manager.RecycleType.S28T240, m_musicInfo.title);
		m_artist.SetText(FT_Manager.RecycleType.S18T140, m_musicInfo.album_artist_name);
		
		// Levels below 11 use colour 0, levels 11 to 20 use colour 1 and higher levels use colour
		// 2, so m_levelColor needs at least three entries. For example, level 15 fails the first
		// test and passes the second, which gives colour 1.
		if(m_musicInfo.level < 11)
		{
			m_levelBG.SetColor(m_levelColor[0]);
			m_level.SetColor(m_levelColor[0]);
		}
		else if(m_musicInfo.level < 21)
		{
			m_levelBG.SetColor(m_levelColor[1]);
			m_level.SetColor(m_levelColor[1]);
		}
		else
		{
			m_levelBG.SetColor(m_levelColor[2]);
			m_level.SetColor(m_levelColor[2]);
		}	
	}
}

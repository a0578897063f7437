/*
 * Drives a stamp-card panel on the result screen: Init stores which slots hold rewards and the
 * current stamp index, and Show lays out the slots, stamps and locks around that index and slides
 * the panel in. Completion callbacks then chain lock animations, a slot fade-in, and either the
 * reward popup or a stamp animation, and each path ends in Close. Close slides the panel out, and
 * OnDeActiveAnimEnd releases the gameplay input block, calls m_closeDelegate and deactivates the
 * object. Show relies on the index and slot flags stored by Init, and the four sprite arrays are
 * indexed in parallel, one entry per slot.
 */
using UnityEngine;
using System.Collections;

public class ResultStampList : UnityBehaviour
{
	public delegate void OnCloseDelegate();

	public PackedSprite[] m_stamp;             //스탬프 이미지
	public PackedSprite[] m_slotOn;            //On image
	public PackedSprite[] m_lock;              //Lock off image
	public PackedSprite[] m_lockAni;           //Lock on image
	/// <summary>
	/// Filled in Show from each stamp's EZAnimate component, using the same indexing as m_stamp.
	/// </summary>
	private EZAnimate[]   m_stampAni;

	public EZAnimate m_OnImageFadeAni;

	/// <summary>
	/// One flag per slot, indexed like m_stamp. A true current slot opens m_rewardPopup instead of
	/// playing a plain stamp animation, and earlier true slots show stamp animation 1 instead of 0.
	/// </summary>
	private bool[] m_bRewardSlot;
	private int m_nCurrentIndex;

	/// <summary>
	/// Captured only on the first Show, so later shows slide relative to the original position and
	/// not to wherever the last animation left the panel.
	/// </summary>
	private Vector3 m_DefPosition;

	public SubRewardPopup m_subRewardPopup;
	public ResultRewardPopup m_rewardPopup;

	private ResultRewardPopup.RewardItemInfo m_rewardInfo;

    private bool m_initDefPos = false;

	public OnCloseDelegate m_closeDelegate = null;

	public string m_unlockSound;
	public string m_lockSound;
	public string m_stampSound;

	public void Init(bool[] bRewardSlot ,int nCurrentIndex , ResultRewardPopup.RewardItemInfo rewardInfo, bool rotation = true)
	{
		// Turns the parent -90 or +90 degrees about z for the two landscape native orientations.
		// Other orientations, or rotation false, leave it alone. Each Init call rotates the parent
		// again.
		if (rotation && GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeRight)
		{
			transform.parent.Rotate(0, 0, -90);
		}
		else if (rotation && GlobalData.Instance.g_NativeOrientation == ScreenOrientation.LandscapeLeft)
		{
			transform.parent.Rotate(0, 0, 90);
		}

		// The current index is written into the reward info before it is kept for
		// m_rewardPopup.Init.
		rewardInfo.nStampIndex = nCurrentIndex;

		m_rewardInfo     = rewardInfo;
		m_bRewardSlot    = bRewardSlot;
		m_nCurrentIndex  = nCurrentIndex;

		// 인게임 Exit일 경우 일단 인풋 막음
		if (GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.GamePlay)
		{
			O2Singleton<GUI_GamePlay>.Ptr.Inputblock(true, false);
		}
	}

	public void Show()
	{
		gameObject.SetActiveRecursively(true);

		if (!m_initDefPos)
		{
			m_initDefPos     = true;
			m_DefPosition    = transform.position;
		}

		// 인게임 Exit일 경우 일단 인풋 막음
		if (GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.GamePlay)
		{
			O2Singleton<GUI_GamePlay>.Ptr.Inputblock(true, false);
		}

		m_rewardPopup.gameObject.SetActiveRecursively(false);
		m_subRewardPopup.gameObject.SetActiveRecursively(false);

		// Allocated once and sized from m_stamp. Show assumes m_slotOn, m_lock, m_lockAni and
		// m_bRewardSlot are at least as long.
		if ( m_stampAni == null )
		{
			m_stampAni = new EZAnimate[m_stamp.Length];
		}

		// Slots unlock in pairs (0-1, 2-3, ...), so the parity tells how far past the current
		// index the locks are already gone.
		int nEvenOdd = m_nCurrentIndex % 2;

		//스탬프 ui 초기화
		for ( int i = 0 ; i < m_stamp.Length ; i++ )
		{
			m_stampAni[i] = m_stamp[i].GetComponent<EZAnimate>();

			if ( i > m_nCurrentIndex )
			{
				m_slotOn[i].Hide(true);
				m_stamp[i].Hide(true);

				// At index 0 only slot 1 takes this branch: its lock image is hidden and the lock
				// animation sprite stays visible, so OnActiveAnimEnd can play the unlock.
				if ( m_nCurrentIndex== 0 && i < 2)				//처음이라 0~1 까지 락이 비활성화되있다면.
				{
					m_lockAni[i].Hide(false);
					m_lock[i].Hide(true);
				}
				else if ( m_nCurrentIndex + (2 - nEvenOdd)  > i )	//현재 인덱스 기준으로 이미 락 해제된 경우 락을 바로 비활성화 시켜줌.
				{
					m_lock[i].Hide(true);
					m_lockAni[i].Hide(true);
				}
				else
				{
					m_lock[i].Hide(false);
					m_lockAni[i].Hide(false);
				}

			}
			else
			{
				if ( m_nCurrentIndex == 0 )
				{
					m_lockAni[i].Hide(false);
					m_lock[i].Hide(true);
				}
				else
				{
					m_lockAni[i].Hide(true);
					m_lock[i].Hide(true);
				}


				// The current slot's on-image and stamp stay hidden here; OnUnlockAniEnd and
				// OnSlotImageFadeInEnd reveal them later.
				if ( m_nCurrentIndex != i )
				{
					m_slotOn[i].Hide(false);
					m_stamp[i].Hide(false);
				}
				else
				{
					m_slotOn[i].Hide(true);
					m_stamp[i].Hide(true);
				}


				if ( m_bRewardSlot[i] )
				{
					m_stamp[i].PlayAnim(1);
				}
				else
				{
					m_stamp[i].PlayAnim(0);
				}
			}
		}

		// Both branches slide in over 0.3 s with exponential-out easing and end in
		// OnActiveAnimEnd; only the two offset values differ with the display orientation.
		if(GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft)
		{
			AnimateScreenInOut.Do(gameObject
				, 1.0f, 0.0f, true, m_DefPosition
				, ContentsControl.CONTENT_SIZE
				, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut)
				, 0.3f, 0, null, OnActiveAnimEnd);
		}
		else
		{
			AnimateScreenInOut.Do(gameObject
				, 0.0f, -1.0f, true, m_DefPosition
				, ContentsControl.CONTENT_SIZE
				, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut)
				, 0.3f, 0, null, OnActiveAnimEnd);
		}
	}

	public void Close()
	{
		if(GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft)
		{
			AnimateScreenInOut.Do(gameObject
				, 1.0f, 0.0f, false, m_DefPosition
				, ContentsControl.CONTENT_SIZE
				, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialIn)
				, 0.3f, 0, null, OnDeActiveAnimEnd);
		}
		else
		{
			AnimateScreenInOut.Do(gameObject
				, 0.0f, -1.0f, false, m_DefPosition
				, ContentsControl.CONTENT_SIZE
				, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialIn)
				, 0.3f, 0, null, OnDeActiveAnimEnd);
		}
	}

	//들어오는 에니메이션이 종료되었을 때 호출됨.
	void OnActiveAnimEnd(EZAnimation anim)
	{
		// At index 0 the slot 0 and 1 unlock plays first, and OnUnlockAniEnd waits for slot 1's
		// lock animation to finish. Any other index goes straight to OnUnlockAniEnd.
		if ( m_nCurrentIndex == 0 )
		{
			m_lockAni[m_nCurrentIndex+1].SetAnimCompleteDelegate(OnUnlockAniEnd);
			StartCoroutine(PlayUnlockAni(m_nCurrentIndex, 0));

		}
		else
		{
			OnUnlockAniEnd(null);
		}

	}

	void SpriteAniEnd(SpriteBase sprite)
	{
		sprite.Hide(true);
	}

	/// <summary>
	/// Waits fDelay, plays the lock animation at nIndex, then starts nIndex + 1 after half that
	/// animation's length. For example, a 0.8 s animation starts the second lock 0.4 s later.
	/// nIndex + 1 must be a valid slot.
	/// </summary>
	IEnumerator PlayUnlockAni(int nIndex, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);

		m_lock[nIndex].Hide(true);
		m_lockAni[nIndex].SetAnimCompleteDelegate(SpriteAniEnd);

		m_lockAni[nIndex].PlayAnim(0);
		fDelay = m_lockAni[nIndex].GetCurAnim().GetDuration();

 		if (GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.GamePlay)
		{
			GameResultContents.Instance.PlaySound(m_unlockSound);
		}

 		fDelay *= 0.5f;

		yield return new WaitForSeconds(fDelay);

		m_lock[nIndex + 1].Hide(true);
		m_lockAni[nIndex + 1].PlayAnim(0);

		if (GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.GamePlay)
		{
			GameResultContents.Instance.PlaySound(m_unlockSound);
		}
	}


	void OnUnlockAniEnd(SpriteBase sprite)
	{
		// Guards the index before reading m_slotOn, since the fade name and slot come straight
		// from m_nCurrentIndex.
		if (m_nCurrentIndex >= m_slotOn.Length || m_nCurrentIndex < 0)
		{
			return;
		}

		m_slotOn[m_nCurrentIndex].Hide(false);
		// The animation name is built from the index, so index 3 plays "FadeIn3".
		m_OnImageFadeAni.PlayAnim(string.Format("FadeIn{0}" ,m_nCurrentIndex));
	}



	void OnSlotImageFadeInEnd()
	{
		// A reward slot activates the popup and wires its close and button handlers. Any other
		// slot shows its stamp, plays animation 0 and, after gameplay, the stamp sound.
		if ( m_bRewardSlot[m_nCurrentIndex] )
		{
			m_rewardPopup.gameObject.SetActiveRecursively(true);
			m_rewardPopup.Init(m_rewardInfo, OnRewardPopupClose , OnGetClick , OnPassClick , OnReplaceClick);
		}
		else
		{
			m_stamp[m_nCurrentIndex].Hide(false);
			m_stampAni[m_nCurrentIndex].PlayAnim(0);

 			if ( GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.GamePlay )
			{
				GameResultContents.Instance.PlaySound(m_stampSound);
			}
		}
	}


	void OnCompleteStampAni()
	{
		Close();
	}

	/// <summary>
	/// Input is unblocked and the close delegate runs while this object is still active;
	/// deactivation comes last.
	/// </summary>
	void OnDeActiveAnimEnd(EZAnimation anim)
	{
		if (GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.GamePlay)
		{
			O2Singleton<GUI_GamePlay>.Ptr.Inputblock(false, false);
		}

		if ( m_closeDelegate != null )
		{
			m_closeDelegate();
		}

		gameObject.SetActiveRecursively(false);
	}

	void OnRewardPopupClose()
	{
		StartCoroutine(PlayStampClearAni(0));
	}

	void OnReplaceClick()
	{
	}

	void OnSubRewardClose()
	{
		StartCoroutine(PlayStampClearAni(0));
	}

	void OnGetClick()
	{
	}

	/// <summary>
	/// Shows the current stamp with animation 1, then unlocks slots index + 1 and index + 2 after
	/// 0.5 s. When slot index + 2's lock animation completes, OnPassClickAniEnd hides the popup and
	/// closes. Needs index + 2 to be within m_lockAni.
	/// </summary>
	void OnPassClick()
	{
		m_stamp[m_nCurrentIndex].Hide(false);
		m_stampAni[m_nCurrentIndex].PlayAnim(1);

		m_lockAni[m_nCurrentIndex + 2].SetAnimCompleteDelegate(OnPassClickAniEnd);
		StartCoroutine(PlayUnlockAni(m_nCurrentIndex+1, 0.5f));

	}


	void OnPassClickAniEnd(SpriteBase sprite)
	{
		Debug.Log("OnPassClickAniEnd");
		m_rewardPopup.gameObject.SetActiveRecursively(false);
		Close();
	}


	/// <summary>
	/// Walks from the current index down to 0 and plays lock animation 1 on each slot, waiting 30%
	/// of that animation's length between slots. For example, a 1 s animation at index 2 starts at
	/// about 0, 0.3 and 0.6 s, then a further 1 s passes before closing.
	/// </summary>
	IEnumerator PlayStampClearAni( float fDelay )
	{
		yield return new WaitForSeconds(fDelay);

		for ( int i = m_nCurrentIndex; i > -1; i-- )
		{
			m_lockAni[i].Hide(false);
			m_lockAni[i].PlayAnim(1);
			fDelay = m_lockAni[i].GetCurAnim().GetDuration() * 0.30f;

			if (GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.GamePlay)
			{
				GameResultContents.Instance.PlaySound(m_lockSound);
			}

			yield return new WaitForSeconds(fDelay);
		}

		yield return new WaitForSeconds(1);

		OnPlayStampClearAniEnd();

	}

	void OnPlayStampClearAniEnd()
	{
		m_rewardPopup.gameObject.SetActiveRecursively(false);
		Close();
	}
}

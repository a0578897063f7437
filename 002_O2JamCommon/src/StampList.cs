/*
 * Stamp panel. Init activates it and hides the reward popup, sets slot and stamp visibility and
 * frames from the reward flags and current index, then slides the panel in. When the slide ends,
 * UpdateUI shows the reward popup for a reward slot, or else reveals and animates the current
 * stamp. Close slides the panel out and deactivates it when done.
 */
using UnityEngine;

public class StampList : UnityBehaviour
{
	public PackedSprite[] m_slot;
	public PackedSprite[] m_stamp;
	public PackedSprite[] m_slotOn;
	private EZAnimate[] m_stampAni;

	bool[] m_bRewardSlot;

	int m_nCurrentIndex;

	Vector3				m_DefPosition;

	public RewardPopup	m_rewardPopup;

	protected override void DoAwake()
	{
		m_DefPosition = transform.position;

	}

	/// <summary>
	/// bRewardSlot, m_slot and m_slotOn must each have at least m_stamp.Length entries, and
	/// UpdateUI later indexes them with nCurrentIndex.
	/// </summary>
	public void Init(bool[] bRewardSlot, int nCurrentIndex)
	{
		gameObject.SetActiveRecursively(true);
		m_rewardPopup.gameObject.SetActiveRecursively(false);
		
		m_bRewardSlot = bRewardSlot;
		m_nCurrentIndex = nCurrentIndex;

		// The animation array is allocated once and refilled on every Init.
		if (m_stampAni == null)
		{
			m_stampAni = new EZAnimate[m_stamp.Length];
		}
		
		for (int i = 0; i < m_stamp.Length; ++i)
		{
			m_stampAni[i] = m_stamp[i].GetComponent<EZAnimate>();

			// With index 2, slots 0 and 1 show stamps, slot 2 shows its slot-on image with the
			// stamp hidden until UpdateUI, and slots 3 and up hide both.
			if (i > nCurrentIndex)
			{
				m_slotOn[i].Hide(true);
				m_stamp[i].Hide(true);
			}
			else
			{	
				m_slotOn[i].Hide(false);
				if (m_nCurrentIndex != i)
				{
					m_stamp[i].Hide(false);
				}
				else
				{
					m_stamp[i].Hide(true);
				}
				if(m_bRewardSlot[i] == true)
				{
					m_stamp[i].PlayAnim(1);
				}
				else
				{
					m_stamp[i].PlayAnim(0);
				}
			}
			
			if (m_bRewardSlot[i] == true)
			{
				m_slot[i].PlayAnim(1);
			}
			else
			{
				m_slot[i].PlayAnim(0);
			}
		}

		AnimateScreenInOut.Do(gameObject, 0f, -1f, true, m_DefPosition * EZCamera.CameraScale,
		ContentsControl.CONTENT_SIZE * EZCamera.CameraScale,
		EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.5f, 0f,
		null,
		new EZAnimation.CompletionDelegate(OnActiveAnimEnd)
		);

	}

	public void Close()
	{
		AnimateScreenInOut.Do(gameObject, 0f, -1f, false, m_DefPosition * EZCamera.CameraScale,
		ContentsControl.CONTENT_SIZE * EZCamera.CameraScale,
		EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.5f, 0f,
		null,
		new EZAnimation.CompletionDelegate(OnDeActiveAnimEnd)
		);
	}

	private void OnActiveAnimEnd(EZAnimation anim)
	{
		UpdateUI();
	}
	
	private void UpdateUI()
	{
		if(m_bRewardSlot[m_nCurrentIndex] == true)
		{
			m_rewardPopup.gameObject.SetActiveRecursively(true);
		}
		else
		{
			m_stamp[m_nCurrentIndex].Hide(false);
			m_stampAni[m_nCurrentIndex].PlayAnim(0);
			Debug.Log("Ani");
		}
	}

	private void OnCompleteStampAni()
	{
		Debug.Log("OnCompleteStampAni");

		Close();

	}
	
	private void OnDeActiveAnimEnd(EZAnimation anim)
	{
		gameObject.SetActiveRecursively(false);
	}

	private void OnRewardPopupClose()
	{
		Close();
	}
}

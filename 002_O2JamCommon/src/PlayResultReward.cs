/*
 * Draws a word collection board on the result screen, with slots grouped in rows of five.
 * DoOnEnable hides everything, then reshows the slots already collected, using mission_step and
 * mission_forward. WordCollectAnimationStart computes the same start and end indexes, wires the
 * WordSlot callbacks, shows the slots before the start and stamps the range from startIndex up to
 * endIndex in steps of 0.3 seconds. When a stamp that completes a row of five ends, the bonus
 * count sprite appears. When the stamp marked LastWord ends, OnMissionClear plays the collect
 * effect if a row is complete, then after one second calls the end delegate once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayResultReward : ResultInfoItemBase
{
	public PackedSprite m_BonusCount;
	public SimpleSprite m_WordCollectEffect;
	public List<PackedSprite> m_wordCollectList = new List<PackedSprite>();
	private int m_RewardCount;
	private int endIndex;
	private int startIndex;
	
	public delegate void WordCollectAnimationEndDelegate(WordSlot slot);
	public WordCollectAnimationEndDelegate OnWordCollectAnimationEnd;
	
	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		m_WordCollectEffect.gameObject.SetActiveRecursively(false);
		foreach (PackedSprite ps in m_wordCollectList)
		{
			ps.Hide(true);
		}
		m_BonusCount.Hide(true);
		if (GlobalData.Instance.g_NowPlayData.mission_step!=-1 && GlobalData.Instance.g_NowPlayData.is_album_play)
		{
			// Example: step 7 with forward 2 gives a positive difference, so startIndex is 5 and
			// endIndex is 7. Step 2 with forward 4 gives difference -2, so startIndex is 5-2=3 and
			// endIndex is 7. Step 5 with forward 5 gives 5-0, which wraps to 0, so endIndex is 5.
			int minusResult = System.Math.Abs(GlobalData.Instance.g_NowPlayData.mission_step-GlobalData.Instance.g_NowPlayData.mission_forward);
			
			startIndex = minusResult;
			if(GlobalData.Instance.g_NowPlayData.mission_step-GlobalData.Instance.g_NowPlayData.mission_forward <= 0)
			{
				startIndex= 5-minusResult%5;
				if(startIndex == 5)
					startIndex = 0;
			}

			endIndex = startIndex+GlobalData.Instance.g_NowPlayData.mission_forward;

			// With exactly five sprites the board wraps, and the first endIndex%5 slots are shown
			// (endIndex 7 shows slots 0 and 1, endIndex 5 shows none). Otherwise the slots from
			// the start of endIndex's row up to endIndex are shown (endIndex 7 shows 5 and 6).
			if (m_wordCollectList.Count == 5)
			{
				for (int j = 0; j < endIndex%5; ++j)
				{
					m_wordCollectList[j].Hide(false);
					m_wordCollectList[j].PlayAnim(0);
				}
			}
			else 
			{
				for (int j = (endIndex/5)*5; j < endIndex ; ++j)
				{
					m_wordCollectList[j].Hide(false);
					m_wordCollectList[j].PlayAnim(0);
				}
			}
			
			m_BonusCount.Hide(true);
		}
	}

	protected override void UpdateAlbumResult(List<PlayMusicData> playMusicDataList)
	{
	}

	protected override void UpdateResult(PlayMusicData playMusicData)
	{
	}

	protected override void DoOnDisable()
	{
		base.DoOnDisable();
	}
    private void OnCollectAnimNewlineStart(EZAnimation anim)
    {
        GameObject go = anim.GetSubject() as GameObject;
        if (go != null)
            go.GetComponent<PackedSprite>().Hide(false);
    }

    private void OnCollectAnimNewlineEnd(EZAnimation anim)
    {

    }

    private void OnCollectAnimFullStart(EZAnimation anim)
    {
        GameObject go = anim.GetSubject() as GameObject;
        if (go != null)
            go.GetComponent<PackedSprite>().Hide(false);
    }

    private void OnCollectAnimFullEnd(EZAnimation anim)
    {
        GameObject go = anim.GetSubject() as GameObject;
        if (go != null)
        {
            int index = go.GetComponent<WordSlot>().SlotIndex;
            // Hides the five slots of the row ending at this slot, so the slot index must be at
            // least 4.
            for (int i = index - 4; i <= index; ++i)
            {
                m_wordCollectList[i].Hide(true);
            }
        }
		m_RewardCount++;

		m_BonusCount.Hide(false);
		// m_RewardCount counts completed rows, so the first full row plays frame 0.
		m_BonusCount.PlayAnim(m_RewardCount-1);
    }

	private void OnCollectAnimStart(EZAnimation anim)
	{
        GameObject go = anim.GetSubject() as GameObject;
        if (go != null)
            go.GetComponent<PackedSprite>().Hide(false);
	}
	
	private void OnCollectAnimEnd(EZAnimation anim)
	{

	}
	
	private void OnLastCollectAnimEnd(EZAnimation anim)
	{

	}
	
	public void WordCollectAnimationStart(int total, int forward, WordCollectAnimationEndDelegate animationEndDelegate)
	{
		OnWordCollectAnimationEnd = animationEndDelegate;
		// The reward count restarts for each new animation run.
		m_RewardCount = 0;
		if (m_BonusCount != null)
		{
			m_BonusCount.Hide(true);
		}

		int stampCount = 0;
		
		// The start index is computed the same way as in DoOnEnable: from the absolute difference,
		// wrapped into 0..4 when the difference is not positive.
		startIndex = System.Math.Abs(total-forward);
		if(total - forward <= 0)
		{
			startIndex= 5-startIndex%5;
			if(startIndex == 5)
				startIndex = 0;
		}

		endIndex = startIndex+forward;
		WordSlot ws = null;
		for (int i = 0; i < m_wordCollectList.Count; ++i)
		{
			ws = m_wordCollectList[i].GetComponent<WordSlot>();
			if (ws == null)
				continue;
			ws.OnEndClear = OnEndClearAnimation;
			ws.OnEndStamp = OnEndStampAnimation;
			ws.OnStartClear = OnStartClearAnimation;
			ws.OnStartStamp = OnStartStampAnimation;
			
			// For non-negative i, (i/5)*5+(i%5) equals i, so every slot before startIndex is shown
			// as already collected and the rest start hidden.
			if(startIndex > ((i/5)*5)+(i%5))
			{
				ws.Show(true);
			}
			else
			{
				ws.Show(false);
			}
				
			if (i >= startIndex && i < endIndex)
			{
				// Only the last stamped slot is marked LastWord. Its stamp end starts
				// OnMissionClear. Delays run 0, 0.3, 0.6 and so on in stamp order.
				if (stampCount == forward-1)
					ws.SlotType = WordSlot.eWordSlotType.LastWord;			
				else
					ws.SlotType = WordSlot.eWordSlotType.None;
				ws.Stamp(0.3f * stampCount);
				++stampCount;
			}
		}
	}

	public void MissionClear( bool isAlbum )
	{

		// When the bonus is showing and endIndex is not a multiple of five, only the bonus is
		// hidden and no slot is cleared.
		if( !m_BonusCount.IsHidden() && endIndex%5 != 0 )
		{
			m_BonusCount.Hide(true);
			return;
		}

		int clearCount = 0;

		WordSlot ws = null;
		for (int i = m_wordCollectList.Count - 1; i >= 0; --i)
		{
			ws = m_wordCollectList[i].GetComponent<WordSlot>();

			if(!m_wordCollectList[i].IsHidden() && ws != null)
			{
				// Visible slots are cleared from the last one backward, and the integer division
				// shapes the delay: the first four cleared get 0.25, 0.3, 0.45 and 0.65 seconds,
				// and the fifth gets 0.85.
				ws.Clear(0.2f * clearCount + (int)(5 / (clearCount+1))*0.05f);
				++clearCount;
			}
		}
		m_BonusCount.Hide(true);
	}
	
	private void OnWordClearAnimationEnded(EZAnimation anim)
	{
		GameObject go = anim.GetSubject() as GameObject;
		if (go != null)
		{
			go.GetComponent<PackedSprite>().Hide(true);
		}
	}
	
	private void OnStartStampAnimation(WordSlot slot)
	{
		// When the first slot of a new row is stamped, the previous row's five slots are hidden.
		// For slot 0 the loop starts at -5 and stops at once because of the i >= 0 check.
		if (((slot.SlotIndex) % 5) == 0)
        {
            WordSlot collectSlot = null;
            for (int i = slot.SlotIndex - 5; i < slot.SlotIndex && i >= 0; ++i)
            {
                collectSlot = m_wordCollectList[i].GetComponent<WordSlot>();
                if (collectSlot != null)
                    collectSlot.Show(false);
            }
        }
	}
    private IEnumerator OnMissionClear(WordSlot slot)
    {
        // Only when the final stamped slot completes a row does the effect play and CollectFinish
        // run on the five slots from endIndex-5 to endIndex-1.
        if ((slot.SlotIndex + 1) % 5 == 0)
        {
            WordSlot collectSlot = null;
            m_WordCollectEffect.gameObject.SetActiveRecursively(true);
            m_WordCollectEffect.gameObject.animation.Play();
            for (int i = endIndex-5; i < endIndex; ++i)
            {
                collectSlot = m_wordCollectList[i].GetComponent<WordSlot>();
                collectSlot.CollectFinish();
            }
        }
        yield return new WaitForSeconds(1.0f);
        if (OnWordCollectAnimationEnd != null)
            OnWordCollectAnimationEnd(slot);
        // Cleared after the call, so the end delegate fires once per WordCollectAnimationStart.
        // The null check in OnEndStampAnimation then stops the coroutine from starting again.
        OnWordCollectAnimationEnd = null;
    }
	private void OnEndStampAnimation(WordSlot slot)
	{
		if (((slot.SlotIndex + 1) % 5) == 0)
        {
			
			m_BonusCount.Hide(false);
			// Frame (SlotIndex+1)/5-1: slot 4 shows frame 0, slot 9 shows frame 1.
			m_BonusCount.PlayAnim((slot.SlotIndex+1)/5-1);
		}
        if (slot.SlotType == WordSlot.eWordSlotType.LastWord && OnWordCollectAnimationEnd != null)
        {
            StartCoroutine(OnMissionClear(slot));
        }
	}
    public void TestMissionEnd()
    {
        WordSlot ws = null;
        // Runs the mission clear sequence on the last slot in the list.
        ws = m_wordCollectList[m_wordCollectList.Count - 1].GetComponent<WordSlot>();
        StartCoroutine(OnMissionClear(ws)); 
    }
	
	private void OnStartClearAnimation(WordSlot slot)
	{
		
	}
	private void OnEndClearAnimation(WordSlot slot)
	{

	}
}

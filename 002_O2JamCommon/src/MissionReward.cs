/*
 * Runs a mission reward popup in which the player flips face-down reward cards to reveal the
 * entries of GlobalData.Mission.DropInfo in order, and each revealed item flies into its matching
 * mission slot to raise that slot's progress count. Popup builds and activates the prefab and
 * calls Show, which credits POINT and GEM drops to the player's balance at once; PreActivation and
 * PostActivation set up slot counts, images, the remaining-time timer and the card callbacks. Free
 * picks are counted by GlobalData.Mission.RemainRewardCount, and a nine-second countdown opens a
 * random card if the player waits. When the free picks run out, the unopened cards become gold
 * cards that cost coins and are resolved through a server request and its ack. OnTouchedDone
 * closes the popup, first playing the point and gem panel if either balance changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionReward : GUIBehaviour 
{
	/// <summary>
	/// Rotated to the device orientation in PreActivation and faded by Show.
	/// </summary>
	public GameObject blockInput;

	public delegate void CloseMissionRewardDelegate(bool isBuyCardComplete);
	public CloseMissionRewardDelegate OnCloseMissionReward = null;

	/// <summary>
	/// Cards still face down; a card leaves this list only when its flip animation ends, so the
	/// countdown timeout and the gold conversion only reach unopened cards.
	/// </summary>
	public List<RewardCard> m_cardList = null;
    /// <summary>
    /// Its Count is the index of the next DropInfo entry to reveal and of the CardRewardImageKey
    /// entry a gold card fills; its last element is the card credited when a collect animation
    /// lands.
    /// </summary>
    public List<RewardCard> m_flipedCard = new List<RewardCard>();

	/// <summary>
	/// m_slot, m_missionImageLoader and m_MissionCollectEffect are indexed by mission slot, while
	/// m_cardRewardImageLoader and m_ItemGetEffect are indexed by a card's CardIndex.
	/// </summary>
	public List<GameObject> m_slot = new List<GameObject>();
	public List<ImageLoader> m_missionImageLoader = new List<ImageLoader>();
	public List<ImageLoader> m_cardRewardImageLoader = new List<ImageLoader>();
	public List<PackedSprite> m_MissionCollectEffect = new List<PackedSprite>();

    public ImageLoader m_rewardImageLoader = null;        
    public FT_Text[] m_slotText = new FT_Text[4];
    public FT_Text m_remainTime = null;
    /// <summary>
    /// Displayed progress per slot: starts at the mission count minus this round's matching drops
    /// and rises by one as each collect animation lands.
    /// </summary>
    private int[] currentCount = new int[MissionData.SLOT_COUNT];
    public List<SimpleSprite> m_ItemGetEffect = new List<SimpleSprite>();
	readonly Color darkGray = new Color(0.2f, 0.2f, 0.2f, 1);
    public ProgressControl m_ProgressControl = null;
	public FT_Text m_MissionRewardNotice = null;

    public FT_Text m_RemainCount = null;
	public PackedSprite m_remainCountIcon = null;
	/// <summary>
	/// Seconds left before a card is opened automatically; set to 9 by StartCountdown.
	/// </summary>
	private short countdown = 0;
	public FT_Text m_CountdownText = null;
    public UIButton m_MissionDoneButton = null;

    public ResultPointGemPanel m_ResultPointGem = null;


    public override int GetGUIType()
    {
        return (int)GlobalEnum.GUIType.MissionReward;
    }

    protected override void DoOnEnable()
    {
        m_ResultPointGem.UpdateGemAndPoint();
    }

	protected override void PostActivation()
	{
		for(int i=0; i<MissionData.SLOT_COUNT; ++i)
		{
			m_MissionCollectEffect[i].Hide(true);
		}

		for (int i = 0; i < MissionData.REWARD_COUNT; ++i)
		{
			m_cardList[i].m_UsingGoldCardEffect.gameObject.SetActiveRecursively(false);
			m_cardList[i].m_price.gameObject.SetActiveRecursively(false);
		}

		m_MissionRewardNotice.SetText(GlobalData.GetString(StringDataEnum.UITEXT.PLEASE_SELECT_CARD));
		
		m_remainCountIcon.Hide(false);

		// The icon's animation index is one less than the picks left, so two remaining picks play
		// animation 1; with none the icon is hidden.
		if(GlobalData.Mission.RemainRewardCount>0)	m_remainCountIcon.PlayAnim(GlobalData.Mission.RemainRewardCount-1);
		else m_remainCountIcon.Hide(true);

		m_remainTime.SetText(GlobalData.Mission.GetMissionRemainTimeDesc());

		// The Done button starts faded and disabled; OnFlipAnimationEnded re-enables it once the
		// free picks are used up.
		AnimateFadeAlpha.Do(m_MissionDoneButton.gameObject, EZAnimation.ANIM_MODE.To, 1, 0.2f, true, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0, null,null);
		m_MissionDoneButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);		

		if(GlobalData.Mission.RemainRewardCount>0)	StartCountdown();
	}

    protected override void PreActivation()
    {
        Debug.Log("PreActivation()");
        base.PreActivation();
        blockInput.transform.localEulerAngles = new Vector3(0, 0, GlobalData.Instance.GetOrientationAngle());

        // For each slot, j counts the drops of that slot's item type and is subtracted, so the
        // shown count excludes this round's drops until their cards are collected.
        ushort i = 0, j = 0;
        if (GlobalData.Mission.MyMissionInfoList.Count == MissionData.SLOT_COUNT)
        {
            for (i = 0; i < MissionData.SLOT_COUNT; i++)
            {
                j = 0;
                for (int k = 0; k < GlobalData.Mission.DropInfo.Count; ++k)
                {
                    if (GlobalData.Mission.MyMissionInfoList[i].itemType == GlobalData.Mission.DropInfo[k].itemType)
                    {
                        j++;
                    }
                }

                // Example: item_count 5 with two matching drops gives 3; if GetTotal(i) is 3 the
                // slot shows MAX in red, if it is 4 it shows "3/4".
                currentCount[i] = GlobalData.Mission.MyMissionInfoList[i].item_count - j;
                // Clamped so more matching drops than item_count cannot show a negative count.
                if (currentCount[i] < 0) currentCount[i] = 0;
                if (currentCount[i] >= GlobalData.Mission.GetTotal(i))
                {
                    m_slotText[i].SetText("MAX");
                    m_slotText[i].SetColor(Color.red);
                    SimpleSprite sprite = m_missionImageLoader[i].GetComponent<SimpleSprite>();
                    sprite.SetColor(Color.white);
                }
                else if(currentCount[i] > 0)
                {
                    m_slotText[i].SetText(currentCount[i] + "/" + GlobalData.Mission.GetTotal(i));
                    m_slotText[i].SetColor(Color.white);
                    SimpleSprite sprite = m_missionImageLoader[i].GetComponent<SimpleSprite>();
                    sprite.SetColor(Color.white);
                }
                else
                {
                    m_slotText[i].SetText(currentCount[i] + "/" + GlobalData.Mission.GetTotal(i));
                    m_slotText[i].SetColor(Color.white);
                    SimpleSprite sprite = m_missionImageLoader[i].GetComponent<SimpleSprite>();
                    // Slots with no progress yet are drawn dark gray.
                    sprite.SetColor(darkGray);
                }
            }
        }

        // Mission images are loaded only when there is exactly one key per slot.
        if (GlobalData.Mission.MissionImageKey.Length == MissionData.SLOT_COUNT)
        {
            for (i = 0; i < MissionData.SLOT_COUNT; i++)
            {
                m_missionImageLoader[i].SetImage(GlobalData.Mission.MissionImageKey[i], DownloadData.DATA_TYPE.Mission_Item);
                m_missionImageLoader[i].UpdateState();
            }
        }

        m_rewardImageLoader.SetImage(GlobalData.Mission.RewardImageKey, DownloadData.DATA_TYPE.Mission_Item);
        m_rewardImageLoader.UpdateState();

        if (null != m_ProgressControl)
        {
            // The timer pulls the remaining time from GlobalData.Mission and refreshes the text on
            // each update; PreDeactivation removes both handlers.
            m_ProgressControl.OnProgressData += GlobalData.Mission.GetMissionRemainTime;
            m_ProgressControl.OnProgressUpdate += OnTimeUpdate;
            m_ProgressControl.StartTimer();
        }

        // Every card reports touches and flip ends back here; this wiring drives the reveal flow.
        foreach (RewardCard card in m_cardList)
        {
            card.OnCardTouched = OnTouchedCard;            
            card.OnFlipAnimationEnded = OnFlipAnimationEnded;
        }
    }

    void OnTimeUpdate()
    {
        m_remainTime.SetText(GlobalData.Mission.GetMissionRemainTimeDesc());
    }

    protected override void PreDeactivation()
    {
        base.PreDeactivation();
        // Undoes the subscriptions made in PreActivation and closes every image loader this popup
        // opened.
        m_ProgressControl.OnProgressData -= GlobalData.Mission.GetMissionRemainTime;
        m_ProgressControl.OnProgressUpdate -= OnTimeUpdate;
        foreach (ImageLoader image in m_missionImageLoader)
        {
            image.Close();
        }
        foreach(ImageLoader image in m_cardRewardImageLoader)
        {
            image.Close();
        }
        m_rewardImageLoader.Close();
    }

    void Show()
    {
        Vector3 v = gameObject.transform.position;
        v.x = v.y = 0;
        
        // The current z scale is kept so the scale-in only changes x and y.
        float depth = gameObject.transform.localScale.z;
        AnimateFadeAlpha.Do(blockInput, EZAnimation.ANIM_MODE.To, 0, 0.3f, true,
			                                    EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.QuadratIn), 0.3f, 0, null,null);
        // Scales the popup up from zero with BackEaseOut over 0.3 s.
        AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.To, new Vector3(0, 0, depth), new Vector3(1, 1, depth),
                                    EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.BackEaseOut), 0.3f, 0, null,null);

        m_ResultPointGem.gameObject.SetActiveRecursively(false);
        // Start and End begin equal; drops then raise only the End values while NetworkData's
        // balance is raised at once. Example: 100 coins and a 50 POINT drop give StartPoint 100,
        // EndPoint 150 and Coin 150.
        m_ResultPointGem.StartPoint = m_ResultPointGem.EndPoint = (int)BRIVONOR.Singleton<NetworkData>.Instance.Coin;
        m_ResultPointGem.StartGem = m_ResultPointGem.EndGem = (int)BRIVONOR.Singleton<NetworkData>.Instance.GEM;

        for (int i = 0; i < GlobalData.Mission.DropInfo.Count; ++i)
        {
            // Null drop entries are skipped.
            if (null == GlobalData.Mission.DropInfo[i]) continue;
            if (GlobalData.Mission.DropInfo[i].itemType == eMissionType.POINT)
            {
                changedPoint = true;	//show result point & gem
                Debug.LogError("GlobalData.Mission.DropInfo[i].itemType - : " + GlobalData.Mission.DropInfo[i].itemType);
                m_ResultPointGem.EndPoint += GlobalData.Mission.DropInfo[i].item_value;
                BRIVONOR.Singleton<NetworkData>.Instance.Coin += GlobalData.Mission.DropInfo[i].item_value;
            }
            else if (GlobalData.Mission.DropInfo[i].itemType == eMissionType.GEM)
            {
                changedGem = true;	//show result point & gem
                m_ResultPointGem.EndGem += GlobalData.Mission.DropInfo[i].item_value;
                BRIVONOR.Singleton<NetworkData>.Instance.GEM += GlobalData.Mission.DropInfo[i].item_value;
            }
        }
    }

	bool changedPoint = false;
	bool changedGem = false;

    IEnumerator ClosePopup()
    {
        // Unity's Destroy takes effect after the current frame, so the callback below still runs;
        // clearing it keeps this instance from invoking it again.
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
        // isComplete is true only if a gold card ack reported completion.
        if (OnCloseMissionReward != null)
            OnCloseMissionReward(isComplete);
        OnCloseMissionReward = null;
        yield return null;
    }

	public void OnPointGemAnimationEnd()
	{
		StartCoroutine("ClosePopup");
	}

	public void OnTouchedDone()
	{
		// With a point or gem change the result panel animates first and OnPointGemAnimationEnd
		// closes the popup afterwards; otherwise it closes at once.
		if (changedPoint || changedGem)
		{
			m_ResultPointGem.OnPointGemAnimationEnd = OnPointGemAnimationEnd;
			m_ResultPointGem.Show(changedPoint, changedGem);
		}
		else
		{
			StartCoroutine("ClosePopup");
		}
	}

    RewardCard m_selectGoldCard = null;
	public void OnTouchedGoldCard(RewardCard card)
	{
		Debug.Log("Gold Card");
        // All cards are frozen so no other card can be chosen while the purchase is pending; the
        // insufficient-coin branch or OnDisFreezeCard releases them.
        foreach (RewardCard _card in m_cardList)
        {
            _card.FreezCard(true);
        }
        m_selectGoldCard = null;
		m_selectGoldCard = card;
		// Local check against the flip cost; the ack later overwrites the balance with the
		// server's values.
		if (BRIVONOR.Singleton<NetworkData>.Instance.Coin >= GlobalData.Mission.CostCardFlipCoin)
		{
			GUI_GamePlay.Ptr.Inputblock(true, true);

			C2G_RequestAdditionBuyCard packet = new C2G_RequestAdditionBuyCard();
			// open_slot is the index of the gold card being bought.
			packet.open_slot = (byte)card.CardIndex;
			packet.slot1_type = eMissionType.NONE;
			packet.slot2_type = eMissionType.NONE;
			packet.slot3_type = eMissionType.NONE;
			// Each flipped card's type goes into the slot field of its own index.
			foreach (RewardCard _card in m_flipedCard)
			{
				if (_card.CardIndex == 0)
				{
					packet.slot1_type = _card.ItemType;
				}
				else if (_card.CardIndex == 1)
				{
					packet.slot2_type = _card.ItemType;
				}
				else if (_card.CardIndex == 2)
				{
					packet.slot3_type = _card.ItemType;
				}
			}

			// The ack handler is registered before sending so the reply is not missed; the handler
			// removes itself when it runs.
			BRIVONOR.Singleton<NetworkHandler>.Instance.Add_G2C_Handler<G2C_RequestAdditionBuyCardAck>(this.G2C_RequestAdditionBuyCardAck);
			BRIVONOR.Singleton<Network>.Instance.SendPacket(packet);
		}
		else
		{
			// Not enough coins: the buy popup opens and the cards are released again.
			GUI_GamePlay.Ptr.ShowBuyPointPopup();
            foreach (RewardCard _card in m_cardList)
            {
                _card.FreezCard(false);
            }
		}
	}
    public void OnTouchedCard(RewardCard card)
    {
        // Stops the countdown and any pending ChangeRewardState so neither a timeout nor a
        // restarted countdown can act during this flip; the string names must match those used to
        // start them.
        StopCoroutine("Countdown");
		CancelInvoke("ChangeRewardState");
        foreach (RewardCard _card in m_cardList)
        {
            _card.FreezCard(true);
        }
		// Detaches this card's touch callback so the popup stops receiving touches from it.
		card.OnCardTouched = null;

		// Reward index equals the number of cards already flipped: the first flip shows drop 0,
		// the second drop 1, and so on, whichever card is touched. The image comes from the same
		// drop, since DropInfo leaves out entries without an image.
		m_cardRewardImageLoader[card.CardIndex].SetImage(GlobalData.Mission.DropInfo[m_flipedCard.Count].item_image, DownloadData.DATA_TYPE.Mission_Item);
		m_cardRewardImageLoader[card.CardIndex].UpdateState();

        // Type and value come from the same drop as the image; POINT and GEM set the flags that
        // make OnTouchedDone show the result panel.
        card.ItemType = GlobalData.Mission.DropInfo[(ushort)m_flipedCard.Count].itemType;
        card.rewardVaue = GlobalData.Mission.DropInfo[(ushort)m_flipedCard.Count].item_value;
        if (card.ItemType == eMissionType.POINT)
        {
            changedPoint = true;	//show result point & gem
        }
        else if (card.ItemType == eMissionType.GEM)
        {
            changedGem = true;	//show result point & gem
        }
    }

    bool isComplete = false;
	private void G2C_RequestAdditionBuyCardAck(G2C_RequestAdditionBuyCardAck packet)
	{
        
		// isComplete latches: once any ack reports completion it stays true and is passed to
		// OnCloseMissionReward.
		if (!isComplete && packet.is_Compelte)
		{
			isComplete = true;
		}

		// Server values replace the local coin and gem, and the panel's End values follow, so the
		// panel animates from Show's start values to the server totals.
		BRIVONOR.Singleton<NetworkData>.Instance.Coin = packet.point;
		BRIVONOR.Singleton<NetworkData>.Instance.CoinRechargeAtNumCoin = packet.point;
		BRIVONOR.Singleton<NetworkData>.Instance.GEM = packet.gem;
        BRIVONOR.Singleton<NetworkData>.Instance.FreeTicketAt = packet.free_ticket_at;

		m_ResultPointGem.EndPoint = (int)BRIVONOR.Singleton<NetworkData>.Instance.Coin;
		m_ResultPointGem.EndGem = (int)BRIVONOR.Singleton<NetworkData>.Instance.GEM;

		BRIVONOR.Singleton<NetworkHandler>.Instance.Remove_G2C_Handler<G2C_RequestAdditionBuyCardAck>(this.G2C_RequestAdditionBuyCardAck);

		// Input is released before the checks below, so their early returns do not leave input
		// blocked.
		GUI_GamePlay.Ptr.Inputblock(false, false);

		if (m_selectGoldCard == null)
		{
			Debug.LogError("m_selectGoldCard is null!");
			return;
		}

        if (packet.reward_info.item_image == null ||  packet.reward_info.item_image.Length <= 0)
        {
            Debug.LogError("packet.reward_info.item_image==null && packet.reward_info.item_image.Length<=0");
            return;
        }

        // The mission list is replaced by the server's; OnFlipAnimationEnded and
        // OnCollectAnimationEnded read it to find the slot for this card.
        if(null != GlobalData.Mission.MyMissionInfoList)
            GlobalData.Mission.MyMissionInfoList.Clear();
		GlobalData.Mission.MyMissionInfoList = null;
        GlobalData.Mission.MyMissionInfoList = packet.myMissionInfo;
		m_selectGoldCard.ItemType = packet.reward_info.itemType;
        m_selectGoldCard.rewardVaue =  packet.reward_info.item_value;
		if (packet.reward_info.itemType == eMissionType.POINT)
		{
			changedPoint = true;	//show result point & gem
		}
		else if (packet.reward_info.itemType == eMissionType.GEM)
		{
			changedGem = true;	//show result point & gem
		}

		// The bought card is not yet in m_flipedCard, so with three cards flipped its image key
		// goes to entry 3.
		GlobalData.Mission.CardRewardImageKey[m_flipedCard.Count] = packet.reward_info.item_image;
		m_cardRewardImageLoader[m_selectGoldCard.CardIndex].SetImage(GlobalData.Mission.CardRewardImageKey[m_flipedCard.Count], DownloadData.DATA_TYPE.Mission_Item);
		m_cardRewardImageLoader[m_selectGoldCard.CardIndex].UpdateState();

        m_selectGoldCard.OnCardTouched = null;
		m_selectGoldCard.OpenCard();
		m_selectGoldCard = null;
		GUI_GamePlay.Ptr.Inputblock(false, false);
	}

	/// <summary>
	/// Restarting the coroutine by name keeps only one countdown running; the text shows 9 at once.
	/// </summary>
	private void StartCountdown()
	{
		countdown = 9;
		StopCoroutine("Countdown");
		StartCoroutine("Countdown");
		m_CountdownText.gameObject.SetActiveRecursively(true);
		m_CountdownText.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.CARD_SELECT_COUNTDOWN),countdown));
	}

	/// <summary>
	/// Ticks once per second from 9 down; the ninth tick reaches 0, about nine seconds after the
	/// start, and opens a card.
	/// </summary>
	private IEnumerator Countdown()
	{
		while(true)
		{
			yield return new WaitForSeconds(1.0f);
			--countdown;

			m_CountdownText.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.CARD_SELECT_COUNTDOWN),countdown));

			if (countdown <= 0) 
			{
				StopCoroutine("Countdown");

				OnCountdownEnded();
				break;
			}
		}
	}

	private void OnCountdownEnded()
	{
		// Random.Range with ints excludes the upper bound, so the index runs from 0 to Count-1
		// over the unopened cards.
		int index = UnityEngine.Random.Range(0, m_cardList.Count);
		m_cardList[index].OpenCard();
	}
	private void OnChangeGoldCard()
	{
		m_MissionRewardNotice.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.FLIP_CARD_WITH_POINT),GlobalData.Mission.CostCardFlipCoin));
	}
	/// <summary>
	/// Scheduled four seconds after a flip ends while free picks remain; it restarts the countdown
	/// and updates the notice.
	/// </summary>
	private void ChangeRewardState()
	{
		StartCountdown();
		if(GlobalData.Mission.RemainRewardCount > 0)
			m_MissionRewardNotice.SetText(GlobalData.GetString(StringDataEnum.UITEXT.CARD_RESELECT_ENABLE));
		else
			m_MissionRewardNotice.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.FLIP_CARD_WITH_POINT),GlobalData.Mission.CostCardFlipCoin));
	}

	/// <summary>
	/// TICKET values are minutes: 3000 gives "2 DAY", 90 gives "1 HOUR" by integer division, 45
	/// gives "45 MINUTE", and 1 or less logs an error and returns "TICKET".
	/// </summary>
	private string getRewardDesc(int rewardValue, eMissionType type)
	{
		if( type == eMissionType.POINT || type == eMissionType.GEM )
		{
			return rewardValue.ToString() + type.ToString();
		}
		else if( type == eMissionType.TICKET )
		{
			if(rewardValue >= 24*60) return (rewardValue/1440).ToString()+ " DAY";
			else if(rewardValue >= 60) return (rewardValue/60).ToString()+ " HOUR";
			else if(rewardValue > 1) return rewardValue + " MINUTE";
			else
			{
				Debug.LogError("Check Ticket Reward Value : "+ rewardValue);
				return "TICKET";
			}
		}
		else if( type == eMissionType.GUITAR || type == eMissionType.MIKE || type == eMissionType.KEYBOARD || type==eMissionType.DRUM)
		{
			return type.ToString();
		}
		return "UNKNOWN ITEM";
	}

    private void OnFlipAnimationEnded(RewardCard card)
    {
        if (card == null)
        {
            Debug.LogError("card==null");
            return;
        }

        // A missing key reads as 1, so until the guide has been closed once, an instrument card
        // pauses here; OnTouchedCloseMissionGuide stores 0 and calls this method again with the
        // same card so the rest runs.
        if (1 == PlayerPrefs.GetInt("ItemCollectIsFirst", 1) ) 
		{
			if( card.ItemType == eMissionType.DRUM || card.ItemType == eMissionType.GUITAR || card.ItemType == eMissionType.KEYBOARD || card.ItemType == eMissionType.MIKE)
			{
                m_StopCard = card;
				ShowMissionGuide();
				return;
			}
		}


        SimpleSprite sprite = null;
        // Only the first slot of the card's type gets the flying copy; the 1.5 s flight ends in
        // OnCollectAnimationEnded, which raises the count. A card matching no slot flies nowhere
        // and adds no progress.
        for (ushort index = 0; index < GlobalData.Mission.MyMissionInfoList.Count; ++index)
        {
            if( GlobalData.Mission.MyMissionInfoList[index].itemType == card.ItemType )
            {
                sprite = m_cardRewardImageLoader[card.CardIndex].GetComponent<SimpleSprite>();
                if (sprite != null)
                {
                    m_ItemGetEffect[card.CardIndex].Copy(sprite);
	                float delay = Vector3.Distance(sprite.transform.localPosition, m_slot[index].transform.localPosition*(1/EZCamera.CameraScale));
	                AnimatePosition.Do(m_ItemGetEffect[card.CardIndex].gameObject, EZAnimation.ANIM_MODE.To, 
	                                        m_ItemGetEffect[card.CardIndex].gameObject.transform.localPosition, m_slot[index].transform.localPosition*(1/EZCamera.CameraScale),
	                                        false,false,true,true, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.BackEaseOut), 1.5f, 0 * delay * 0.1f, null, OnCollectAnimationEnded);
                	break;
                }
            }
        }
        // Adding the card advances m_flipedCard.Count, so the next touch reveals the next drop,
        // and removing it keeps the countdown and gold conversion away from it.
        m_flipedCard.Add(card);
        m_cardList.Remove(card);

        // Silver cards consume a free pick; any other state hides the remaining-pick display.
        if (card.CurrentCardState == RewardCard.CARD_STATE.silver)
        {
            // Example: 2 picks left drop to 1 and the icon plays animation 0; at 0 picks it also
            // plays animation 0.
            GlobalData.Mission.RemainRewardCount--;
            m_remainCountIcon.Hide(false);
            if (GlobalData.Mission.RemainRewardCount > 0)
                m_remainCountIcon.PlayAnim(GlobalData.Mission.RemainRewardCount - 1);
            else
                m_remainCountIcon.PlayAnim(0);
        }
        else
        {
            m_RemainCount.gameObject.SetActiveRecursively(false);
            m_remainCountIcon.Hide(true);
        }

		m_MissionRewardNotice.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.REWARD_RESULT), getRewardDesc(card.rewardVaue, card.ItemType)));

        m_CountdownText.gameObject.SetActiveRecursively(false);

        // With picks left, ChangeRewardState runs four seconds later unless a new touch cancels
        // it; otherwise the gold notice follows after two seconds, Done is enabled and every
        // unopened card becomes a gold card with the purchase handler.
        if (GlobalData.Mission.RemainRewardCount > 0)
        {
            Invoke("ChangeRewardState", 4.0f);
        }
        else
        {
			Invoke("OnChangeGoldCard", 2.0f);			

			if(m_MissionDoneButton.controlState ==  UIButton.CONTROL_STATE.DISABLED)
			{
				AnimateFadeAlpha.Do(m_MissionDoneButton.gameObject, EZAnimation.ANIM_MODE.To, 0.2f, 1, true, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0, null,null);
				m_MissionDoneButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}

            m_RemainCount.gameObject.SetActiveRecursively(false);
            m_remainCountIcon.Hide(true);

            if (m_cardList.Count > 0)
            {
                foreach (RewardCard _card in m_cardList)
                {
                    _card.ChangeGoldCard();
                    _card.OnGoldCardTouched = OnTouchedGoldCard;
                }
                m_CountdownText.gameObject.SetActiveRecursively(false);
            }
        }

        // Cards still face down, including newly gold ones, are unfrozen one second after the flip
        // ends.
        Invoke("OnDisFreezeCard", 1.0f);
    }
	private void OnDisFreezeCard()
	{
		foreach (RewardCard _card in m_cardList)
		{
			_card.FreezCard(false);
		}
		
	}
    /// <summary>
    /// Credits the most recently flipped card: each slot of its type gains one and plays MaxEffect
    /// on reaching the total, otherwise GetEffect; then every slot is redrawn. Example: total 3,
    /// count 2 becomes 3 and shows MAX in red.
    /// </summary>
    private void OnCollectAnimationEnded(EZAnimation anim)
    {
        GameObject subject = anim.GetSubject() as GameObject;
        if(subject!=null) subject.GetComponent<SimpleSprite>().Hide(true);
        for (ushort index = 0; index < MissionData.SLOT_COUNT; ++index)
        {
            if( GlobalData.Mission.MyMissionInfoList[index].itemType == m_flipedCard[m_flipedCard.Count-1].ItemType )
            {
                currentCount[index]++;
                MissionCollectEffect(index, currentCount[index] >= GlobalData.Mission.GetTotal(index));
            }

            if (currentCount[index] >= GlobalData.Mission.GetTotal(index))
            {
                m_slotText[index].SetText("MAX");
                m_slotText[index].SetColor(Color.red);
                SimpleSprite sprite = m_missionImageLoader[index].GetComponent<SimpleSprite>();
                sprite.SetColor(Color.white);
            }
            else
            {
                m_slotText[index].SetText(currentCount[index] + "/" + GlobalData.Mission.GetTotal(index));
                m_slotText[index].SetColor(Color.white);
                SimpleSprite sprite = m_missionImageLoader[index].GetComponent<SimpleSprite>();
                if (currentCount[index] > 0)
                {
                    sprite.SetColor(Color.white);
                }
                else
                {
                    sprite.SetColor(darkGray);
                }
            }
        }
    }

	/// <summary>
	/// Second step of the effect chain: after a 0.4 s delay the effect fades out over 0.7 s, and
	/// OnFadeinAnimationEnd then hides its sprite.
	/// </summary>
	private void HideMissionCollectEffect(EZAnimation anim)
	{
		GameObject subject = anim.GetSubject() as GameObject;
		if (subject != null) 
		{
			AnimateFadeAlpha.Do(subject, EZAnimation.ANIM_MODE.To, 1, 0, true, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.CircInOut), 0.7f, 0.4f, null, OnFadeinAnimationEnd);
		}
	}

	public void MissionCollectEffect(int index, bool isFull)
	{
		// Only one slot effect is visible at a time; the others are hidden first.
		for(int i = 0 ; i < MissionData.SLOT_COUNT ; ++i)
		{
			m_MissionCollectEffect[i].Hide(true);
		}

		m_MissionCollectEffect[index].gameObject.SetActiveRecursively(true);
		m_MissionCollectEffect[index].Hide(false);
		if(isFull)
		{
			m_MissionCollectEffect[index].PlayAnim("MaxEffect");
		}
		else
		{
			m_MissionCollectEffect[index].PlayAnim("GetEffect");
		}
		
		AnimateFadeAlpha anim = AnimateFadeAlpha.Do(m_MissionCollectEffect[index].gameObject, EZAnimation.ANIM_MODE.To, 0, 1, true, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.CircInOut), 0.7f, 0, null, HideMissionCollectEffect);
	}

	public void MissionCollectEffect(int index) // 이펙트 진행중에 새로운 카드 먹으면....  
	{
		for(int i = 0 ; i < MissionData.SLOT_COUNT ; ++i)
		{
			m_MissionCollectEffect[i].Hide(true);
		}

		m_MissionCollectEffect[index].Hide(false);
		
		// Replays the fade chain without activating the object or changing its animation.
		AnimateFadeAlpha anim = AnimateFadeAlpha.Do(m_MissionCollectEffect[index].gameObject, EZAnimation.ANIM_MODE.To, 0, 1, true, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.CircInOut), 0.7f, 0, null, HideMissionCollectEffect);
	}

	private void OnFadeinAnimationEnd(EZAnimation anim) 
	{
		GameObject subject = anim.GetSubject() as GameObject;
		if (subject != null) 
		{
			subject.GetComponent<PackedSprite>().Hide(true);
		}
	}

	public static MissionReward Popup(GameObject parent, CloseMissionRewardDelegate closedDelegate){
		// Records that a mission has been cleared before the popup is built.
		PlayerPrefs.SetInt("FirstClearMission", 1);
		GameObject popupPrefab = LocalizeManager.PrefabLoad("NotePrefabs/MissionReward");
		GameObject popup = (GameObject)GameObject.Instantiate(popupPrefab);

		List<GameObject> listGUI = new List<GameObject>();
		// Collects the popup's GUI objects and rescales them for the camera; on non-HD devices
		// sprites that have a texture are switched to half textures.
		EZCamera.GetAllGUIObject(popup, ref listGUI, false);
		EZCamera.Rescale(ref listGUI);
		
		if(!GlobalData.IsHD())
		{
			for(int i = 0 ; i < listGUI.Count ; ++i)
			{
				SimpleSprite sprite = listGUI[i].GetComponent<SimpleSprite>();
				if( sprite != null && sprite.renderer.material.mainTexture != null)
				{
					sprite.IsHalfTexture = true;
				}
			}
		}		
		MissionReward missionReward = popup.GetComponent<MissionReward>();
		// The close callback is set before activation so it is in place for any path that closes
		// the popup.
		missionReward.OnCloseMissionReward = closedDelegate;
		
		EZCamera.Sort();
		
		GUIBehaviour pop = missionReward.GetComponent<GUIBehaviour>();
		if (pop != null)
			pop.Activation(null);
		// The popup is parented and shown only after activation; the guide object is hidden last.
		missionReward.transform.parent = parent.transform;
        missionReward.Show();
		missionReward.m_MissionGuideObject.SetActiveRecursively(false);
		return missionReward;
	}

	public void TestCardTwinkle()
	{
		// Picks any unopened card at random and plays its twinkle.
		RewardCard card = m_cardList[UnityEngine.Random.Range(0, m_cardList.Count)];
		card.TestTwinkle();
	}

	public GameObject m_MissionGuideObject = null;
	public PackedSprite[] m_GuideArrow = new PackedSprite[3];
	private void ShowMissionGuide()
	{
		// The guide needs the paused card; only the arrow over that card's index is shown.
		if( m_StopCard == null )return;
		m_MissionGuideObject.SetActiveRecursively(true);
		for(int i=0 ; i<MissionData.REWARD_COUNT ; ++i)
		{
			if( i == m_StopCard.CardIndex ) m_GuideArrow[i].Hide(false);
			else
			{
				m_GuideArrow[i].Hide(true);
			}
		}
	}
	private void OnTouchedCloseMissionGuide()
	{
		m_MissionGuideObject.SetActiveRecursively(false);
		// Storing 0 keeps the guide from appearing on later flips; the paused card then finishes
		// its flip handling.
		PlayerPrefs.SetInt("ItemCollectIsFirst", 0);
		OnFlipAnimationEnded(m_StopCard);
	}
    /// <summary>
    /// Card whose flip handling is paused while the guide is shown.
    /// </summary>
    private RewardCard m_StopCard = null;
}

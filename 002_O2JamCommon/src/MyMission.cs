/*
 * Shows the player's mission panel: per-slot collection progress, item and reward icons, a
 * countdown to the mission's end, and one of several tip panels. All values are read from
 * GlobalData.Mission; the class keeps only widget references and its resting position. DoOnEnable
 * wires the buttons, hides every tip and fills the slots through UpdateMission. ScreenInOut slides
 * the panel in or out. Only when the slide-in finishes does OnActiveAnimEnd start the
 * remaining-time timer and call UpdateTip, which picks the tip, tutorial or finished panel to
 * show.
 */
using UnityEngine;

public class MyMission : UnityBehaviour
{
    /*
     * Mission Condition
     */
    public ImageLoader[]	m_MissionItemImageLoader = new ImageLoader[MissionData.SLOT_COUNT];
    public FT_Text[]		m_MissionCollectCount = new FT_Text[MissionData.SLOT_COUNT];

    /*
     * Mission Condition Color
     */
    readonly Color darkGray = new Color(0.2f, 0.2f, 0.2f, 1f);

    /*
     * Mission Reward Item
     */
    public ImageLoader m_RewardItemImageLoader;
    public FT_Text m_MissionRemainTime;
    public UIButton m_TipButton = null;
    public UIButton m_MoveToEventPageButton = null;
    public UIButton m_TipCloseButton = null;
    public GameObject m_Tip = null;
    public GameObject m_RewardTip = null;
    public GameObject m_RewardTipEvent = null;
    public GameObject m_FinishMission = null;

    public SimpleSprite m_CompleteStamp = null;

    public FT_Text m_RewardText = null;
    public FT_Text m_RewardEventText = null;
    public ProgressControl m_TimeProgress = null;

    /// <summary>
    /// Resting world position, captured when the panel slides in. The slide animation and
    /// OnDeactiveAnimEnd both use it.
    /// </summary>
    private Vector3 mDefPosition = Vector3.zero;

    #region HANDLER_METHOD

    protected override void DoOnEnable()
    {
        m_MoveToEventPageButton.SetValueChangedDelegate(OnTouchedEvent);
        m_TipButton.SetValueChangedDelegate(OnTouchedTip);
        m_TipCloseButton.SetValueChangedDelegate(OnTouchedClose);

        // The event-page button starts hidden, and UpdateMission shows it again only when the
        // reward type is EVENT.
        m_MoveToEventPageButton.gameObject.SetActiveRecursively(false);
        m_CompleteStamp.Hide(true);

        m_Tip.SetActiveRecursively(false);
        m_RewardTip.SetActiveRecursively(false);
        m_RewardTipEvent.SetActiveRecursively(false);
        m_FinishMission.SetActiveRecursively(false);

        UpdateMission();
    }

    protected override void DoOnDisable()
    {
        
    }

    protected override void DoOnDestroy()
    {
        m_MoveToEventPageButton.RemoveValueChangedDelegate(OnTouchedEvent);
        m_TipButton.RemoveValueChangedDelegate(OnTouchedTip);
        m_TipCloseButton.RemoveValueChangedDelegate(OnTouchedClose);

        // Clearing both callbacks stops the progress control from calling into this object or the
        // mission data once it is destroyed.
        m_TimeProgress.OnProgressData = null;
        m_TimeProgress.OnProgressUpdate = null;
    }

    #endregion

    #region IN_OUT_CONTROLLER
    public void ScreenInOut(bool screenIn, bool bLeft)
    {
        EZAnimation.CompletionDelegate animEnd = null;
        if (screenIn == true)
        {
            // Captured only on the way in, so the slide-out and the later restore use the resting
            // position rather than a point partway through a slide.
            mDefPosition = transform.position;
            animEnd = OnActiveAnimEnd;
        }
        else
        {
            animEnd = OnDeactiveAnimEnd;
        }

        gameObject.SetActiveRecursively(screenIn);
        // The timer stays hidden while the panel slides; OnActiveAnimEnd turns it back on.
        m_TimeProgress.gameObject.SetActiveRecursively(false);

        // In portrait the panel slides horizontally (-1 for left, 1 for right); in landscape the
        // same sign is passed as the vertical component.
        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
        {
            AnimateScreenInOut.Do(gameObject, bLeft ? -1.0f : 1.0f, 0.0f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE,
                EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0.0f, null, animEnd);
        }
        else
        {
            AnimateScreenInOut.Do(gameObject, 0.0f, bLeft ? -1.0f : 1.0f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE,
                EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.3f, 0.0f, null, animEnd);
        }
    }

    void OnActiveAnimEnd(EZAnimation anim)
    {
        m_TimeProgress.gameObject.SetActiveRecursively(true);
        // The remaining time comes from the mission data, and each update rewrites the label
        // through OnTimeUpdate.
        m_TimeProgress.OnProgressData = GlobalData.Mission.GetMissionRemainTime;
        m_TimeProgress.OnProgressUpdate = OnTimeUpdate;
        m_TimeProgress.StartTimer();

        UpdateTip();
    }

    void OnDeactiveAnimEnd(EZAnimation anim)
    {
        gameObject.SetActiveRecursively(false);
		// Putting the panel back at its resting position means the next ScreenInOut(true) captures
		// that position again.
		transform.position = mDefPosition;
    }
    #endregion

    void OnTimeUpdate()
    {
        m_MissionRemainTime.SetText(GlobalData.Mission.GetMissionRemainTimeDesc());
    }

    void UpdateMission()
    {
        ushort i = 0;

        /*
         * Update Condition
         */
        for (i = 0; i < 4; i++)
        {
            //MAX
            if (GlobalData.Mission.MyMissionInfoList[i].item_count >= GlobalData.Mission.GetTotal(i))
            {
                m_MissionCollectCount[i].SetText("MAX");
                m_MissionCollectCount[i].SetColor(Color.red);

                SimpleSprite bk = m_MissionItemImageLoader[i].GetComponent<SimpleSprite>();
                bk.SetColor(Color.white);
            }
            //1 or more
            else if (GlobalData.Mission.MyMissionInfoList[i].item_count > (byte)0)
            {
                m_MissionCollectCount[i].SetText(GlobalData.Mission.MyMissionInfoList[i].item_count + "/"
                   + GlobalData.Mission.GetTotal(i));
                m_MissionCollectCount[i].SetColor(Color.white);

                SimpleSprite bk = m_MissionItemImageLoader[i].GetComponent<SimpleSprite>();
                bk.SetColor(Color.white);
            }
            //0
            else if (GlobalData.Mission.MyMissionInfoList[i].item_count == (byte)0)
            {
                m_MissionCollectCount[i].SetText(GlobalData.Mission.MyMissionInfoList[i].item_count + "/"
                  + GlobalData.Mission.GetTotal(i));
                m_MissionCollectCount[i].SetColor(Color.white);

                SimpleSprite bk = m_MissionItemImageLoader[i].GetComponent<SimpleSprite>();
                bk.SetColor(darkGray);
            }
        }

        /*
         * Image Key From Mission Data
         */
        for (i = 0; i < 4; i++)
        {
            // Icon keys come from the mission data per slot, so each slot's icon and count text
            // refer to the same index.
            m_MissionItemImageLoader[i].SetImage(GlobalData.Mission.MissionImageKey[i], DownloadData.DATA_TYPE.Mission_Item, false);
            m_MissionItemImageLoader[i].UpdateState();
        }
        //Reward Item
        m_RewardItemImageLoader.SetImage(GlobalData.Mission.RewardImageKey, DownloadData.DATA_TYPE.Mission_Item, false);
        m_RewardItemImageLoader.UpdateState();

        //move to event page button.
        if (GlobalData.Mission.MissionRewardType == eMissionType.EVENT)
        {
            m_MoveToEventPageButton.gameObject.SetActiveRecursively(true);
        }
    }

    #region UI_SIGNAL

    void OnTouchedTip(IUIObject button)
    {
        m_RewardTipEvent.SetActiveRecursively(false);
        m_RewardTip.SetActiveRecursively(false);
        m_FinishMission.SetActiveRecursively(false);
        m_Tip.SetActiveRecursively(true);
    }
    
    void OnTouchedClose(IUIObject button)
    {
        UpdateTip();
    }

    void OnTouchedEvent(IUIObject button)
    {
        if (GlobalData.Mission.MissionRewardType == eMissionType.EVENT)
        {
            // Players whose network country code is "KR" get the Korean event page, and everyone
            // else gets the default event URL.
            if (BRIVONOR.Singleton<NetworkData>.Instance.ownCountry == "KR")
                Application.OpenURL(GlobalData.Mission.RewardEventURLKorean);
            else
                Application.OpenURL(GlobalData.Mission.RewardEventURL);
        }
    }

    #endregion
    void UpdateTip()
    {
        // The complete stamp appears only once the mission progress reaches 1.0 or more.
        m_CompleteStamp.Hide((GlobalData.Mission.GetMissionProgress() < 1.0f) ? true : false);

        //show tip first.
        if (PlayerPrefs.GetInt("ShowMissionTutorial", 0) == 0)
        {
            PlayerPrefs.SetInt("ShowMissionTutorial", 1);
            OnTouchedTip(null);
        }
        //complete!
        else if (GlobalData.Mission.isComplete() == true)
        {
            m_RewardTipEvent.SetActiveRecursively(false);
            m_RewardTip.SetActiveRecursively(false);
            m_FinishMission.SetActiveRecursively(true);
            m_Tip.SetActiveRecursively(false);
        }
        else
        {
            if (GlobalData.Mission.MissionRewardType == eMissionType.EVENT)
            {
                m_RewardTip.SetActiveRecursively(false);
                m_RewardTipEvent.SetActiveRecursively(true);
                // The reward type's enum name is inserted into the localized event notice
                // template.
                m_RewardEventText.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.MISSION_TIP_NOTICE_EVENT), GlobalData.Mission.MissionRewardType.ToString()));
            }
            else
            {
                m_RewardTip.SetActiveRecursively(true);
                m_RewardTipEvent.SetActiveRecursively(false);
                m_RewardText.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.MISSION_TIP_NOTICE), GlobalData.Mission.MissionRewardType.ToString()));
            }

            m_FinishMission.SetActiveRecursively(false);
            m_Tip.SetActiveRecursively(false);
        }
    }
}

/// <summary>
/// One mission slot's progress record. item_count is a byte, so its range is 0 to 255, and
/// UpdateMission compares it with GetTotal for that slot.
/// </summary>
public class MyMissionInfo
{
    public eMissionType itemType;
    public byte item_count;
}

/*
 * Runs a pick-a-card reward popup. Init labels the reward by type, preloads its image hidden and
 * arms every card. The first card clicked flips, disables all cards and receives the image and
 * label as children. OnCardAniEnd waits 0.5 s through a coroutine and then calls the close handler
 * given to Init.
 */
using UnityEngine;
using System.Collections;

public class SubRewardPopup : UnityBehaviour
{
    public delegate void delegateSubRewardPopupClose();

    private delegateSubRewardPopupClose m_closeHandler = null;

    public UIButton[] m_card;
    public ImageLoader m_image;
    public FT_Text m_text;
    private byte m_type;
    private int m_value;
    private string m_name;
    public string m_flipSound;

    /// <summary>
    /// Type 1 shows gem plus the value, 2 shows coin plus the value, and 3 shows a fixed failure
    /// text; any other type keeps m_name from an earlier call, or null on first use.
    /// </summary>
    public void Init(byte type, int value, string assetindex, delegateSubRewardPopupClose closeHandler)
    {
        m_value = value;
        m_type = type;
        m_closeHandler = closeHandler;

        for( int i=0; i<m_card.Length; i++ )
        {
            m_card[i].SetValueChangedDelegate( OnCardClick );
        }

        Debug.Log("assetindex - " + assetindex);

        m_image.SetImage( assetindex, DownloadData.DATA_TYPE.Recipe_Card );
        m_image.DownloadImage();
        m_image.gameObject.SetActiveRecursively(false);

        switch(type)
        {
            case 1:
                m_name = GlobalData.GetString(StringDataEnum.UITEXT.GEM) + " " + m_value.ToString();
                break;
            case 2:
                m_name = GlobalData.GetString(StringDataEnum.UITEXT.COIN) + " " + m_value.ToString();
                break;
            case 3:
                m_name = GlobalData.GetString(StringDataEnum.COLLECTION.CHANCE_FAILED);
                break;
        }
        m_text.SetText(m_name);
        m_text.gameObject.SetActiveRecursively(false);

        for( int i=0; i<m_card.Length; i++ )
        {
            m_card[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
    }

    private void OnCardClick(IUIObject obj)
    {
        if (GlobalData.Instance.g_LastGUI == GlobalEnum.GUIType.GamePlay)
        {
            GameResultContents.Instance.PlaySound(m_flipSound);
        }
        // Every card is disabled, so only the first click counts; only the clicked card plays its
        // animation.
        for( int i=0; i<m_card.Length; i++ )
        {
            if(m_card[i] == obj)
            {
                m_card[i].GetComponent<EZAnimate>().PlayAnim(0);
            }
            m_card[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
        m_image.gameObject.SetActiveRecursively(true);
        m_text.gameObject.SetActiveRecursively(true);
        // Setting the parent keeps the world position, so only x is snapped to the card's centre
        // while local y and z keep their current offset.
        m_image.transform.parent = obj.transform;
        m_text.transform.parent = obj.transform;
        m_image.transform.localPosition = new Vector3(0, m_image.transform.localPosition.y, m_image.transform.localPosition.z);
        m_text.transform.localPosition = new Vector3(0, m_text.transform.localPosition.y, m_text.transform.localPosition.z);

    }

    private void OnCardAniEnd()
    {
        StartCoroutine(CloseTimer(0.5f));
    }

    private IEnumerator CloseTimer(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        OnTimerEnd();
    }

    private void OnTimerEnd()
    {
        if (m_closeHandler != null)
        {
            m_closeHandler();
        }
    }
}

/*
 * Marks a music entry as locked. On shows the lock icon and background, On2 plays their animation
 * 2 instead, and both hide every object in m_HideObjects. Off hides the lock sprites again while
 * Off2 only clears isLock; neither shows the hidden objects again.
 */
using UnityEngine;

public class MusicLock : UnityBehaviour
{
    public MusicSelectLock m_musicSelectLock;

    public UIButton         m_button;
    public PackedSprite     m_lockIcon;
    public PackedSprite     m_lockBackground;

    public GameObject[]     m_HideObjects;
    public bool isLock = false;

    protected override void DoOnEnable()
    {
        base.DoOnEnable();

        // Hides the listed objects again whenever a locked entry is re-enabled.
        if (isLock == true)
        {
            EventSetting();
            HideObject();
        }
    }

    public void On()
    {
        isLock = true;

        m_lockIcon.Hide(false);
        m_lockBackground.Hide(false);

        HideObject();
    }

    public void On2()
    {
        isLock = true;

		m_lockIcon.DoAnim(2);
		m_lockBackground.DoAnim(2);
        
		HideObject();
    }

    public void Off()
    {
        isLock = false;

        m_lockIcon.Hide(true);
        m_lockBackground.Hide(true);
    }

    public void Off2()
    {
        isLock = false;
    }

    public void OnLockClick()
    {
        Debug.Log("OnLockClick");
    }

    void EventSetting()
    {
        if (isLock == false)
        {
            return;
        }

    }

    void HideObject()
    {
        foreach (GameObject obj in m_HideObjects)
        {
            obj.SetActiveRecursively(false);
        }
    }
}

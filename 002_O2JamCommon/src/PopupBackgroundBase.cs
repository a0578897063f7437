/*
 * Holds landscape and portrait variants of a popup panel's title image, title bar and close
 * button, and returns or activates the set that matches GlobalData's current orientation. Only
 * LandscapeLeft counts as landscape; every other orientation, LandscapeRight included, selects the
 * portrait set.
 */
using UnityEngine;

public class PopupBackgroundBase : UnityBehaviour
{
    #region public field
    public PackedSprite m_landTitleImg;
    public GameObject m_landTitleBar;
    public UIButton m_landCloseBtn;

    public PackedSprite m_portTitleImg;
    public GameObject m_portTitleBar;
    public UIButton m_portCloseBtn;

    public GameObject m_LandscapeObj;
    public GameObject m_PortraitObj;
    #endregion

    protected override void DoAwake()
    {
    }

    public PackedSprite GetTitleImage()
    {
        return (GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft) ?
            m_landTitleImg : m_portTitleImg;
    }

    public GameObject GetTitleBar()
    {
        return (GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft) ?
            m_landTitleBar : m_portTitleBar;
    }

    public UIButton GetCloseButton()
    {
        return (GlobalData.Instance.CurrentDisplay == ScreenOrientation.LandscapeLeft) ?
            m_landCloseBtn : m_portCloseBtn;
    }

    public void CheckCurrentDisplay()
    {
        // A panel without both layout roots keeps its layout as it is.
        if (m_LandscapeObj == null || m_PortraitObj == null)
            return;

        // Deactivates the unused layout first, then activates the one in use.
        if (GlobalData.Instance.CurrentDisplay != ScreenOrientation.LandscapeLeft)
        {
            m_LandscapeObj.SetActiveRecursively(false);
            m_PortraitObj.SetActiveRecursively(true);
        }
        else
        {
            m_PortraitObj.SetActiveRecursively(false);
            m_LandscapeObj.SetActiveRecursively(true);
        }
    }
}

/*
 * Tutorial title panel. On enable it loads a material chosen by language and orientation. Active
 * then hides the other language's object, hands the caller's click delegate to both of this
 * language's buttons, and deactivates the button for the other orientation. DeActive unloads that
 * material and does not hide or destroy anything.
 */
using UnityEngine;

public class GUI_Tutorial_Title : UnityBehaviour
{
    /// <summary>
    /// Indices into m_Object, m_btnLandscape and m_btnPortrait: English uses 0 and any other
    /// language uses 1.
    /// </summary>
    const int nENGLISH = 0;
    const int nKOREAN = 1;

    int m_nCurrentLanguage = 0;

    public UIButton[] m_btnLandscape = new UIButton[0];
    public UIButton[] m_btnPortrait = new UIButton[0];

    public UnityEngine.GameObject[] m_Object = new UnityEngine.GameObject[0];


    GlobalEnum.SubMaterialType m_eMaterialType = GlobalEnum.SubMaterialType.None;

    //전처리
    protected override void DoOnEnable()
    {
        // Runs on every enable, so the language index and material type are chosen again each
        // time.
        base.DoOnEnable();

        if (FT_Manager.Language == BRIVONOR.LocalizeType.English)
        {
            m_nCurrentLanguage = nENGLISH;
        }
        else
        {
            m_nCurrentLanguage = nKOREAN;
        }

        if ((FT_Manager.Language == BRIVONOR.LocalizeType.English) && (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Landscape))
        {
            m_eMaterialType = GlobalEnum.SubMaterialType.Tutorial_Title_L_En;
        }
        else if ((FT_Manager.Language == BRIVONOR.LocalizeType.English) && (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait))
        {
            m_eMaterialType = GlobalEnum.SubMaterialType.Tutorial_Title_P_En;
        }
        else if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Landscape)
        {
            m_eMaterialType = GlobalEnum.SubMaterialType.Tutorial_Title_L_Kr;
        }
        else if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
        {
            m_eMaterialType = GlobalEnum.SubMaterialType.Tutorial_Title_P_Kr;
        }

        O2Singleton<MaterialManager>.Ptr.LoadSubType(m_eMaterialType);
    }

    public void Active(EZValueChangedDelegate _OnClick)
    {
        // Hides the other language's object: index 0 when Korean is current, index 1 otherwise.
        if (m_nCurrentLanguage == nKOREAN)
        {
            m_Object[0].SetActiveRecursively(false);
        }
        else
        {
            m_Object[1].SetActiveRecursively(false);
        }

        m_btnLandscape[m_nCurrentLanguage].SetValueChangedDelegate(_OnClick);
        m_btnPortrait[m_nCurrentLanguage].SetValueChangedDelegate(_OnClick);

        // Both buttons get the delegate, but the one for the other orientation is deactivated.
        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Landscape)
        {
            m_btnPortrait[m_nCurrentLanguage].gameObject.active = false;
        }
        else
        {
            m_btnLandscape[m_nCurrentLanguage].gameObject.active = false;
        }
    }

    public void DeActive()
    {
        O2Singleton<MaterialManager>.Ptr.UnLoad(m_eMaterialType, true);
    }

}

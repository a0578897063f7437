/*
 * Shows a chip tutorial popup in the layout that matches the current orientation, with a check box
 * tied to GlobalData.Instance.ShowChipTutorial. Init must run first. It loads the material for the
 * current language and orientation, hides the unused layout and takes that layout's widgets from
 * the paired arrays. It then wires the buttons and sets the texts. Toggling the box writes the
 * setting at once; the button saves GlobalData, unloads the material and destroys the popup.
 */
using System.Text;

using UnityEngine;

public class GUI_Tutorial_Chip : UnityBehaviour
{
    /// <summary>
    /// Indices into the m_LP_ arrays, so each of those arrays needs an element at 0 for landscape
    /// and at 1 for portrait.
    /// </summary>
    const int TUTORIAL_CHIP_LANDSCAPE = 0;
    const int TUTORIAL_CHIP_PORTRAIT = 1;

    const string IMAGE_RESOURCE_PATH = "_MaterialImages";

    public GameObject m_objLand = null;
    public GameObject m_objPort = null;

    public FT_Text[] m_LP_txtImpormation = new FT_Text[0];

    public UIButton[] m_LP_Button = new UIButton[0];
    public FT_Text[] m_LP_txtButton = new FT_Text[0];
    public PackedSprite[] m_LP_imgCheck = new PackedSprite[0];
    public UIButton[] m_LP_btnCollisionBox = new UIButton[0];

    private FT_Text m_txtImpormation = null;

    private UIButton m_Button = null;
    private FT_Text m_txtButton = null;
    private PackedSprite m_imgCheck = null;
    private UIButton m_btnCollisionBox = null;

    private bool m_bChecked = false;

    GlobalEnum.SubMaterialType m_eMaterialType = GlobalEnum.SubMaterialType.None;

    /// <summary>
    /// Any language other than English uses the Kr variant. An orientation other than Portrait or
    /// Landscape leaves the type at None, which is still passed to LoadSubType.
    /// </summary>
    void LoadMaterial()
    {
        if ((FT_Manager.Language == BRIVONOR.LocalizeType.English) && (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Landscape))
        {
            m_eMaterialType = GlobalEnum.SubMaterialType.Tutorial_Chip_L_En;
        }
        else if ((FT_Manager.Language == BRIVONOR.LocalizeType.English) && (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait))
        {
            m_eMaterialType = GlobalEnum.SubMaterialType.Tutorial_Chip_P_En;
        }
        else if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Landscape)
        {
            m_eMaterialType = GlobalEnum.SubMaterialType.Tutorial_Chip_L_Kr;
        }
        else if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
        {
            m_eMaterialType = GlobalEnum.SubMaterialType.Tutorial_Chip_P_Kr;
        }

        O2Singleton<MaterialManager>.Ptr.LoadSubType(m_eMaterialType);
    }

    void InitDisplayMode()
    {
        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Landscape)
        {
            m_objPort.SetActiveRecursively(false);
        }
        else
        {
            m_objLand.SetActiveRecursively(false);
        }


        int temp_sel = 0;
        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Landscape)
        {
            temp_sel = TUTORIAL_CHIP_LANDSCAPE;
        }
        else
        {
            temp_sel = TUTORIAL_CHIP_PORTRAIT;
        }

        m_txtImpormation = m_LP_txtImpormation[temp_sel];

        m_Button = m_LP_Button[temp_sel];
        m_txtButton = m_LP_txtButton[temp_sel];
        m_imgCheck = m_LP_imgCheck[temp_sel];
        m_btnCollisionBox = m_LP_btnCollisionBox[temp_sel];
    }

    public void Init()
    {
        // 텍스쳐 로딩
        LoadMaterial();
        InitDisplayMode();

        m_Button.SetValueChangedDelegate(OnClicked);
        m_btnCollisionBox.SetValueChangedDelegate(OnChecked);

        m_txtImpormation.SetText(GlobalData.GetString(StringDataEnum.TUTORIALText.CHIP_IMPORMATION));
        m_txtButton.SetText(GlobalData.GetString(StringDataEnum.TUTORIALText.CHIP_BUTTON));
        // The check state is the inverse of ShowChipTutorial: checked means the tutorial will not
        // be shown.
        m_bChecked = !GlobalData.Instance.ShowChipTutorial;

        UpdateChecked();


    }

    void OnChecked(IUIObject _Obj)
    {
        m_bChecked = !m_bChecked;

        UpdateChecked();
    }

    void OnClicked(IUIObject _Obj)
    {
        // Saves GlobalData, including ShowChipTutorial as set by UpdateChecked, before the popup
        // closes.
        GlobalData.Instance.SaveData();

        OnClose();
    }

    void OnClose()
    {
        // Unloads the same material type that LoadMaterial chose.
        O2Singleton<MaterialManager>.Ptr.UnLoad(m_eMaterialType, true);
        DestroyObject(gameObject);
    }

    void UpdateChecked()
    {
        // The check image is visible while m_bChecked is false and hidden while it is true.
        if (m_bChecked == false)
        {
            m_imgCheck.Hide(false);
        }
        else
        {
            m_imgCheck.Hide(true);
        }

        // Stores the inverse of the check state, so every toggle updates the setting before it is
        // saved.
        GlobalData.Instance.ShowChipTutorial = !m_bChecked;
    }
}

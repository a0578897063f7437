using UnityEngine;
using System;

[RequireComponent(typeof(FT_Text))]
/*
 This component is used as a base class for text components, for example those of FT_ComboString.
 It provides these functions:
 1, Text localization for different languages, see FT_ComboString for detail use.
 2, Set initial 'ClientStringData' key for the text when it is activated, see FT_ComboString for detail use.
 */
[AddComponentMenu("FreeType/FT_String")]
public class FT_String : UnityBehaviour
{
    public string text_id;

    bool m_Initialized = false;
    public bool Initialized
    {
        get { return m_Initialized; }
    }

    public FT_Text.LanguageSpecificData[] m_LanguageSpecificDatas = new FT_Text.LanguageSpecificData[0];

    public void Init() // DO NOT do any initiation for UnityBehaviour component because it is too late, use these functions to make it.
    {
        // Returns until both managers are ready; DoAwake and DoStart both call here, so whichever
        // runs after they are ready does the work, and the flag keeps it to one run.
        if (m_Initialized || !FT_Manager.IsAwake || !EZCamera.IsInitialize)
        {
            return;
        }
        m_Initialized = true;

        FT_Text lText = GetComponent<FT_Text>();

        BRIVONOR.LocalizeType lLanguage = FT_Manager.Language;
        FT_Text.LanguageSpecificData lLanguageSpecificData = Array.Find(m_LanguageSpecificDatas, delegate(FT_Text.LanguageSpecificData data) { return data.language == lLanguage; });
        if (lLanguageSpecificData != null)
        {
            lText.m_LanguageData = lLanguageSpecificData; // sync first for editor testing
            lText.m_RuntimeLanguageData = new FT_Text.LanguageSpecificData();
            BRIVONOR.ValueCopyFormatter.Instance.Copy<FT_Text.LanguageSpecificData>(lLanguageSpecificData, lText.m_RuntimeLanguageData);
        }

        // Runtime data already set by a loader is kept; otherwise it starts as a copy of the
        // authored data, so scaling below only writes the runtime copy.
        if (!lText.RuntimeLanguageDataSet) // for async loading, text data can be set in async data loader, we should not override it
        {
            lText.m_RuntimeLanguageData = new FT_Text.LanguageSpecificData();
            BRIVONOR.ValueCopyFormatter.Instance.Copy<FT_Text.LanguageSpecificData>(lText.m_LanguageData, lText.m_RuntimeLanguageData);
            lText.RuntimeLanguageDataSet = true;
        }

        // The default font is written to both copies so later copies and editor checks agree.
        if (lText.m_LanguageData.m_font == null) // null, use default from FT_Manager.LanguageData
        {
            lText.m_LanguageData.m_font = FT_Manager.LanguageData.font;
            lText.m_RuntimeLanguageData.m_font = FT_Manager.LanguageData.font;
        }

        if (EZCamera.CameraScale != 1.0f)
        {
            // scale font size
            int ltFontSize = Mathf.CeilToInt((float)lText.m_LanguageData.m_fontSize * EZCamera.CameraScale*0.91f+0.9f);
            // Widths and shadow offsets use the ratio of the rounded size, not the raw camera
            // scale, so they match the size actually rendered (29 / 20 = 1.45, not 1.5).
            float lFontScale = (float)ltFontSize / (float)lText.m_LanguageData.m_fontSize;

            // fix position and sizes with the scale
            lText.m_RuntimeLanguageData.m_fontSize = ltFontSize;
            lText.m_RuntimeLanguageData.m_TextWidth = lText.m_LanguageData.m_TextWidth * lFontScale;
            lText.m_RuntimeLanguageData.m_TextBlurWidth = lText.m_LanguageData.m_TextBlurWidth * lFontScale;
            lText.m_RuntimeLanguageData.m_OutlineBlurWidth = lText.m_LanguageData.m_OutlineBlurWidth * lFontScale;
            lText.m_RuntimeLanguageData.m_ShadowBlurWidth = lText.m_LanguageData.m_ShadowBlurWidth * lFontScale;
            lText.m_RuntimeLanguageData.m_OutlineWidth = lText.m_LanguageData.m_OutlineWidth * lFontScale;	// ugly... but works
            lText.m_RuntimeLanguageData.m_ShadowWidth = lText.m_LanguageData.m_ShadowWidth * lFontScale;
            // Max width follows the camera scale directly, not the font ratio, matching
            // SetMaxWidth.
            lText.m_RuntimeLanguageData.m_maxWidth = Mathf.RoundToInt(lText.m_LanguageData.m_maxWidth * EZCamera.CameraScale);
            lText.m_RuntimeLanguageData.m_ShadowPosition.x = Mathf.RoundToInt(lText.m_LanguageData.m_ShadowPosition.x * lFontScale);
            lText.m_RuntimeLanguageData.m_ShadowPosition.y = Mathf.RoundToInt(lText.m_LanguageData.m_ShadowPosition.y * lFontScale);
        }

        if (!String.IsNullOrEmpty(text_id))
        {
            lText.SetText(BRIVONOR.Singleton<BRIVONOR.ClientStringData>.Instance.GetString(text_id));
        }

        PostInit();
    }

    protected virtual void PostInit()
    {
        if (renderer.sharedMaterial == null) // will get shared material to ensure free type drawing
        {
            renderer.sharedMaterial = FT_Manager.Material;
        }
    }

    protected override void DoAwake() { Init(); }
    protected override void DoStart() { Init(); }

    public void SetMaxWidth(float width)
    {
        FT_Text lText = GetComponent<FT_Text>();
        // The width is given in unscaled units and scaled the same way as m_maxWidth in Init.
        lText.SetMaxWidth(Mathf.RoundToInt(width*EZCamera.CameraScale));
    }
}

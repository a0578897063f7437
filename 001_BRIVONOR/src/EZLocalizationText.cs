/*
 * Holds per-language font settings for a text element and resolves its string through a static
 * lookup delegate shared by every instance. The delegate must be assigned before GetText is
 * called.
 */
using System;
using UnityEngine;

[AddComponentMenu("EZ GUI/Utility/EZ Localization Text")]
[Serializable]
public class EZLocalizationText : UnityBehaviour
{
    public delegate string LocalizationTextDelegate(string id);

    public static LocalizationTextDelegate _LocalizationTextDelegate = null;

    public string text_id = null;
    public LocalizationData en;
    public LocalizationData ko;
    public LocalizationData ja;

    [Serializable]
    public class LocalizationData
    {
        public Material material;
        public TextAsset font;
        public float character_size;
        public float max_width;
    }

    public LocalizationData GetData()
    {
        switch (FT_Manager.Language)
        {
            case BRIVONOR.LocalizeType.Korean:
                // A Korean or Japanese entry is used only if both its font and material are set;
                // otherwise, and for every other language, en is returned.
                if (ko != null && ko.font != null && ko.material != null)
                {
                    return ko;
                }
                break;
            case BRIVONOR.LocalizeType.Japanese:
                if (ja != null && ja.font != null && ja.material != null)
                {
                    return ja;
                }
                break;
        }
        return en;
    }


    public string GetText()
    {
        // An empty id returns an empty string without calling the delegate.
        if (string.IsNullOrEmpty(text_id))
        {
            return string.Empty;
        }
        if (_LocalizationTextDelegate != null)
        {
            return _LocalizationTextDelegate.Invoke(text_id);
        }
        else
        {
            Debug.LogError("Set _LocalizationTextDelegate!!!");
        }
        return string.Empty;
    }
}

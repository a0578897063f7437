/*
 * Fills the sibling FT_Text once with a static string, looked up by text_id or taken raw when
 * mUsedRecycleText is set, and refreshes it.
 */
using UnityEngine;

/*/
FT_Static
attach on ft_text gameobject
make Static Text to LocalizedText
/*/
[RequireComponent(typeof(FT_Text))]
[AddComponentMenu("FreeType/FT_Static")]
public class FT_Static : FT_String
{
    public bool mUsedRecycleText = false;
    private bool mIsMaked = false;

    #region <<< base class overrides >>>

    protected override void PostInit()
    {
        // The static material is assigned only when the renderer has none, so a material set
        // beforehand stays.
        if (renderer.sharedMaterial == null)
        renderer.sharedMaterial = FT_Manager.StaticMaterial;
    }

	public FT_Text MakeStaticText()
	{
        // A second call after a non-recycle build returns null without changing anything.
        if (mIsMaked) return null;

        if (string.IsNullOrEmpty(text_id) && !mUsedRecycleText)
        {
            Debug.LogWarning("FT_Static : text_id is empty!");
            return null;
        }

        string strToMake = string.Empty;
        if (!mUsedRecycleText)
        {
            // text_id is a lookup key here; in recycle mode it is the text itself.
            strToMake = BRIVONOR.Singleton<BRIVONOR.ClientStringData>.Instance.GetString(text_id);
        }
        else
        {
            strToMake = text_id;
        }
		FT_Text current = gameObject.GetComponent<FT_Text>();

        current.m_isStatic = true;
        current.m_InitialText = strToMake;
        current.m_SettedText = strToMake;
        current.Refresh();

        if (!mUsedRecycleText)
        {
            mIsMaked = true;
        }

        return current;
	}

    #endregion

}

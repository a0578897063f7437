/*
 * Picks materials and prefab paths by FT_Manager.Language, and only simplified and traditional
 * Chinese change anything. GetLocalizeMaterial replaces a material with the same-named one from
 * that language's pack. PrefabLoad first tries the path with the GetLocalizePath prefix and then
 * falls back to the plain path.
 */
using UnityEngine;

public class LocalizeManager : O2Singleton< LocalizeManager >
{
    /// <summary>
    /// Indexed by language: slot 0 is simplified Chinese and slot 1 is traditional Chinese, so the
    /// array needs two entries before either language is selected.
    /// </summary>
    public MaterialPack[] m_LocalizeMaterials = new MaterialPack[0];

    [System.Serializable]
    public class MaterialPack
    {
        public Material[] materials;
    }

    public void GetLocalizeMaterial(ref Material _material)
    {
        int index = -1;
        // 중국어 간체 / 번체 해당 번들
        if (FT_Manager.Language == BRIVONOR.LocalizeType.Simplified_Chinese)
        {
            index = 0;
        }
        else if (FT_Manager.Language == BRIVONOR.LocalizeType.Traditional_Chinese)
        {
            index = 1;
        }

        if (index < 0)
        {
            return;
        }

        foreach (Material _localizeMaterial in m_LocalizeMaterials[index].materials)
        {
            if (_localizeMaterial == null)
            {
                continue;
            }

            // Matches on exact name and stops at the first hit; without a match the caller's
            // material stays as passed.
            if (_material.name.Equals(_localizeMaterial.name))
            {
                _material = _localizeMaterial;
                break;
            }
        }
    }

    public static GameObject PrefabLoad(string _path)
    {
        string localizePath = GetLocalizePath();

        GameObject asset = Resources.Load(localizePath + _path) as GameObject;
        Debug.Log("**** localizePath + path:     [" + (localizePath + _path) + "]");

        // For example, if "sc/UI/Button" is missing, this loads "UI/Button".
        if (asset == null)
        {
            asset = Resources.Load(_path) as GameObject;
            Debug.Log("*** _path: " + _path);
        }

        if (asset == null)
        {
            Debug.LogWarning("** PrefabLoad : invalid prefab " + _path);
            return null;
        }

        return asset;
    }

    public static string GetLocalizePath()
    {
        string localizePath = string.Empty;

        // Every other language yields an empty prefix.
        switch (FT_Manager.Language)
        {
            case BRIVONOR.LocalizeType.Japanese:
                break;
            case BRIVONOR.LocalizeType.Korean:
                break;
            case BRIVONOR.LocalizeType.Simplified_Chinese:
                localizePath = "sc/";
                break;
            case BRIVONOR.LocalizeType.Traditional_Chinese:
                localizePath = "tc/";
                break;
            case BRIVONOR.LocalizeType.English:
                break;
            default:
                break;
        }

        return localizePath;
    }
}

/*
 * Lets text components build their meshes from glyph UVs cached on a shared database component, so
 * no text has to render its own glyphs. At awake the component marks its FT_Text static, flags its
 * FT_Static for recycle use and snapshots the text's language data. SetText, called on a target,
 * looks up the database registered in FT_Manager.m_dctRecycle for the RecycleType and copies the
 * database's style to the target. It then lets the target lay out vertices and asks the database
 * for UVs covering the target's characters. The database renders only characters it has not cached
 * yet, through its own FT_Text, and adds them to its dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*/
FT_Recycle
Recycle text meshes which again became unnecessary to getter.
need a text to recycle.
/*/
[RequireComponent(typeof(FT_Text))]
[RequireComponent(typeof(FT_Static))]
[AddComponentMenu("FreeType/FT_Recycle")]
public class FT_Recycle : UnityBehaviour
{
    //one char have 4 uvs
    private const int nCharUVLength = 4;
    
    /// <summary>
    /// Both siblings are fetched in DoAwake; when characters are missing, m_ftText's mesh is
    /// regenerated so that the glyphs can be cut out of its UVs.
    /// </summary>
    private FT_Text m_ftText = null;
    private FT_Static m_ftStatic = null;
    /// <summary>
    /// Keyed by single non-space character. An entry is added the first time a character is
    /// requested and is kept until destroy, so each glyph is rendered once per database.
    /// </summary>
    public Dictionary<char, RecycleData> m_dctRecycleData = new Dictionary<char, RecycleData>();

    //uv length per chars.
    private int m_nCharUVLength = nCharUVLength;

    //gradient text uv length
    private int m_nCharUV1Length = nCharUVLength;

    /// <summary>
    /// A copy made at awake, not a live reference. SetText copies it into each target's runtime
    /// data so that targets use the database's outline, shadow and other language settings.
    /// </summary>
    private FT_Text.LanguageSpecificData m_languageSpecificData = new FT_Text.LanguageSpecificData();
    public FT_Text.LanguageSpecificData languageSpecificData { get { return m_languageSpecificData; } }

    /// <summary>
    /// For one character, UVs holds 4 entries for the first quad, then 4 more for each enabled
    /// outline and shadow block, and UVs1 holds 4 gradient entries. The same type carries the
    /// assembled UVs for a whole string.
    /// </summary>
    public class RecycleData
    {
        public List<Vector2> UVs = new List<Vector2>();
        public List<Vector2> UVs1 = new List<Vector2>();
        public RecycleData() { }
        public void Clear()
        {
            UVs.Clear();
            UVs1.Clear();
        }
    }

    #region <<< under Unity Functions >>>

    protected override void DoAwake()
    {
        base.DoAwake();
		m_ftText = GetComponent<FT_Text>();
        m_ftStatic = GetComponent<FT_Static>();

        if (m_ftText == null)
        {
            Debug.LogError("not found FT_TEXT");
            return;
        }

        if (m_ftStatic == null)
        {
            Debug.LogError("not found FT_Static");
            return;
        }

        // With mUsedRecycleText set, FT_Static.MakeStaticText takes text_id as raw text instead of
        // a string key and can be run again on every cache miss.
        m_ftText.m_isStatic = true;
        m_ftStatic.mUsedRecycleText = true;

        BRIVONOR.ValueCopyFormatter.Instance.Copy<FT_Text.LanguageSpecificData>(m_ftText.m_LanguageData, m_languageSpecificData);
    }

    protected override void DoOnDestroy()
    {
        m_ftText = null;
        m_ftStatic = null;

        m_dctRecycleData.Clear();
        m_dctRecycleData = null;

        base.DoOnDestroy();
    }
    #endregion

    //Calculate Uv length.
    private void CalcUVsLength()
    {
        // Example: with outline and shadow both on, this gives 4 + 4 + 4 = 12 UVs per character.
        m_nCharUVLength = nCharUVLength;
        if (m_ftText.m_LanguageData.m_useOutline) m_nCharUVLength += nCharUVLength;
        if (m_ftText.m_LanguageData.m_useShadow) m_nCharUVLength += nCharUVLength;
    }

    //create for recycle dictionary.
    private void CreateRecycleTextData(string _strText, ref RecycleData _RecycleData)
    {
        if (m_ftText == null)
        {
            Debug.LogError("not found FT_TEXT");
            return;
        }

        CalcUVsLength();

        int nIndex = 0;
        int nIndex1 = 0;
        bool bOutline = m_ftText.m_LanguageData.m_useOutline;
        bool bShadow = m_ftText.m_LanguageData.m_useShadow;

        // Spaces get no cache entry and no UVs, so index i in the result refers to the i-th
        // non-space character.
        _strText = _strText.Replace(" ", string.Empty);
        char[] CharArray = _strText.ToCharArray();
        int nValidLength = _strText.Length;

        //get not registered char by m_dctRecycleData
        string strNotRegisteredChar = string.Empty;
        // A character repeated in the text, and not yet cached, is appended once per occurrence,
        // so every copy is rendered; the guard further down keeps only the first.
        for (nIndex = 0; nIndex < nValidLength; nIndex++)
        {
            if (!m_dctRecycleData.ContainsKey(CharArray[nIndex]))
            {
                strNotRegisteredChar += CharArray[nIndex];
            }
        }

        //create not registered char mesh.
        if (strNotRegisteredChar.Length > 0)
        {
            m_ftStatic.text_id = strNotRegisteredChar;

            //disable truncate for recycle text.
            m_ftText.m_RuntimeLanguageData.m_useTruncate = false;

            // Regenerates this component's own mesh for just the missing characters, so its UVs
            // are laid out in blocks of nValidLength_notRegistered * 4.
            FT_Manager.MakeStaticText(m_ftText);

            char[] CharArray_notRegistered = strNotRegisteredChar.ToCharArray();
            int nValidLength_notRegistered = strNotRegisteredChar.Length;

            int nIndexForBigArray_notRegistered = 0;
            for (nIndex = 0; nIndex < nValidLength_notRegistered; nIndex++)
            {
                RecycleData Data = new RecycleData();

                //copy uvs
                if (m_ftText.UVs != null)
                {
                    // Example: for the missing string "ab" with the outline flag on, 'b' reads
                    // entries 4..7 from the first block and 12..15 from the next block, which
                    // starts at 2 * 4 = 8.
                    nIndexForBigArray_notRegistered = nIndex * nCharUVLength;
                    for (nIndex1 = 0; nIndex1 < nCharUVLength; nIndex1++)
                    {
                        Data.UVs.Add(m_ftText.UVs[nIndexForBigArray_notRegistered + nIndex1]);
                    }

                    if (bOutline)
                    {
                        nIndexForBigArray_notRegistered += nValidLength_notRegistered * nCharUVLength;
                        for (nIndex1 = 0; nIndex1 < nCharUVLength; nIndex1++)
                        {
                            Data.UVs.Add(m_ftText.UVs[nIndexForBigArray_notRegistered + nIndex1]);
                        }
                    }
                    
                    if (bShadow)
                    {
                        nIndexForBigArray_notRegistered += nValidLength_notRegistered * nCharUVLength;
                        for (nIndex1 = 0; nIndex1 < nCharUVLength; nIndex1++)
                        {
                            Data.UVs.Add(m_ftText.UVs[nIndexForBigArray_notRegistered + nIndex1]);
                        }
                    }
                }

                //copy uvs1
                if (m_ftText.UVs1 != null && m_ftText.UseGradient)
                {
                    // m_nCharUV1Length is never changed in this class, so each character takes 4
                    // gradient UVs.
                    for (nIndex1 = 0; nIndex1 < m_nCharUV1Length; nIndex1++)
                    {
                        Data.UVs1.Add(m_ftText.UVs1[(nIndex * m_nCharUV1Length) + nIndex1]);
                    }
                }

                // Skips later duplicates of a character already added in this same pass.
                if (!m_dctRecycleData.ContainsKey(CharArray_notRegistered[nIndex]))
                {
                    m_dctRecycleData.Add(CharArray_notRegistered[nIndex], Data);
                }
            }
        }

        //update _RecycleData by m_dctRecycleData
        int nIndexForBigArray = 0;
        int nIndexForSmallArray = 0;
        RecycleData NowData;
        // Uses the same block layout as the rendered mesh: first all first quads, then an outline
        // block and a shadow block, each nValidLength * 4 long, when those are enabled.
        Vector2[] TempUVs = new Vector2[nValidLength * m_nCharUVLength];

        for (nIndex = 0; nIndex < nValidLength; nIndex++)
        {
            // Every remaining character is in the dictionary here, because all missing ones were
            // added above, even with empty UV lists.
            NowData = m_dctRecycleData[CharArray[nIndex]];
            // If a character was cached with no UVs, its slots in TempUVs keep their default zero
            // vectors.
            if (NowData.UVs.Count > 0)
            {
                for (nIndex1 = 0; nIndex1 < nCharUVLength; nIndex1++)
                {
                    nIndexForBigArray = nIndex * nCharUVLength + nIndex1;
                    nIndexForSmallArray = nIndex1;
                    // Example: for "abc" with outline on, the second corner of 'c' goes to 2*4+1 =
                    // 9, and its outline copy goes to 9 + 12 = 21 from the cached entry at 1 + 4 =
                    // 5.
                    TempUVs[nIndexForBigArray] = NowData.UVs[nIndexForSmallArray];

                    if (bOutline)
                    {
                        nIndexForBigArray += nValidLength * nCharUVLength;
                        nIndexForSmallArray += nCharUVLength;
                        TempUVs[nIndexForBigArray] = NowData.UVs[nIndexForSmallArray];
                    }

                    if (bShadow)
                    {
                        nIndexForBigArray += nValidLength * nCharUVLength;
                        nIndexForSmallArray += nCharUVLength;
                        TempUVs[nIndexForBigArray] = NowData.UVs[nIndexForSmallArray];
                    }
                }
            }

            if (NowData.UVs1.Count > 0)
            {
                for (nIndex1 = 0; nIndex1 < m_nCharUV1Length; nIndex1++)
                {
                    // Gradient UVs are appended in character order, 4 per character that has them.
                    _RecycleData.UVs1.Add(NowData.UVs1[nIndex1]);
                }
            }
        }

        for (nIndex = 0; nIndex < nValidLength * m_nCharUVLength; nIndex++)
        {
            _RecycleData.UVs.Add(TempUVs[nIndex]);
        }
        TempUVs = null;
    }

    //set text from recycle database.
    public void SetText(FT_Manager.RecycleType _eRecycleType, string _strText)
    {
        // An unknown type logs an error and leaves the target unchanged.
        if (!FT_Manager.m_dctRecycle.ContainsKey(_eRecycleType))
        {
            Debug.LogError("RecycleType is not exist");
            return;
        }

        // The database is whichever component registered for this type, which may be a different
        // object from the target.
        FT_Recycle RecycleDB = FT_Manager.m_dctRecycle[_eRecycleType];

        //copy recycletext's language speicfic data to target text.
        BRIVONOR.ValueCopyFormatter.Instance.Copy<FT_Text.LanguageSpecificData>(RecycleDB.languageSpecificData, m_ftText.m_RuntimeLanguageData);

        // Vertices come from the target; the UVs for m_SettedText then come from the database's
        // cache.
        m_ftText.CalcVertices(_strText);

        RecycleData NowData = new RecycleData();
        RecycleDB.CreateRecycleTextData(m_ftText.m_SettedText, ref NowData);

        // The temporary data is cleared and released right after the target has taken its UVs.
        m_ftText.UpdateMeshForRecycleText(NowData);

        NowData.Clear();
        NowData = null;
    }
}

/*
 * On first awake, creates an FT_Text sized and styled from the current language's settings and
 * finds the parent UIButton if there is one. Each frame the label is shifted down while that
 * button is pressed and dimmed while it is disabled. SetText, SetColor and LineCount forward to
 * the FT_Text, and SetText runs the awake step first so that component exists.
 */
using UnityEngine;
using System;
using BRIVONOR;

[AddComponentMenu("EZ GUI/Utility/EZ Text")]
[RequireComponent(typeof(MeshRenderer))]
[Serializable]
public class EZText : UnityBehaviour
{
#region EditorProperties
    
    public Color color = Color.white;
    public TextAnchor anchor = TextAnchor.MiddleCenter;
    public TextAlignment alignment = TextAlignment.Center;

    public LanguageSpecificData[] m_LanguageSpecificDatas;
    public LanguageSpecificData m_DefaultLanguageData = null;

    
    [Serializable]
    public class LanguageSpecificData
    {
        public LocalizeType language = LocalizeType.Unknown;
        public TextAsset m_font_asset;
        public Font m_font;
        public int m_fontSize = 20;
        public float m_lineSpacing = 1.0f;
        public float m_maxWidth = 0;
        public FontStyle m_fontStyle = FontStyle.Bold;
    }

    LanguageSpecificData m_LanguageData = null;
    bool m_awake = false;
    string m_Text;

    public string text_id = null;

    public bool relativeButton = true;

    
#endregion EditorProperties    

    public string GetText()
    {
        if (string.IsNullOrEmpty(text_id))
        {
            return string.Empty;
        }
        return Singleton<ClientStringData>.Instance.GetString(text_id);
    }

    Vector3 savedLocalPosition;
    UIButton m_Button = null;
    FT_Text m_FT_Text = null;
    
    protected override void DoAwake()
    {
        if (m_awake)
            return;
        m_awake = true;
        
        // The awake position is the baseline that the pressed offset in DoUpdate is measured from
        // and restored to.
        savedLocalPosition = transform.localPosition;
        
		if (Application.isPlaying)
		{
			LocalizeType language = FT_Manager.Language;
			
            // Falls back to m_DefaultLanguageData when no entry matches the language, and fills a
            // missing font asset from FT_Manager's language data on that entry itself.
            m_LanguageData = Array.Find(m_LanguageSpecificDatas, (data) => data.language == language);
			if (m_LanguageData == null)
			{
				m_LanguageData = m_DefaultLanguageData;
			}
            if (m_LanguageData.m_font_asset == null)
            {
                m_LanguageData.m_font_asset = FT_Manager.LanguageData.font;
            }

            string text;
            // m_Text is already set when SetText ran before awake, so that text wins over the
            // text_id lookup.
            if (string.IsNullOrEmpty(m_Text))
            {
                text = GetText();
            }
            else
            {
                text = m_Text;
            }
            // Scales the font size to the camera: size 20 at CameraScale 1.5 gives 28.5 + 0.9 =
            // 29.4, rounded up to 30.
            int real_fontSize = Mathf.CeilToInt(m_LanguageData.m_fontSize * EZCamera.CameraScale * 0.95f + 0.9f);
			m_FT_Text = gameObject.AddComponent<FT_Text>();
			m_FT_Text.m_alignment = alignment;
			m_FT_Text.m_anchor = anchor;
            m_FT_Text.m_LanguageData = new FT_Text.LanguageSpecificData();
            m_FT_Text.m_LanguageData.m_font = m_LanguageData.m_font_asset;
            m_FT_Text.m_LanguageData.m_fontSize = real_fontSize;
            m_FT_Text.m_LanguageData.m_lineSpacing = m_LanguageData.m_lineSpacing;
            m_FT_Text.m_LanguageData.m_maxWidth = Mathf.RoundToInt(m_LanguageData.m_maxWidth * EZCamera.CameraScale);
            m_FT_Text.m_LanguageData.m_fontStyle = m_LanguageData.m_fontStyle;
            // FT_Text copied its runtime data in its Awake, inside AddComponent, before these settings.
            m_FT_Text.m_RuntimeLanguageData = new FT_Text.LanguageSpecificData();
            ValueCopyFormatter.Instance.Copy(m_FT_Text.m_LanguageData, m_FT_Text.m_RuntimeLanguageData);
			m_FT_Text.m_color = color;
            m_FT_Text.m_InitialText = text; 
            m_Text = text; 
		}
        
        if (transform.parent != null && relativeButton)
            m_Button = transform.parent.gameObject.GetComponent<UIButton>();
    }
    
    public int GetMultiline(ref string text) {
        int count = 1;
        int offset = -1;
        // Counts newline characters, and the result is that count plus one: "a\nb\nc" gives 3 and
        // becomes "a b c", while a string with no newline gives 1.
        while((offset = text.IndexOf('\n', offset+1)) != -1) {
            ++count;
        }

        text = text.Replace("\n", " ");
        return count;
    }

    protected void Update() {
        try {
            DoUpdate();
        }
        catch (Exception e)
        {
            HandleException(e);
        }
    }

    UIButton.CONTROL_STATE m_state;
    bool m_enable = true;
    protected override void DoUpdate(){
        const bool mem_enable = true;
        if (m_Button == null)
            return;

        UIButton.CONTROL_STATE state = (UIButton.CONTROL_STATE)m_Button.CurAnimIndex;
        // The exclusive-or is true only when the state moves into or out of ACTIVE; y is always
        // rebuilt from the saved position, so repeated presses never build up an offset.
        if (m_state == UIButton.CONTROL_STATE.ACTIVE ^ state == UIButton.CONTROL_STATE.ACTIVE)
        {
            Vector3 pos = transform.localPosition;
            pos.y = savedLocalPosition.y;
            if (state == UIButton.CONTROL_STATE.ACTIVE)
                pos.y -= Mathf.Max(1,Mathf.Round(2 * EZCamera.CameraScale));
            SetPosition(pos);
        }
        m_state = state;

        bool enable = m_Button.controlIsEnabled;
        // Same change test for the enabled flag: disabling sets alpha 0.5 and enabling sets 1,
        // keeping the colour's RGB.
        if (m_enable == mem_enable ^ enable == mem_enable)
        {
            Color nc = color;
            if (!enable)
            {
                nc.a = 0.5f;
            }
            else
            {
                nc.a = 1;
            }
            SetColor(nc);
        }
        m_enable = enable;
    }

    public void SetPosition(Vector3 v)
    {
        transform.localPosition = v;
    }

    public void SetText(string text)
    {
        // Unchanged text returns early, so ClearText does nothing once the text is already empty.
        if (m_Text == text)
            return;
        m_Text = text;
        if (!m_awake)
        {
            DoAwake();
        }
        m_FT_Text.SetText(text);
    }

    public int LineCount
    {
        get {
            if (!m_FT_Text.Initialized)
            {
                m_FT_Text.Init();
            }
            return m_FT_Text.LineCount;
        }
    }

    public void SetColor(Color color)
    {
        this.color = color;
        // Before awake the colour is only stored; DoAwake hands it to FT_Text.
        if (!m_awake)
            return;
        m_FT_Text.SetColor(color);
    }

    public void SetFadeAlpha(float alpha)
    {
        m_FT_Text.SetFadeAlpha(alpha);
    }

    public void ClearText()
    {
        SetText(string.Empty);
    }
}

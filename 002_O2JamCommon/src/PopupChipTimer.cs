using System;
using UnityEngine;

/// <summary>
/// 칩 안내 문구를 일정 시간 후 기본 문구로 되돌리는 타이머
/// </summary>
public class PopupChipTimer : UnityBehaviour
{
    #region Fields
    /// <summary>
    /// Reverts the guide text to the default string after m_fMaxTime seconds.
    /// </summary>
    float m_fMaxTime;
    DateTime m_dtmBeginningTime;
    float m_fCurrentTime;
    bool m_bActive = false;

    FT_Text m_txtGuide;
    #endregion
    #region Built-In
    /// <summary>
    /// 타이머 초기화
    /// </summary>
    public void Init(int _nMaxTime, FT_Text _txtGuide)
    {
        m_fMaxTime = _nMaxTime;
        m_txtGuide = _txtGuide;
    }
    /// <summary>
    /// 타이머 활성화
    /// </summary>
    public void Active()
    {
        m_bActive = true;
        // Calling Active again restarts the countdown from now.
        m_dtmBeginningTime = DateTime.Now;
    }
    /// <summary>
    /// 타이머 tick
    /// </summary>
    public void Tick()
    {
        if (!m_bActive)
            return;

        // Measured on wall-clock time, so it keeps running while the game is paused or timeScale
        // is 0.
        TimeSpan timDuration = DateTime.Now - m_dtmBeginningTime;

        m_fCurrentTime = (float)timDuration.TotalSeconds;

        if (m_fMaxTime < m_fCurrentTime)
        {
            m_bActive = false;
            m_txtGuide.SetText(string.Format(GlobalData.GetString(StringDataEnum.CHIPText.None)));
        }
    }
    #endregion
}

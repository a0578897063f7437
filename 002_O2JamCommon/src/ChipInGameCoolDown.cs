/*
 * Cooldown overlay for an item, timed like ChipInGameTimer by wall clock minus paused time. Init
 * sets the length and the icon animation named after the item id. Active starts a run and can
 * disable a button. Tick shrinks the icon from the bottom; once past the length it stops,
 * re-enables that button and hides itself. ChipFlashBack refuses clicks while IsActive is true.
 */
using UnityEngine;
using System;

public class ChipInGameCoolDown : UnityBehaviour
{
    public PackedSprite m_icnActive;

    private float m_fMaxTime;
    private DateTime m_dtmBeginningTime;
    private float m_fCurrentTime;
    private float m_fDelayTime;
    IUIObject m_objButton;
    bool m_bActive;

    public void Init(GlobalEnum.CHIP _eID, float _fMaxTime)
    {
        m_fMaxTime = _fMaxTime;
        m_icnActive.PlayAnim(_eID.ToString());
        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// The button stays disabled until Tick finishes the run.
    /// </summary>
    public void Active(IUIObject _objButton)
    {
        m_bActive = true;

        if (_objButton != null)
        {
            m_objButton = _objButton;
            m_objButton.controlIsEnabled = false;
        }        
        
        m_fCurrentTime = 0f;
        m_fDelayTime = 0f;
        m_dtmBeginningTime = DateTime.Now;

        gameObject.SetActiveRecursively(true);
    }
	
	public void Active()
	{
        m_bActive = true;

        m_fCurrentTime = 0f;
        m_fDelayTime = 0f;
        m_dtmBeginningTime = DateTime.Now;

        gameObject.SetActiveRecursively(true);
    }

    public void Tick()
    {
        if (!m_bActive)
            return;

        if (O2Singleton<NoteManager>.Ptr.BPM.Play == false)
        {
            TimeSpan _tDeltaTime = DateTime.Now - m_dtmBeginningTime;
            // Recomputed from the last counted time, so paused wall time is left out when play
            // resumes.
            m_fDelayTime = (float)(_tDeltaTime.TotalSeconds) - m_fCurrentTime;
            return;
        }

        TimeSpan _tCurTime = DateTime.Now - m_dtmBeginningTime;
        m_fCurrentTime = (float)(_tCurTime.TotalSeconds);

        m_fCurrentTime = m_fCurrentTime - m_fDelayTime;
        
        if (m_icnActive != null)
        {
            // With 0.5 of 2 seconds gone, this passes 1 - 0.25 = 0.75.
            m_icnActive.TruncateBottom(1f - (m_fCurrentTime / m_fMaxTime));
        }

        if (m_fMaxTime < m_fCurrentTime)
        {
            m_bActive = false;

            if (m_objButton != null)
            {
                m_objButton.controlIsEnabled = true;
            }
            gameObject.SetActiveRecursively(false);
        }
    }

    public bool IsActive()
    {
        return m_bActive;
    }
}

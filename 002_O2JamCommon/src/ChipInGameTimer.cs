/*
 * Gauge timer based on the wall clock that stops counting while the note manager is not playing.
 * Init sets the length in whole seconds and hides the timer; Active starts a run and shows it.
 * Each Tick recomputes elapsed play time, shrinks the gauge from the right, and hides the timer
 * once the length is passed. TotalTimerTime adds finished runs to the one in progress.
 */
using UnityEngine;
using System;

public class ChipInGameTimer : UnityBehaviour
{
    public SimpleSprite m_imgGauge;

    private float m_fMaxTime;
    private DateTime m_dtmBeginningTime;
    private float m_fCurrentTime;
    private float m_fDelayTime;
    private bool m_bActive;

    private float m_fTimerTimer;
    private float m_fTotalTimerTime;

    public float TotalTimerTime { 
        get 
        {
            return m_fTotalTimerTime + m_fTimerTimer; 
        } 
    }

    public void Init(int _nMaxTime)
    {
        m_fMaxTime = _nMaxTime;
        m_fTotalTimerTime = 0f;
        gameObject.SetActiveRecursively(false);
    }

    public void Active()
    {
        m_bActive = true;
        m_fDelayTime = 0f;
        m_fCurrentTime = 0f;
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
            // While paused, the delay becomes wall time minus the last counted time. Two seconds
            // counted with 5 seconds since the start gives a delay of 3, so at 6 seconds the run
            // reads 3.
            m_fDelayTime = (float)(_tDeltaTime.TotalSeconds) - m_fCurrentTime;
            return;
        }

        TimeSpan _timeSpan = DateTime.Now - m_dtmBeginningTime;
        m_fCurrentTime = (float)(_timeSpan.TotalSeconds);

        m_fCurrentTime = m_fCurrentTime - m_fDelayTime;
        m_fTimerTimer = m_fCurrentTime;
        
        if (m_fMaxTime < m_fCurrentTime)
        {
            m_bActive = false;
            // The finished run moves into the total, so TotalTimerTime doesn't count it twice.
            m_fTotalTimerTime += m_fTimerTimer;
            m_fTimerTimer = 0f;
            
            gameObject.SetActiveRecursively(false);
        }

        if (m_imgGauge != null)
        {
            // Passes the remaining fraction: 4 of 10 seconds gives 1 - 0.4 = 0.6.
            m_imgGauge.TruncateRight(1f - (m_fCurrentTime / m_fMaxTime));
        }
    }

    public bool IsActive()
    {
        return m_bActive;
    }
}

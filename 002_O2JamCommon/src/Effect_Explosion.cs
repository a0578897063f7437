/*
 * Plays a timed set of sprite explosions. Init hides every effect and hooks its completion
 * callback. AniStart records the start time, and Tick, called each frame, shows, scales and plays
 * each effect once its delay has passed. Past m_fEndTime, Tick resets the flags and stops
 * updating.
 */
using UnityEngine;

[System.Serializable]
public class ExplosionInfo
{
    /// <summary>
    /// Delay in seconds after AniStart; the effect fires on the first Tick where the elapsed time
    /// exceeds it.
    /// </summary>
    public float time;
    public PackedSprite effect;       // explosion effect image
    public bool isActived = false;
    public float scale = 1.0f;
}

public class Effect_Explosion : UnityBehaviour {

    public float startTime;     // when the explosion was started
    private float elapsedTime;  // how far time has passed since the explosion started
    public float m_fEndTime;    // 폭발 이펙트 전체의 길이(시간)

    public ExplosionInfo[] m_explosionInfo = new ExplosionInfo[0];
    
    private bool m_bUpdate = false;

    public void Init()
    {
        m_bUpdate = false;
        for (int i = 0; i < m_explosionInfo.Length; i++)
        {
            // Each finished animation then hides its own sprite.
            m_explosionInfo[i].effect.SetAnimCompleteDelegate( ExplosionAnimCompleteDelegate );
            m_explosionInfo[i].effect.gameObject.active = false;
        }        
    }

    public void AniStart()
    {
        startTime = Time.time;      //get start time..
        elapsedTime = 0.0f;

        m_bUpdate = true;
    }

    public void Tick()
    {
        if (m_bUpdate == false)
            return;

        elapsedTime = Time.time - startTime;
                   
        
        // explosion time is now running..
        for ( int i=0; i<m_explosionInfo.Length; ++i )
        {
            // isActived keeps an effect from restarting on later frames: with time 0.2, it plays
            // once, on the first Tick past 0.2 s.
            if (m_explosionInfo[i].isActived == false &&
                m_explosionInfo[i].time < elapsedTime)
            {
                m_explosionInfo[i].isActived = true;
                m_explosionInfo[i].effect.gameObject.active = true;
                m_explosionInfo[i].effect.transform.localScale = new Vector3(m_explosionInfo[i].scale, m_explosionInfo[i].scale, m_explosionInfo[i].scale);
                m_explosionInfo[i].effect.PlayAnim(0);
            }
        }

        if (elapsedTime > m_fEndTime)
        {
            for (int i = 0; i < m_explosionInfo.Length; ++i)
            {
                // Clearing every flag lets a later AniStart replay the whole sequence.
                m_explosionInfo[i].isActived = false;
            }

            m_bUpdate = false;
        }
    }

    public void ExplosionAnimCompleteDelegate(SpriteBase sprite)
    {
        sprite.gameObject.active = false;
    }
    
}

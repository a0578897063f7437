/*
 * Runs a flash-back effect through its animators. AniStart plays clip 0 on the screen, text and
 * bit effects, and AniEnd hides the screen effect and plays clip 1 on the rest.
 */
using UnityEngine;

public class Effect_FlashBack : UnityBehaviour
{
    public EZAnimate[] m_bitEffect;
    public EZAnimate   m_text;
    public EZAnimate   m_screenEffect;

    public void AniStart()
    {
        m_screenEffect.PlayAnim(0);
        m_text.PlayAnim(0);
        for (int i = 0; i < m_bitEffect.Length; i++)
        {
            m_bitEffect[i].StopAnim();
            m_bitEffect[i].PlayAnim(0);
        }
    }

    public void AniEnd()
    {
        m_screenEffect.gameObject.active = false;

        m_text.PlayAnim(1);

        for (int i = 0; i < m_bitEffect.Length; i++)
        {
            m_bitEffect[i].StopAnim();
            m_bitEffect[i].PlayAnim(1);
        }
    }
}

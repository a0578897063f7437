/*
 * Plays the perfect text, plus the effect sprite only when OptionEffect is on. After the text's
 * animation stops, it waits about one second of smoothed frame time, then calls the end delegate
 * and deactivates the whole object.
 */
using UnityEngine;



public class PerfectUI : UnityBehaviour
{
	public PackedSprite m_perfectEffect;
	public PackedSprite m_perfectText;

	public PerfectEffectEnd m_delegatePerfectEnd;

	float m_fTime = 0;

	protected override void DoAwake()
	{
		base.DoAwake();
		m_perfectEffect.active = false;
		m_perfectText.active = false;
	}

	public void Play( PerfectEffectEnd perfectEffectEnd )
	{
		m_delegatePerfectEnd = perfectEffectEnd;

		if( GlobalData.Instance.OptionEffect )
		{
			m_perfectEffect.active = true;
			m_perfectEffect.SetAnimCompleteDelegate( OnCompleteAni );
			m_perfectEffect.PlayAnim( 0 );
		}

		m_perfectText.active = true;
		m_perfectText.animation.Play();

		// The one-second countdown in Update starts only after the text animation has stopped
		// playing.
		m_fTime = 1f;
	}

	void Update()
	{
		if( m_perfectText.active && !m_perfectText.animation.isPlaying  )
		{
			m_fTime -= Time.smoothDeltaTime;
			if( m_fTime < 0 )
			{
				Debug.Log("Perfect ani End");
				m_delegatePerfectEnd();
				gameObject.SetActiveRecursively( false );
			}
		}
	}

	public void OnCompleteAni( SpriteBase sprite )
	{
		// Called when the effect sprite's animation completes, so the effect hides while the text
		// may still be showing.
		m_perfectEffect.active = false;
	}
}

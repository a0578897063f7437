/*
 * Drives one word-slot sprite on the result screen through its show, stamp, clear and finish
 * animations. It plays sounds and passes animation start and end moments to optional listeners.
 * Stamp and Clear wait a delay in a coroutine before revealing the sprite and playing. Each
 * notifier passes the slot itself, so one handler can serve many slots, told apart by SlotIndex.
 */
using UnityEngine;
using System.Collections;

public class WordSlot : UnityBehaviour 
{
    public enum eWordSlotType
    {
        None = 0,
        LastWord,
    }

    public eWordSlotType SlotType = eWordSlotType.None;

	public delegate void StartStampDelegate(WordSlot slot);
    public StartStampDelegate OnStartStamp = null;
    public delegate void EndStampDelegate(WordSlot slot);
    public EndStampDelegate OnEndStamp = null;

    public delegate void StartClearDelegate(WordSlot slot);
    public StartClearDelegate OnStartClear = null;
    public delegate void EndClearDelegate(WordSlot slot);
    public EndClearDelegate OnEndClear = null;

    public enum eAnimationType
    {
        eStampShow = 0,
        eStampAnim,
        eClearAnim,
        eCollectFinish,
    }

    /// <summary>
    /// Indexed by eAnimationType, so the order here must match the enum.
    /// </summary>
    private readonly static string[] animationNames = { "WordShow", "WordStamp", "WordClear", "WordCollectFinish" };

    public int SlotIndex = -1;

    /// <summary>
    /// The show animation plays whether the sprite is being shown or hidden.
    /// </summary>
    public void Show(bool bShow)
    {
        SpriteBase sprite = gameObject.GetComponent<PackedSprite>();
        sprite.Hide(!bShow);
		gameObject.animation.Play(animationNames[(int)eAnimationType.eStampShow]);
    }
    
    public void Stamp(float delayTime)
    {
        // Unity stops coroutines when their object is deactivated, so a pending stamp is lost if
        // the slot is deactivated during the delay.
        StartCoroutine(StampProcess(delayTime));
    }

    public void Clear(float delayTime)
    {
        StartCoroutine( ClearProcess( delayTime ) );
    }

    public void CollectFinish()
    {
        gameObject.animation.Play(animationNames[(int)eAnimationType.eCollectFinish]);
    }

    IEnumerator StampProcess(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        SpriteBase sprite = gameObject.GetComponent<PackedSprite>();
        sprite.Hide(false);
        gameObject.animation.Play(animationNames[(int)eAnimationType.eStampAnim]);
    }

    IEnumerator ClearProcess( float delayTime )
    {
        yield return new WaitForSeconds( delayTime );
        SpriteBase sprite = gameObject.GetComponent<PackedSprite>();
        sprite.Hide( false );
		gameObject.animation.Play(animationNames[(int)eAnimationType.eClearAnim]);
    }

	void PlayWordStampSound()
	{
		// Skipped when no result screen instance exists.
		if( GameResultContents.Instance != null )
		{
    		GameResultContents.Instance.PlaySound( "Result_Perfect" );
		}
	}

	void OnStartStampAnimation()
	{
		if (OnStartStamp != null)
			OnStartStamp(this);
	}

	void OnEndStampAnimation()
	{
		if (OnEndStamp != null)
			OnEndStamp(this);
	}

    void OnStartClearAnimation()
    {
        // The slide sound plays only when a clear-start listener is registered.
        if( OnStartClear != null )
        {
            if( GameResultContents.Instance != null )
            {
                GameResultContents.Instance.PlaySoundWithDontStop( "slide" );
            }

            OnStartClear( this );
        }
    }
    
    void OnEndClearAnimation()
    {
        if( OnEndClear != null )
            OnEndClear( this );
    }
}

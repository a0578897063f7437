/*
 * Runs a flippable reward card button. On enable it hooks OnTouchedCard, resets both faces to
 * silver and prepares hidden cost texts from the mission card-flip coin cost. Touching a silver
 * card disables the button, reports through OnCardTouched, clears both touch callbacks and flips.
 * Touching a gold card (see ChangeGoldCard) only plays a sound and reports through
 * OnGoldCardTouched, leaving OpenCard to the caller. After the rotation, FlipAnimationEnded
 * reports once through OnFlipAnimationEnded.
 */
using UnityEngine;

public class RewardCard : UnityBehaviour
{
	public enum CARD_STATE
	{
		silver,
		gold,
	}

	public delegate void FlipAnimationEndedDelegate(RewardCard card);
	public delegate void CardTouchedDelegate(RewardCard card);
	public delegate void GoldCardTouchedDelegate(RewardCard card);


		public FT_Text m_UsingGoldCardEffect;
		public PackedSprite m_cardFrontSide;
		public PackedSprite m_cardBackSide;

		public FT_Text m_price;

		public int rewardVaue;
		public eMissionType ItemType;
		public int CardIndex;

		public PackedSprite m_TwinkleSprite;
		public CARD_STATE CurrentCardState;
		public FlipAnimationEndedDelegate OnFlipAnimationEnded;
		public CardTouchedDelegate OnCardTouched;
		public GoldCardTouchedDelegate OnGoldCardTouched;

		protected override void DoOnEnable ()
		{
			GetComponent<UIButton>().SetValueChangedDelegate(OnTouchedCard);
			// The face animation names come from the enum names, "silver" and "gold", which
			// OnTouchedCard compares against later.
			m_cardFrontSide.PlayAnim(CARD_STATE.silver.ToString());
			m_cardBackSide.PlayAnim(CARD_STATE.silver.ToString());
			m_price.SetText("-" +GlobalData.Mission.CostCardFlipCoin.ToString());
			m_price.gameObject.SetActiveRecursively(false);
			m_UsingGoldCardEffect.SetText("-" +GlobalData.Mission.CostCardFlipCoin.ToString());
			m_UsingGoldCardEffect.gameObject.SetActiveRecursively(false);
			m_TwinkleSprite.SetAnimCompleteDelegate(TwinkleAnimComplete);
		}

		protected override void DoOnDisable ()
		{
		}

	public void ChangeGoldCard()
	{
		// Sets the state Flip reads and the gold face animation OnTouchedCard checks, and shows
		// the price text.
		CurrentCardState = CARD_STATE.gold;
		m_cardFrontSide.PlayAnim(CARD_STATE.gold.ToString());
		m_cardBackSide.PlayAnim(CARD_STATE.gold.ToString());
		m_price.gameObject.SetActiveRecursively(true);
	}

	void OnMinusPointAnimationEnd(EZAnimation anim)
	{
		m_UsingGoldCardEffect.gameObject.SetActiveRecursively(false);
	}

	void OnCardFlipStartAnimation(EZAnimation anim)
	{
		if (GameResultContents.Instance != null)
		{
			GameResultContents.Instance.PlaySound("Card_Golden_Spin");
		}
	}

	void Flip()
	{
		// Silver cards rotate 180 degrees about y at once over 0.5 s, with the twinkle at 0.2 s.
		// Gold cards first fade in the cost text and raise it over 0.9 s, then rotate after a 1 s
		// delay with the twinkle at 1.2 s. In both cases the twinkle comes 0.2 s after the
		// rotation starts.
		if (CurrentCardState == CARD_STATE.silver)
		{
			if (GameResultContents.Instance != null)
			{
				GameResultContents.Instance.PlaySound("Card_Free_Spin");
			}
			AnimateRotation.Do(gameObject,
					EZAnimation.ANIM_MODE.By,
					gameObject.transform.localEulerAngles,
					new Vector3(0,180,0),
					EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.5f, 0,
					null, FlipAnimationEnded);

			Invoke("PlayTwinkleEffect", 0.2f);
		}
		else
		{
			m_UsingGoldCardEffect.gameObject.SetActiveRecursively(true);
			AnimateFadeAlpha.Do(m_UsingGoldCardEffect.gameObject,
					EZAnimation.ANIM_MODE.FromTo,
					0.0f,
					1.0f,
					false,
					EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.9f,0
					, null , null );
			AnimatePosition.Do(m_UsingGoldCardEffect.gameObject,
					EZAnimation.ANIM_MODE.By,
					new Vector3(0, 30 * (1.0f / EZCamera.CameraScale), 0),
					EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.9f,0
					, null , OnMinusPointAnimationEnd);
			AnimateRotation.Do(gameObject,
					EZAnimation.ANIM_MODE.By,
					gameObject.transform.localEulerAngles,
					new Vector3(0,180,0),
					EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.ExponentialOut), 0.5f, 1,
					OnCardFlipStartAnimation, FlipAnimationEnded);
			Invoke("PlayTwinkleEffect", 1.2f);
		}
	}

	void PlayTwinkleEffect()
	{
		m_TwinkleSprite.gameObject.SetActiveRecursively(true);
		m_TwinkleSprite.Hide(false);
		m_TwinkleSprite.PlayAnim(0);
		if (GameResultContents.Instance != null)
		{
				GameResultContents.Instance.PlaySound("Card_Twinkle");
		}
	}

	void FlipAnimationEnded(EZAnimation anim)
	{
		if (OnFlipAnimationEnded != null)
		{
			OnFlipAnimationEnded(this);
		}
		// Cleared after firing, so a later flip does not report again unless a new handler is
		// assigned.
		OnFlipAnimationEnded = null;
	}

	void TwinkleAnimComplete(SpriteBase sprite)
	{
		// Once the twinkle animation completes, the sprite fades linearly from opaque to
		// transparent over 1 s.
		AnimateFadeAlpha.Do(sprite.gameObject,
				EZAnimation.ANIM_MODE.FromTo,
				1.0f,
				0.0f,
				false,
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 1.0f,0
		, null , null );
	}

 	/// <summary>
 	/// Follows the same path as a silver touch, but is callable for gold cards too; Flip then picks
 	/// the gold branch from CurrentCardState.
 	/// </summary>
 	public void OpenCard()
	{		
		GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		if (OnCardTouched != null)
			OnCardTouched(this);
		OnCardTouched = null;
		OnGoldCardTouched = null;
		Flip();
	}
	
	private void OnTouchedCard(IUIObject obj)
	{
		// Gold is detected from the front sprite's current animation name, which ChangeGoldCard
		// and DoOnEnable set.
		if (m_cardFrontSide.GetCurAnim().name == CARD_STATE.gold.ToString())
		{
			if (GameResultContents.Instance != null)
			{
				GameResultContents.Instance.PlaySound("card_flip");
			}
			if (OnGoldCardTouched != null)
				OnGoldCardTouched(this);
		}
		else
		{
			GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
			if (OnCardTouched != null)
				OnCardTouched(this);
			OnCardTouched = null;
			OnGoldCardTouched = null;
			Flip();
		}
	}
	
	public void FreezCard(bool bFreez)
	{
		if (bFreez)
		{
			GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		else
		{
			GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
	}

	public void TestTwinkle()
	{
		Flip();
	}
}

/*
 * Shows either the Christmas background, or the regular background with its decoration sprites,
 * depending on GlobalData.Instance.m_bChristmas. The choice is made at DoAwake and again on each
 * UpdateState call. SetBackgroundActive separately toggles the animation object together with its
 * children.
 */
using UnityEngine;

public class Background : UnityBehaviour
{
	public PackedSprite[]		m_DecoBackground;
	public PackedSprite			m_Background;
	public PackedSprite			m_ChristmasBackground;
	public GameObject 			m_BackgroundAnimationObject;

	protected override void DoAwake()
	{
		UpdateState();
	}

	public void OnDisplayChanged( ScreenOrientation changedDisplay )
	{
	}
	public void UpdateState()
	{
		Debug.Log("------------------------------- UpdateState() ");
		if(GlobalData.Instance.m_bChristmas)
		{
			// Each sprite is both hidden and deactivated, so only one of the two looks is visible.
			// The decorations follow the regular background.
			m_ChristmasBackground.Hide(false);
			m_ChristmasBackground.active = true;
			m_Background.Hide(true);
			m_Background.active = false;

			for(int i = 0; i < m_DecoBackground.Length; i++)
			{
				m_DecoBackground[i].Hide(true);
				m_DecoBackground[i].active = false;
			}
		}
		else
		{
			m_ChristmasBackground.Hide(true);
			m_ChristmasBackground.active = false;
			m_Background.Hide(false);
			m_Background.active = true;
			for(int i = 0; i < m_DecoBackground.Length; i++)
			{
				m_DecoBackground[i].Hide(false);
				m_DecoBackground[i].active = true;
			}
		}
	}

	public void SetBackgroundActive(bool beActive)
	{
		m_BackgroundAnimationObject.SetActiveRecursively(beActive);
	}


}

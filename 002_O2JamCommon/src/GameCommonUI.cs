/*
 * Drives the in-game HUD. Init resets and hides the widgets, picks one shader from the effect
 * option for the combo, judgment and digit sprites, and caches the digit animations and parent
 * transforms. Gameplay code then pushes state in through setters: the ready countdown, combo and
 * life gauges, the judgment sprite, and the score and combo digits. OnJudgementAdapter changes how
 * later DrawCombo and DrawNoteResult calls pick their frames. Many methods share scratch fields,
 * such as the loop counter i, and Init must run before DrawCombo because DrawCombo uses arrays
 * that Init allocates.
 */
using UnityEngine;

public class GameCommonUI : UnityBehaviour
{
	public UIButton m_touch;

	public UIButton m_shake;

	public PackedSprite m_DemoIcon;

	public FT_Text m_DemoText;

	public PackedSprite m_ready;

	public PackedSprite m_readyNum;

	public EZAnimate m_screenEffect;

	public SimpleSprite m_backGround;

	public Animation m_jamComboEffect;

	public PackedSprite m_jamComboEffectNum;

	public PackedSprite m_jamComboEffectString;

	public Animation m_jamComboKeepEffect;

	public JamcomboProgress[] m_comboGage;

	public GameObject[] m_comboState;

	public JamcomboProgress m_lifeGauge;

	public PackedSprite m_objJudgment;

	private Animation m_aniJudgment;

	public PackedSprite[] m_excellentComboNum;

	private Animation[] m_aniExcellentComboNum;

	public PackedSprite[] m_goodComboNum;

	private Animation[] m_aniGoodComboNum;

	public PackedSprite[] m_scoreNum;

	public Animation m_missGage;

	public UIButton m_pauseBtn;

	public PackedSprite m_missComboNum;

	public Animation m_missCombo;

	public GameObject[] m_objChipSocket = new GameObject[0];

	public PackedSprite m_icnChipAcitve;

	public PackedSprite m_icnChipPassive;

	public PackedSprite m_icnChipPattern;

	public UIButton m_btnChip;

	private const int COMBO_ADAPTER = 10;

	private const string JUDGMENT_ADAPTER = "_CHIP";

	/// <summary>
	/// Loop counter shared by almost every method in this class.
	/// </summary>
	private int i;

	/// <summary>
	/// Place-value divisor for DrawScore; it is reset to 100000 on each call.
	/// </summary>
	private float temp = 100000f;

	private float temp2 = 10f;

	/// <summary>
	/// Suffix added to judgment animation names; it is empty unless the adapter is on.
	/// </summary>
	private string m_strJudgmentAdapter = string.Empty;

	/// <summary>
	/// Offset added to combo digit frames: 0 normally, 10 with the adapter on, so digits 0 to 9 use
	/// frames 10 to 19.
	/// </summary>
	private int m_nComboAdapter;

	public Shader m_shdVertexColor = Shader.Find("Transparent/Vertex Colored");

	public Shader m_shdAlphaBlended = Shader.Find("Mobile/Particles/Alpha Blended");

	/// <summary>
	/// DrawCombo points obj, ani and parentTr at either the excellent or the good digit set.
	/// </summary>
	private PackedSprite[] obj;

	/// <summary>
	/// Width of each set's first digit sprite, cached by Init and used as the base for digit
	/// spacing.
	/// </summary>
	private float fEcellentSpriteWidth;

	private float fGoodSpriteWidth;

	private Animation[] ani;

	private Transform[] parentTr;

	private Transform[] m_excellentParentTr;

	private Transform[] m_goodParentTr;

	private Vector3 tempVector = Vector3.zero;

	private bool bVisible;

	private float temp3;

	private Transform prevParentTr;

	private float size;

	private int nNum;

	private float fZeroSpriteWidth;

	private float width;

	private float pw;

	private Transform tr;

	public FT_Text m_MusicTitle;

	public GameObject[] m_danger;

	public void Init()
	{
		// The effect option picks the vertex-colored shader; otherwise the alpha-blended one is
		// used.
		bool optionEffect = GlobalData.Instance.OptionEffect;
		Shader shader;
		if (optionEffect)
		{
			shader = m_shdVertexColor;
		}
		else
		{
			shader = m_shdAlphaBlended;
		}
		if (!GlobalData.IsHD())
		{
			m_backGround.IsHalfTexture = true;
		}
		m_lifeGauge.gameObject.SetActiveRecursively(false);
		m_touch.gameObject.SetActiveRecursively(false);
		m_shake.gameObject.SetActiveRecursively(false);
		m_DemoText.SetText(GlobalData.GetString(StringDataEnum.AlertMsg.COIN_NOT_ENOUGH));
		m_DemoIcon.gameObject.active = false;
		m_DemoText.gameObject.active = false;
		m_ready.gameObject.active = false;
		m_readyNum.gameObject.active = false;
		m_jamComboEffectNum.renderer.material.shader = shader;
		m_jamComboEffectString.renderer.material.shader = shader;
		m_objJudgment.renderer.material.shader = shader;
		m_objJudgment.Hide(true);
		m_aniJudgment = m_objJudgment.animation;
		m_screenEffect.gameObject.active = false;
		m_missGage.renderer.enabled = false;
		// Hides the screen effect again when its first transition ends, pairing with
		// PlayComboEffect, which activates it.
		EZTransition transition = m_screenEffect.GetTransition(0);
		transition.AddTransitionEndDelegate(OnEndScreenEffect);
		// Child renderers of the miss combo and jam combo animations start disabled.
		for (i = 0; i < m_missCombo.transform.GetChildCount(); i++)
		{
			m_missCombo.transform.GetChild(i).renderer.enabled = false;
		}
		for (i = 0; i < m_jamComboEffect.transform.GetChildCount(); i++)
		{
			m_jamComboEffect.transform.GetChild(i).renderer.enabled = false;
		}
		for (i = 0; i < m_comboGage.Length; i++)
		{
			m_comboGage[i].Value = 0f;
			m_comboGage[i].ShowDisableImg(bShow: false);
		}
		m_lifeGauge.Value = 0f;
		for (i = 0; i < m_scoreNum.Length; i++)
		{
			m_scoreNum[i].PlayAnim(0);
		}
		// All four arrays take their size from the excellent set, and the loop indexes the good
		// set with the same i, so both sets need equal length.
		m_aniExcellentComboNum = new Animation[m_excellentComboNum.Length];
		m_aniGoodComboNum = new Animation[m_goodComboNum.Length];
		m_excellentParentTr = new Transform[m_excellentComboNum.Length];
		m_goodParentTr = new Transform[m_goodComboNum.Length];
		for (i = 0; i < m_excellentComboNum.Length; i++)
		{
			m_excellentParentTr[i] = m_excellentComboNum[i].transform.parent;
			m_goodParentTr[i] = m_goodComboNum[i].transform.parent;
			m_excellentComboNum[i].Hide(true);
			m_aniExcellentComboNum[i] = m_excellentComboNum[i].animation;
			m_goodComboNum[i].Hide(true);
			m_aniGoodComboNum[i] = m_goodComboNum[i].animation;
			m_excellentComboNum[i].renderer.material.shader = shader;
			m_goodComboNum[i].renderer.material.shader = shader;
		}
		// Reads index 0, so each digit set needs at least one sprite.
		fEcellentSpriteWidth = m_excellentComboNum[0].width;
		fGoodSpriteWidth = m_goodComboNum[0].width;
		// Null slots are skipped here, but SetComboGage and CleanComboGage do not check for null.
		for (i = 0; i < m_comboState.Length; i++)
		{
			if (m_comboState[i] != null)
			{
				m_comboState[i].active = false;
			}
		}
		// The pause button gets its target only when the GamePlayManager singleton exists.
		if (O2Singleton<GamePlayManager>.Ptr != null)
		{
			m_pauseBtn.scriptWithMethodToInvoke = O2Singleton<GamePlayManager>.Ptr;
		}
		ChipIconPlayAnim(m_icnChipAcitve, GlobalData.Instance.ChipActiveSelected);
		ChipIconPlayAnim(m_icnChipPassive, GlobalData.Instance.ChipPassiveSelected);
		ChipIconPlayAnim(m_icnChipPattern, GlobalData.Instance.ChipPatternSelected);
		m_nComboAdapter = 0;
		m_strJudgmentAdapter = string.Empty;
		// The music title shows only while the image option is off.
		if (!GlobalData.Instance.OptionImage)
		{
			m_MusicTitle.gameObject.SetActiveRecursively(true);
			if (GlobalData.Instance.g_NowPlayData != null)
			{
				PlayMusicData currentMusicData = GlobalData.Instance.g_NowPlayData.GetCurrentMusicData(false);
				if (currentMusicData != null)
				{
					m_MusicTitle.SetText(currentMusicData.mMusicInfo.title);
				}
			}
		}
		else
		{
			m_MusicTitle.gameObject.SetActiveRecursively(false);
		}
	}

	private void ChipIconPlayAnim(PackedSprite _icnChip, GlobalEnum.CHIP _eChip)
	{
		// A None chip hides its icon; otherwise the icon is enabled and plays the animation named
		// after the enum value.
		if (_eChip == GlobalEnum.CHIP.None)
		{
			_icnChip.renderer.enabled = false;
			return;
		}
		if (!_icnChip.renderer.enabled)
		{
			_icnChip.renderer.enabled = true;
		}
		_icnChip.PlayAnim(_eChip.ToString());
	}

	public void SetChipIcon(string strActive, string strPassive, string strPattern)
	{
		// A null name or an icon hidden by Init leaves that icon unchanged.
		if (strActive != null && m_icnChipAcitve.renderer.enabled)
		{
			m_icnChipAcitve.PlayAnim(strActive);
		}
		if (strPassive != null && m_icnChipPassive.renderer.enabled)
		{
			m_icnChipPassive.PlayAnim(strPassive);
		}
		if (strPattern != null && m_icnChipPattern.renderer.enabled)
		{
			m_icnChipPattern.PlayAnim(strPattern);
		}
	}

	public void TouchDelegate(EZValueChangedDelegate del)
	{
		// Both buttons share one callback.
		m_shake.SetValueChangedDelegate(del);
		m_touch.SetValueChangedDelegate(del);
	}

	public void ShakeVisible(bool visible)
	{
		m_shake.gameObject.SetActiveRecursively(visible);
		if (visible)
		{
			m_shake.PlayAnim(0);
		}
	}

	public void TouchVisible(bool visible)
	{
		m_touch.gameObject.SetActiveRecursively(visible);
		if (visible)
		{
			m_touch.PlayAnim(0);
		}
	}

	public void ShakeImageVisible(bool _bVisible)
	{
		// Toggles only the first child, leaving the button object itself as it is.
		m_shake.transform.GetChild(0).gameObject.SetActiveRecursively(_bVisible);
	}

	public void TouchImageVisible(bool _bVisible)
	{
		m_touch.transform.GetChild(0).gameObject.SetActiveRecursively(_bVisible);
	}

	public void PlayMissCombo(int nCombo)
	{
		// Stop before Play restarts the clip from its start; nCombo is used directly as the frame
		// index.
		m_missCombo.Stop();
		m_missCombo.Play();
		m_missComboNum.PlayAnim(nCombo);
	}

	public void PlayMissGage()
	{
		m_missGage.Play();
	}

	public void OnEndScreenEffect(EZTransition transition)
	{
		m_screenEffect.gameObject.active = false;
	}

	public void PlayComboEffect(int nJam)
	{
		m_jamComboEffect.Play();
		m_screenEffect.gameObject.active = true;
		m_screenEffect.PlayAnim("Play");
		// Values 1 to 9 map to animation 0 to 8; other values leave the digit as it is.
		if (nJam > 0 && nJam < 10)
		{
			m_jamComboEffectNum.PlayAnim(nJam - 1);
		}
	}

	public void SetReadyCount(int num)
	{
		// -1 hides everything; N above 0 shows frame N-1 (3 shows frame 2); 0 hides the number and
		// shows the demo icon and text only during demo play.
		if (num == -1)
		{
			m_DemoIcon.gameObject.active = false;
			m_DemoText.gameObject.active = false;
			m_ready.gameObject.active = false;
			m_readyNum.gameObject.active = false;
		}
		else
		{
			m_ready.gameObject.active = true;
			if (num > 0)
			{
				m_readyNum.gameObject.active = true;
				m_readyNum.PlayAnim(num - 1);
			}
			else
			{
				m_readyNum.gameObject.active = false;
				m_DemoIcon.gameObject.active = GlobalData.Instance.IsDemoPlay;
				m_DemoText.gameObject.active = GlobalData.Instance.IsDemoPlay;
			}
		}
	}

	public void SetComboDisableImg(int nGage)
	{
		// Only the gauge at index nGage shows its disabled image; an out-of-range value clears all
		// of them.
		for (i = 0; i < m_comboGage.Length; i++)
		{
			if (nGage == i)
			{
				m_comboGage[i].ShowDisableImg(bShow: true);
			}
			else
			{
				m_comboGage[i].ShowDisableImg(bShow: false);
			}
		}
	}

	public void SetLifeGauge(float value)
	{
		m_lifeGauge.Value = value;
	}

	public void SetComboGage(int nJam, int nJamGage, float fValue)
	{
		// A value equal to Length writes into the last gauge (Length 3 and value 3 write index 2);
		// negative or larger values are ignored.
		if (nJamGage >= 0)
		{
			if (nJamGage == m_comboGage.Length)
			{
				m_comboGage[nJamGage - 1].Value = fValue;
			}
			else if (nJamGage < m_comboGage.Length)
			{
				m_comboGage[nJamGage].Value = fValue;
			}
		}
		// nJam counts from 1. After the decrement a negative value turns every state off;
		// otherwise the states are rebuilt only when the target is inactive, and it must stay
		// below m_comboState.Length.
		nJam--;
		if (nJam < 0 || !m_comboState[nJam].active)
		{
			for (i = 0; i < m_comboState.Length; i++)
			{
				if (i == nJam)
				{
					m_comboState[i].active = true;
				}
				else
				{
					m_comboState[i].active = false;
				}
			}
		}
	}

	public void CleanComboGage()
	{
		// Disabled images set by SetComboDisableImg are left unchanged.
		for (i = 0; i < m_comboGage.Length; i++)
		{
			m_comboGage[i].Value = 0f;
		}
		for (i = 0; i < m_comboState.Length; i++)
		{
			m_comboState[i].active = false;
		}
	}

	public void DrawCombo(int nCombo, eCHECKRESULT eType)
	{
		// Excellent hides the good digits and selects the excellent set, and Good does the
		// reverse; any other result hides both sets. These loops use the good set's length for
		// both arrays.
		if (eType == eCHECKRESULT.CHECK_EXCELLENT)
		{
			for (i = 0; i < m_goodComboNum.Length; i++)
			{
				m_aniGoodComboNum[i].Stop();
				m_goodComboNum[i].Hide(true);
			}
			obj = m_excellentComboNum;
			ani = m_aniExcellentComboNum;
			parentTr = m_excellentParentTr;
			fZeroSpriteWidth = fEcellentSpriteWidth;
		}
		else if (eType == eCHECKRESULT.CHECK_GOOD)
		{
			for (i = 0; i < m_goodComboNum.Length; i++)
			{
				m_aniExcellentComboNum[i].Stop();
				m_excellentComboNum[i].Hide(true);
			}
			obj = m_goodComboNum;
			ani = m_aniGoodComboNum;
			parentTr = m_goodParentTr;
			fZeroSpriteWidth = fGoodSpriteWidth;
		}
		else
		{
			for (i = 0; i < m_goodComboNum.Length; i++)
			{
				m_aniExcellentComboNum[i].Stop();
				m_aniGoodComboNum[i].Stop();
				m_goodComboNum[i].Hide(true);
				m_excellentComboNum[i].Hide(true);
			}
			return;
		}
		// A combo of 0 or 1 leaves the selected set as it was.
		if (nCombo <= 1)
		{
			return;
		}
		width = fZeroSpriteWidth * 0.6f;
		if (nCombo > 999999)
		{
			nCombo = 999999;
		}
		bVisible = false;
		temp3 = 100000f;
		prevParentTr = null;
		size = 0f;
		// Walks six places from 100000 down. Leading zeros stay hidden, but after the first
		// nonzero digit every digit shows, zeros included, and each shown digit restarts its
		// animation.
		for (i = 0; i < 6; i++)
		{
			nNum = nCombo / (int)temp3;
			if (!bVisible && nNum == 0)
			{
				obj[i].Hide(true);
			}
			else
			{
				if (!bVisible)
				{
					bVisible = true;
				}
				obj[i].Hide(false);
				if (obj[i].CurAnimIndex != nNum + m_nComboAdapter)
				{
					obj[i].StopAnim();
					obj[i].PlayAnim(nNum + m_nComboAdapter);
				}
				ani[i].Stop();
				ani[i].Play();
				size += width;
				// Every shown digit after the first moves the previous parent by twice the step.
				// For 123 with w = 0.6 × sprite width, parents 2 to 4 get -2w and size reaches 3w.
				if (i != 0)
				{
					tempVector.Set(-1f * (width + width), 0f, 0f);
					prevParentTr.localPosition = tempVector;
				}
				nCombo -= nNum * (int)temp3;
			}
			prevParentTr = parentTr[i];
			temp3 *= 0.1f;
		}
		// For the 123 example, the last parent is placed at 3w - 0.5 × sprite width = 1.3 × sprite
		// width.
		size -= fZeroSpriteWidth * 0.5f;
		tempVector.Set(size, 0f, 0f);
		prevParentTr.localPosition = tempVector;
	}

	public void DrawScore(int nScore)
	{
		if (nScore > 999999)
		{
			nScore = 999999;
		}
		temp2 = 10f;
		temp2 *= EZCamera.CameraScale;
		temp = 100000f;
		// Unlike DrawCombo, all six digits are always shown, leading zeros included: 4205 shows
		// 0,0,4,2,0,5. A frame restarts only when its digit changes.
		for (i = 0; i < 6; i++)
		{
			nNum = nScore / (int)temp;
			if (m_scoreNum[i].CurAnimIndex != nNum)
			{
				m_scoreNum[i].StopAnim();
				m_scoreNum[i].PlayAnim(nNum);
			}
			nScore -= nNum * (int)temp;
			temp *= 0.1f;
		}
	}

	public void DrawNoteResult(eCHECKRESULT result)
	{
		// The enum's zero value draws nothing. The frame name is the enum name plus the suffix,
		// e.g. CHECK_GOOD_CHIP with the adapter on.
		if (result != 0)
		{
			m_objJudgment.PlayAnim(result.ToString() + m_strJudgmentAdapter);
			m_aniJudgment.Stop();
			// Miss plays the Miss clip; every other result plays the Excellent clip.
			if (result == eCHECKRESULT.CHECK_MISS)
			{
				m_aniJudgment.Play("Miss");
			}
			else
			{
				m_aniJudgment.Play("Excellent");
			}
		}
	}

	public void SetChipButtonDelegate(EZValueChangedDelegate _Del)
	{
		m_btnChip.SetValueChangedDelegate(_Del);
	}

	public void SetChipButtonControl(bool _bEnable)
	{
		m_btnChip.controlIsEnabled = _bEnable;
	}

	public void OnJudgementAdapter(bool _bActive)
	{
		if (_bActive)
		{
			// These are the values of COMBO_ADAPTER and JUDGMENT_ADAPTER.
			m_nComboAdapter = 10;
			m_strJudgmentAdapter = "_CHIP";
		}
		else
		{
			m_nComboAdapter = 0;
			m_strJudgmentAdapter = string.Empty;
		}
	}

	public void PlayDangerAni()
	{
		GameObject[] danger = m_danger;
		foreach (GameObject gameObject in danger)
		{
			// Plays each object's default animation.
			gameObject.animation.Play();
		}
	}

	public void VisibleLifeGauge(bool bVisible)
	{
		m_lifeGauge.gameObject.SetActiveRecursively(bVisible);
	}
}

/*
 * Shows one game result: UpdateResult caches counts from play data and fills the key, difficulty,
 * chip and count displays. GamePlayResult or MusicRanking then starts the score display from the
 * cached m_score, so UpdateResult has to run first. When effects are on, the score rolls with a
 * sound; when they are off, it is set at once and the end callback runs directly.
 * OnRollingAnimationEnded then shows the grade and picks the failed, perfect or clear stamp. When
 * the stamp finishes, or right away with effects off, the inherited OnAnimationEnd is raised.
 */
using UnityEngine;

public class ScoreResultInfoItem : ResultInfoItemBase 
{
	// 결과화면 데모곡 마크 이미지
	public SimpleSprite m_DemoIcon;
	public PackedSprite m_KeyLevelType_Key;
	public PackedSprite m_KeyLevelType_Difficult;
	public PackedSprite m_PerfectImg;
	public PackedSprite m_ClearImg;
	public PackedSprite m_FailedImg;
	public Animation m_PerfectAni;
	public Animation m_ClearAni;
	public Animation m_FailedAni;
	
	public FT_Text m_ScoreValueText;
	// 결과 등급
	public PackedSprite m_GradeText;
	public PackedSprite m_icnChipActive;
	public PackedSprite m_icnChipPassive;
	public PackedSprite m_icnChipPattern;
	
	/// <summary>
	/// Sound name passed to PlaySound when the score roll starts with effects on.
	/// </summary>
	public string m_RollingSoundName;
	public FT_Text m_MaxComboValueText;
	public FT_Text m_ExcelentValueText;
	public FT_Text m_GoodValueText;
	public FT_Text m_MissValueText;

	/// <summary>
	/// Taken from play data, then replaced by the server packet grade when one arrives; it is
	/// compared with 88 to choose the stamps.
	/// </summary>
	private byte m_Grade;
	private int m_totalNote;
	private int m_missCount;
	private int m_excellentCount;
	private int m_goodCount;
	private int m_score;
	private int m_maxComboCount;
	private bool m_isGameOver;

	/// <summary>
	/// Hides each result sprite, including the demo icon, so nothing shows before results arrive.
	/// </summary>
	protected override void DoOnEnable()
	{
		m_DemoIcon.Hide(true);
		m_GradeText.Hide(true);
		m_PerfectImg.Hide(true);
		m_ClearImg.Hide(true);
		m_FailedImg.Hide(true);
		
		m_KeyLevelType_Key.Hide(true);
		m_KeyLevelType_Difficult.Hide(true);

		m_icnChipActive.Hide(true);
		m_icnChipPassive.Hide(true);
		m_icnChipPattern.Hide(true);
	}

	/// <summary>
	/// Starts the same score roll as GamePlayResult, but stores no grade and wires no stamp
	/// callbacks.
	/// </summary>
	protected override void MusicRanking(G2C_RequestMusicRankingMyRankingAck packet)
	{
		UIRollingText rollingText = m_ScoreValueText.GetComponent<UIRollingText>();

		// 결과 문구가 뜨는 시점을 롤링 끝나는 시점에 맞추기 위
		rollingText.mOnRollingAnimationEnded = new UIRollingText.delegateRollingAnimationEnded( OnRollingAnimationEnded );

		if (rollingText != null)
		{
			// With effects off there is no roll, so the callback is called by hand and the grade
			// appears at once.
			if (GlobalData.Instance.OptionEffect)
			{
				GameResultContents.Instance.PlaySound(m_RollingSoundName);
				rollingText.onRolling(m_score);
			}
			else
			{
				rollingText.SetText(m_score);
				OnRollingAnimationEnded();
			}
		}
	}

	protected override void GamePlayResult(G2C_SetGameplayResultAck packet)
	{
		// The server grade replaces the play-data grade before OnRollingAnimationEnded displays
		// it.
		m_Grade = packet.grade;

		UIRollingText rollingText = m_ScoreValueText.GetComponent<UIRollingText>();

		// 결과 문구가 뜨는 시점을 롤링 끝나는 시점에 맞추기 위함.
		rollingText.mOnRollingAnimationEnded = new UIRollingText.delegateRollingAnimationEnded( OnRollingAnimationEnded );

		if (rollingText != null)
		{
			if (GlobalData.Instance.OptionEffect)
			{
				GameResultContents.Instance.PlaySound(m_RollingSoundName);
				rollingText.onRolling(m_score);
			}
			else
			{
				rollingText.SetText(m_score);
				OnRollingAnimationEnded();
			}
		}

		// All three stamp animations report to the same handler, which forwards to OnAnimationEnd.
		m_PerfectAni.GetComponent<PerfectEventHandle>().m_delegateAnimaitionEnd = new PerfectEventHandle.OnAnimaitionEnd(OnGameResultStampAnimationEnded);
		m_ClearAni.GetComponent<PerfectEventHandle>().m_delegateAnimaitionEnd = new PerfectEventHandle.OnAnimaitionEnd(OnGameResultStampAnimationEnded);
		m_FailedAni.GetComponent<PerfectEventHandle>().m_delegateAnimaitionEnd = new PerfectEventHandle.OnAnimaitionEnd(OnGameResultStampAnimationEnded);
	}

	/// <summary>
	/// Caches counts for the later stamp decision and plays, on each icon, the animation named
	/// after its option value.
	/// </summary>
	protected override void UpdateResult(PlayMusicData playMusicData)
	{
		m_isGameOver = playMusicData.is_gameover;
		m_Grade = playMusicData.mMusicInfo.grade;
		m_totalNote = playMusicData.total_note;
		m_missCount = playMusicData.miss_count;
		m_excellentCount = playMusicData.excellent_count;
		m_goodCount = playMusicData.good_count;
		m_score = playMusicData.score;
		m_maxComboCount = playMusicData.max_combo_count;

		m_KeyLevelType_Key.Hide(false);
		m_KeyLevelType_Difficult.Hide(false);
		
		m_KeyLevelType_Key.PlayAnim(GlobalData.Instance.OptionKey.ToString());
		m_KeyLevelType_Difficult.PlayAnim(GlobalData.Instance.OptionDifficulty.ToString());

		m_icnChipActive.Hide(false);
		m_icnChipPassive.Hide(false);
		m_icnChipPattern.Hide(false);

		m_icnChipActive.PlayAnim(GlobalData.Instance.ChipActiveSelected.ToString());
		m_icnChipPassive.PlayAnim(GlobalData.Instance.ChipPassiveSelected.ToString());
		m_icnChipPattern.PlayAnim(GlobalData.Instance.ChipPatternSelected.ToString());

		m_MaxComboValueText.SetText(m_maxComboCount.ToString());
		m_ExcelentValueText.SetText(m_excellentCount.ToString());
		m_GoodValueText.SetText(m_goodCount.ToString());
		m_MissValueText.SetText(m_missCount.ToString());
	}

	/// <summary>
	/// Raises the inherited OnAnimationEnd only when it has subscribers.
	/// </summary>
	private void OnGameResultStampAnimationEnded()
	{
		if (OnAnimationEnd != null)
		{
			OnAnimationEnd();
		}
	}

	private void OnRollingAnimationEnded()
	{
		// With effects off no stamp animation plays, so the grade animation's end is routed to the
		// same forwarder.
		if (GlobalData.Instance.OptionEffect == false)
		{
			m_GradeText.GetComponent<AnimationHandler>().OnAnimationEnd = new AnimationHandler.AnimaitionEndDelegate(OnGameResultStampAnimationEnded);
		}

		m_GradeText.Hide(false);
		
		string rankTable = GlobalData.Instance.GetRankTabel(m_Grade);
		m_GradeText.PlayAnim(rankTable);
		// Stopping before playing restarts the grade animation even if it is already running.
		m_GradeText.animation.Stop();
		m_GradeText.animation.Play();
		
		// Grades under 88 show the failed stamp; its animation plays only with effects on.
		if(m_Grade < 88)
		{
			m_FailedImg.Hide(false);
			if (GlobalData.Instance.OptionEffect)
			{
				m_FailedAni.Play();
			}
		}

		// A game over ends here, so neither perfect nor clear is shown, even at grade 88 or above.
		if( m_isGameOver )
		{
			// 게임 오버시 fail tex 출력이후 종료
			return;
		}

		// Perfect needs notes, no misses, every note judged excellent or good, and grade 88 or
		// more. For example, 500 notes with 420 excellent, 80 good and 0 miss qualifies. With 419
		// excellent and 80 good, the sum is 499, so it falls through to clear.
		if(m_totalNote != 0 && 
		   m_missCount == 0 && 
		   m_totalNote == (m_excellentCount + m_goodCount) &&
		   m_Grade >= 88)
		{
			m_PerfectImg.Hide(false);
			if (GlobalData.Instance.OptionEffect)
			{
				m_PerfectAni.Play();
			}
			else
			{
				if (OnAnimationEnd != null)
				{
					OnAnimationEnd();
				}
			}
		}
		else if(m_Grade >= 88)
		{
			m_ClearImg.Hide(false);
			if (GlobalData.Instance.OptionEffect)
			{
				m_ClearAni.Play();
			}
			else
			{
				if (OnAnimationEnd != null)
				{
					OnAnimationEnd();
				}
			}
		}
	}

	/// <summary>
	/// Resets the base state, hides each sprite and empties each text so the item can be shown
	/// again.
	/// </summary>
	public override void Clear()
	{
		base.Clear();
		
		m_DemoIcon.Hide(true);
		m_KeyLevelType_Key.Hide(true);
		m_KeyLevelType_Difficult.Hide(true);
		m_icnChipActive.Hide(true);
		m_icnChipPassive.Hide(true);
		m_icnChipPattern.Hide(true);
		
		m_PerfectImg.Hide(true);
		m_ClearImg.Hide(true);
		m_FailedImg.Hide(true);

		m_GradeText.Hide(true);

		m_ScoreValueText.SetText(string.Empty);
		m_MaxComboValueText.SetText(string.Empty);
		m_ExcelentValueText.SetText(string.Empty);
		m_GoodValueText.SetText(string.Empty);
		m_MissValueText.SetText(string.Empty);
	}
}

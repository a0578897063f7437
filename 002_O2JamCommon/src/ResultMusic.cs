/*
 * Shows one song's result row: title, artist, thumbnail, score, gem reward, grade sprite, a
 * perfect badge and a word-collect stamp. Data arrives in two steps. UpdateMusicPlayData(playData,
 * handler) stores the play record and fills the text and image, then the (gem, grade, exp)
 * overload stores the rewards and fills the score, gem and grade. In album results,
 * UpdateAlbumResult picks the record by m_IndexInAlbum instead of the first step. UpdateMission
 * picks the stamp frame and keeps it in m_wordCollectAnimIndex, which awake, enable and every
 * refresh replay.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResultMusic : ResultInfoItemBase
{
	public delegate void delegateAnimationEnd();

	public delegate void delegateOnDetailClicked(PlayMusicData playMusicData, int gem, byte grade, long exp);


	public ImageLoader m_ImageLoader;
	public FT_Text m_TitleText;
	public FT_Text m_ArtistText;
	public FT_Text m_ScoreText;
	public FT_Text m_GemText;
	public PackedSprite m_imgPerfect;
	public Animation m_aniPerfect;
	public PackedSprite m_imgGrade;
	public string m_perpectBGMName;

	public SimpleSprite lineImage;
	public SimpleSprite m_WordCount;
	public PackedSprite m_WordCollect;
	public int m_IndexInAlbum;

	/// <summary>
	/// -1 keeps the stamp hidden; any other value is a frame from 0 to 4 chosen by UpdateMission.
	/// </summary>
	int m_wordCollectAnimIndex = -1;

	delegateOnDetailClicked mOnDetailClickedHandler;

	int				mMusicIndex;
	PlayMusicData	mPlayMusicData;
	int				mRewardGem;
	long			mExp;
	byte			mGrade;

	public int MusicIndex
	{
		get { return mMusicIndex; }
	}

	protected override void DoAwake()
	{
		m_WordCollect.Hide(true);
		if (m_wordCollectAnimIndex != -1)
		{
			m_WordCollect.gameObject.SetActiveRecursively(true);
			m_WordCollect.Hide(false);
			m_WordCollect.PlayAnim(m_wordCollectAnimIndex);
		}
		else
		{
			m_WordCollect.gameObject.SetActiveRecursively(false);
			m_WordCollect.Hide(true);
		}
	}

	protected override void DoOnEnable()
	{
		if (m_wordCollectAnimIndex != -1)
		{
			m_WordCollect.gameObject.SetActiveRecursively(true);
			m_WordCollect.Hide(false);
			m_WordCollect.PlayAnim(m_wordCollectAnimIndex);
		}
		else
		{
			m_WordCollect.gameObject.SetActiveRecursively(false);
			m_WordCollect.Hide(true);
		}
	}


	/// <summary>
	/// Forwards the record and rewards stored by both UpdateMusicPlayData overloads, so before
	/// those calls the handler gets nulls and zeros.
	/// </summary>
	void OnDetailClicked(IUIObject obj)
	{
		if (mOnDetailClickedHandler != null)
		{
			mOnDetailClickedHandler(mPlayMusicData, mRewardGem, mGrade, mExp);
		}
	}

	public void Refresh()
	{
		if (mPlayMusicData == null)
			return;

		m_TitleText.SetText(mPlayMusicData.mMusicInfo.title);
		m_ArtistText.SetText(mPlayMusicData.mMusicInfo.music_artist_name);
		m_ImageLoader.SetImage(mPlayMusicData.mMusicInfo.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail);
		m_imgGrade.PlayAnim(GlobalData.Instance.GetRankTabel(mGrade));

		// Perfect means a non-empty chart, no misses, and every note judged excellent or good: 500
		// notes, 0 misses, 480 excellent and 20 good shows the badge. The zero-note check stops an
		// empty record from counting as perfect.
		if (mPlayMusicData.total_note != 0
			&& mPlayMusicData.miss_count == 0
			&& mPlayMusicData.total_note == (mPlayMusicData.excellent_count + mPlayMusicData.good_count))
        {
			m_imgPerfect.gameObject.active = true;
		}
		else
		{
			m_imgPerfect.gameObject.active = false;
		}

		if (m_wordCollectAnimIndex != -1)
		{
			m_WordCollect.gameObject.SetActiveRecursively(true);
			m_WordCollect.Hide(false);
			m_WordCollect.PlayAnim(m_wordCollectAnimIndex);
		}
		else
		{
			m_WordCollect.gameObject.SetActiveRecursively(false);
			m_WordCollect.Hide(true);
		}
	}

	public void UpdateMusicPlayData(PlayMusicData playData, delegateOnDetailClicked detailClickedHandler)
	{
		mOnDetailClickedHandler = detailClickedHandler;
		mPlayMusicData = playData;
		// 최고점을 갱신하면 리스트에도 반영시킴 .
		if (mPlayMusicData.mMusicInfo != null && mPlayMusicData.mMusicInfo.ranker_best_score < mPlayMusicData.score)
		{
			// The stored best score is only ever raised, never lowered.
			mPlayMusicData.mMusicInfo.ranker_best_score = mPlayMusicData.score;
		}

		mMusicIndex		= playData.mMusicInfo.music_idx;
		m_TitleText.SetText(playData.mMusicInfo.title);
		m_ArtistText.SetText(playData.mMusicInfo.music_artist_name);
		m_ImageLoader.SetImage(playData.mMusicInfo.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail);

		m_imgPerfect.gameObject.active = false;

		if (m_wordCollectAnimIndex != -1)
		{
			m_WordCollect.Hide(false);
			m_WordCollect.PlayAnim(m_wordCollectAnimIndex);
		}
		else
		{
			m_WordCollect.Hide(true);
		}
	}

	/// <summary>
	/// Must follow the first overload, because it reads mPlayMusicData.score. The stored grade is
	/// what UpdateMission tests, so it should also come before that call.
	/// </summary>
	public void UpdateMusicPlayData(int gem, byte grade, long exp)
	{
		mRewardGem	= gem;
		mGrade		= grade;
		mExp		= exp;

		Debug.Log("-------- " + gem + "/" + grade);

		m_ScoreText	.SetText(DRATERIA_Text.ConvertNumberTo3DigitComma(mPlayMusicData.score));
		m_GemText	.SetText(string.Format("{0} {1}", DRATERIA_Text.ConvertNumberTo3DigitComma(gem), GlobalData.GetString(StringDataEnum.UITEXT.GEM)));
		m_imgGrade	.Hide(false);
		m_imgGrade	.PlayAnim(GlobalData.Instance.GetRankTabel(mGrade));
		m_WordCollect.Hide(true);

		m_imgPerfect.gameObject.active = false;

		if (m_wordCollectAnimIndex != -1)
		{
			m_WordCollect.Hide(false);
			m_WordCollect.PlayAnim(m_wordCollectAnimIndex);
		}
		else
		{
			m_WordCollect.Hide(true);
		}
	}

	/// <summary>
	/// Returns true once the perfect animation has started, and then leaves the stamp as it was.
	/// Otherwise it hides the badge, refreshes the stamp and returns false.
	/// </summary>
	public bool	PlayAnimation()
	{
		if (mPlayMusicData.total_note != 0
			&& mPlayMusicData.miss_count == 0
			&& mPlayMusicData.total_note == (mPlayMusicData.excellent_count + mPlayMusicData.good_count))
		{
			m_imgPerfect.gameObject.active = true;
			// Stopping first makes Play restart the clip from its beginning even if it is already
			// running.
			m_aniPerfect.Stop();
			m_aniPerfect.Play();
			return true;
		}
		else
		{
			m_imgPerfect.gameObject.active = false;
		}

		if (m_wordCollectAnimIndex != -1)
		{
			m_WordCollect.Hide(false);
			m_WordCollect.PlayAnim(m_wordCollectAnimIndex);
		}
		else
		{
			m_WordCollect.Hide(true);
		}

		return false;
	}

	public void Close()
	{
		m_ImageLoader.Close();
	}

	/// <summary>
	/// Step -1 or a grade below 88 clears the stored frame, so later refreshes keep the stamp
	/// hidden. Because mGrade is tested here, the grade must already be set.
	/// </summary>
	public void UpdateMission(int step, int forward)
	{
		if (step == -1
			|| mGrade < 88)
		{
			m_wordCollectAnimIndex = -1;
			m_WordCollect.gameObject.SetActiveRecursively(false);
			m_WordCollect.Hide(true);
			return;
		}

		// Word Collect START
		m_WordCollect.Hide(false);
		m_WordCollect.gameObject.SetActiveRecursively(true);

		// The frame is (step + forward - 1) mod 5. For example, step 3 and forward 3 give 5 % 5 =
		// frame 0.
		if (step + forward - 1 >= 0)
		{
			m_WordCollect.PlayAnim((step + forward - 1) % 5);
			m_wordCollectAnimIndex = (step + forward - 1) % 5;
		}
		else
		{
			// For negative sums, C#'s % would give a negative result, so the value is wrapped into
			// 0..4 instead. Step -2 with forward 0 gives 5 - (2 % 5) - 1 = frame 2, the same as -3
			// mod 5.
			m_WordCollect.PlayAnim(5 - ((step + forward) * -1 % 5) - 1);
			m_wordCollectAnimIndex = 5 - ((step + forward) * -1 % 5) - 1;
		}


	}

	// 앨범 결과에서는 playMusicDataList 의 사이즈가 유동적이므로 Base 의 추상함수 변경
	protected override void UpdateAlbumResult(List<PlayMusicData> playMusicDataList)
	{
		// m_IndexInAlbum comes from the inspector, and the list must contain that index.
		mPlayMusicData = playMusicDataList[m_IndexInAlbum];

		if (mPlayMusicData.mMusicInfo != null && mPlayMusicData.mMusicInfo.ranker_best_score < mPlayMusicData.score)
		{
			mPlayMusicData.mMusicInfo.ranker_best_score = mPlayMusicData.score;
		}

		m_TitleText	.SetText(mPlayMusicData.mMusicInfo.title);
		m_ArtistText.SetText(mPlayMusicData.mMusicInfo.music_artist_name);
		m_ImageLoader.SetImage(mPlayMusicData.mMusicInfo.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail);

		m_imgPerfect.gameObject.active = false;

		if (m_wordCollectAnimIndex != -1)
		{
			m_WordCollect.Hide(false);
			m_WordCollect.PlayAnim(m_wordCollectAnimIndex);
		}
		else
		{
			m_WordCollect.Hide(true);
		}
	}
}

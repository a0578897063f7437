// The single result after a play: GUI_GamePlay opens the result prefab, GameResultContents sends
// the play to the server stand-in (C2G_SetGameplayResult) and the ack reaches NetworkData, the
// reward texts and the rows of ResultSingle.
using System;
using UnityEngine;
using Xunit;

public class ResultTests : EngineTest
{
	public override void Dispose()
	{
		ResultScene.Close();
		base.Dispose();
	}

	static G2C_SetGameplayResultAck ShowResult(out GameResultContents result)
	{
		G2C_SetGameplayResultAck ack = null;
		NetworkHandler.delegateOnReceivedPacket<G2C_SetGameplayResultAck> onAck = packet => ack = packet;
		NetworkHandler.Instance.Add_G2C_Handler(onAck);
		try
		{
			result = ResultScene.Open();
			Assert.True(PlayScene.RunUntil(() => ack != null), "no result ack");
			PlayScene.Frame();
		}
		finally
		{
			NetworkHandler.Instance.Remove_G2C_Handler(onAck);
		}
		return ack;
	}

	static T Row<T>(GameResultContents result) where T : ResultInfoItemBase
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	[Fact]
	public void SingleResultSendsThePlayAndTheAckReachesNetworkDataAndTheScoreRow()
	{
		PlayScene.LogIn();
		long gem = NetworkData.Instance.GEM;
		// 750000 clears (the stand-in grades it 92, B+); ten misses keep it from Perfect.
		ResultScene.Played(101, 0, 750000, 500, 450, 40, 10);

		GameResultContents result;
		G2C_SetGameplayResultAck ack = ShowResult(out result);

		Assert.Equal(92, ack.grade);
		Assert.Equal(gem + ack.reward_gem, NetworkData.Instance.GEM);
		Assert.Equal(ack.now_exp, NetworkData.Instance.User_exp);
		Assert.Equal(ack.now_level, NetworkData.Instance.UserLevel);
		ResultSingle single = result.m_ResultSingle;
		Assert.Equal(ack.reward_gem.ToString("#,##0"), single.m_RewardValueText.m_SettedText);
		Assert.Equal(ack.reward_exp.ToString("#,##0"), single.m_RewardExpValueText.m_SettedText);

		// The score row (effects off): the score at once, the grade's rank and the Clear stamp.
		ScoreResultInfoItem score = Row<ScoreResultInfoItem>(result);
		Assert.Equal("750000", score.m_ScoreValueText.m_SettedText);
		Assert.Equal("450", score.m_ExcelentValueText.m_SettedText);
		Assert.False(score.m_GradeText.IsHidden());
		Assert.Equal("B+", score.m_GradeText.GetCurAnim().name);
		Assert.False(score.m_ClearImg.IsHidden());
		Assert.True(score.m_PerfectImg.IsHidden());
		Assert.True(score.m_FailedImg.IsHidden());
	}

	[Fact]
	public void BetterScoreThanTheStoredBestBecomesTheNewRecord()
	{
		PlayScene.LogIn();
		ResultScene.Played(201, 0, 710000, 500, 480, 20, 0);
		GameResultContents result;
		int best = ShowResult(out result).best_score;

		// The next play of the song beats the best the song list now gives.
		ResultScene.Close();
		PlayScene.LogIn();
		PlayMusicData played = ResultScene.Played(201, best, best + 10000, 500, 480, 20, 0);
		G2C_SetGameplayResultAck ack = ShowResult(out result);

		Assert.Equal(best + 10000, ack.best_score);
		Assert.Equal(best + 10000, played.mMusicInfo.ranker_best_score);
		Assert.Equal(ack.grade, played.mMusicInfo.grade);
		RecordResultInfoItem record = Row<RecordResultInfoItem>(result);
		Assert.False(record.m_imgBestScroeNewText.IsHidden());
		Assert.Equal((best + 10000).ToString(), record.m_txtBestScroeValue.m_SettedText);
	}
}

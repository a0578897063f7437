/*
 * Holds a score state, a BPM calculator, two counters and two note arrays. Init resets the score,
 * the BPM calculator and the save count. Copy dereferences bpm, so Init must run on this instance
 * first.
 */
using UnityEngine;

public struct SaveGridState
{
	public int[] noteIndex;
	public eCHECKRESULT[] noteJudgment;
	public int saveCount;
	public GamePlayManager.ScoreState gameScore;
	public O2BPMCalculator bpm;
	public int nPassiveCount;

	public void Init()
	{
		gameScore.Init();
		if (bpm == null)
		{
			bpm = new O2BPMCalculator();
		}
		bpm.Init();
		saveCount = 0;
	}

	public void Copy(SaveGridState src)
	{
		gameScore.Copy(src.gameScore);
		bpm.Copy(src.bpm);
		saveCount = src.saveCount;
		nPassiveCount = src.nPassiveCount;
		// Arrays are reference types, so this shares the source's arrays instead of cloning them.
		noteIndex = src.noteIndex;
		noteJudgment = src.noteJudgment;
	}
}

/*
 * Draws a weighted random CHIP. Each entry's probability, times 100, becomes a half-open integer
 * range, and CalcHeadAndTail lays these ranges end to end. CalcHeadAndTail must run after any
 * change to the entries and before Roll.
 */
using UnityEngine;
using System;
using System.IO;

public class Dice : UnityBehaviour
{
	private const int MAX_TAIL = 10000;

	[System.Serializable]
	public class INFO
	{
		public GlobalEnum.CHIP m_Key;
		public float m_Probablilty;
		
		public int m_nHead = 0;
		public int m_nTail = 0;
		
		public void Create(int _nPrevTail)
		{
			if (_nPrevTail > MAX_TAIL)
				return;
			
			this.m_nHead = _nPrevTail;
			// Example: probabilities 30 and 70 give the ranges [0, 3000) and [3000, 10000). Parts
			// below 0.01 are truncated away.
			this.m_nTail = this.m_nHead + (int)(m_Probablilty * 100);
		}
		
		public bool IsRange(int _nNum)
		{
			if (m_nHead <= _nNum && _nNum < m_nTail)
				return true;
			
			return false;
		}
	}
	
	[HideInInspector]
	public GlobalEnum.CHIP m_eReminderKey = GlobalEnum.CHIP.None;
	
	[HideInInspector]
	public INFO[] m_Infos = new INFO[0];
	
	/// <summary>
	/// Needs at least one entry. The roll is drawn below the last tail, capped at 10000. If the
	/// tails were never computed, the draw is 0, no range holds it, and None is returned.
	/// </summary>
	public GlobalEnum.CHIP Roll()
	{
		int nMaxTail = m_Infos[m_Infos.Length - 1].m_nTail;
		
		if(nMaxTail > MAX_TAIL)
			nMaxTail = MAX_TAIL;
		
		int nRand = UnityEngine.Random.Range(0, nMaxTail);
		foreach (INFO iInfo in m_Infos)
		{
			if(iInfo.IsRange(nRand))
			{
				Debug.Log("Key - : " + iInfo.m_Key + "   Random - : " + nRand);
				return iInfo.m_Key;
			}
		}

		return GlobalEnum.CHIP.None;
	}
		
	public void AddObject()
	{
		INFO newInfo = new INFO();
		Array.Resize<INFO>(ref m_Infos, m_Infos.Length + 1);
		m_Infos[m_Infos.Length - 1] = newInfo;
	}
	
	/// <summary>
	/// Shifts later entries down one place and then shrinks the array. The ranges keep their old
	/// values until CalcHeadAndTail runs again.
	/// </summary>
	public void RemoveObject(int _nIndex)
	{
		for (int j = _nIndex; j < m_Infos.Length - 1; j++)
		{
			m_Infos[j] = m_Infos[j + 1];
		}
		Array.Resize<INFO>(ref m_Infos, m_Infos.Length - 1);
	}
	
	public void ClearObject()
	{
		Array.Resize<INFO>(ref m_Infos, 0);
	}
	
	/// <summary>
	/// Adds to the value passed in rather than replacing it, so the caller must start it at zero.
	/// </summary>
	public void CalcTotalProbablility(ref float _fOut)
	{
		for (int i = 0; i < m_Infos.Length; i++)
		{
			_fOut += m_Infos[i].m_Probablilty;
		}
	}
	
	public void CalcHeadAndTail()
	{
		for (int i = 0; i < m_Infos.Length; i++)
		{
			if (i == 0)
			{
				m_Infos[0].Create(0);
			}
			else
			{
				m_Infos[i].Create(m_Infos[i - 1].m_nTail);
			}
		}
	}
}//End of classss

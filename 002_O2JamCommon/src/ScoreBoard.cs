/*
 * Plain value holder for four byte line values, four flags and a long chaining counter. Clear
 * zeroes every one of the nine fields.
 */
using UnityEngine;

public struct ScoreBoard
{
	public bool _called_boolean_first;
	public byte fourthline;
	public bool _called_boolean_second;
	public byte firstline;
	public long chaining;
	public byte secondline;
	public bool _called_boolean_third;
	public byte thirdline;
	public bool _called_boolean_fourth;

	public void Clear()
	{
		_called_boolean_first = false;
		fourthline = 0;
		_called_boolean_second = false;
		firstline = 0;
		chaining = 0L;
		secondline = 0;
		_called_boolean_third = false;
		thirdline = 0;
		_called_boolean_fourth = false;
	}
}

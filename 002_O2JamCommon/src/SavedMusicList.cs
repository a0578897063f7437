/*
 * Keeps a one-shot snapshot of music list navigation. Set deep-copies a history stack, pushes the
 * current page on top and marks the snapshot unused. Get hands it back once, together with the
 * selected artist index, and returns null until Set runs again. Clear marks it used and empties
 * the stack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SavedMusicList
{
	private bool mIsUsed = true;
	private Stack<MusicListContents.PrevData> mPrevDataStack = null;
	private int mSelectedArtistIndex;
	public _GetMusicInfo mAlbumMusicInfo = null;
	private int SelectMusicIndex = 0;

	public int mSelectMusicIndex
	{
		
		get
		{
			return SelectMusicIndex;
		}

		set
		{
			SelectMusicIndex = value;
			Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!! SelectMusicIndex - " + SelectMusicIndex);
		}
	}


	public void Clear()
	{
		mIsUsed = true;
		mSelectedArtistIndex = 0;

		if (mPrevDataStack != null)
		{
			mPrevDataStack.Clear();
		}
	}

	public void Set(MusicListContents.PrevData currentData, Stack<MusicListContents.PrevData> prevData, int selectedArtistIndex)
	{
		mIsUsed = false;
		mSelectedArtistIndex = selectedArtistIndex;
		mPrevDataStack = new Stack<MusicListContents.PrevData>();

		// Enumerating a stack yields top first, so the copy is pushed from the bottom up and keeps
		// the order; the current page is then pushed on top.
		foreach (var item in prevData.Reverse())
		{
			MusicListContents.PrevData newPrevData = new MusicListContents.PrevData();
			newPrevData.mListType = item.mListType;
			newPrevData.mSavedMusicListIndex = item.mSavedMusicListIndex;

			newPrevData.mMusicSelectData = new MusicSelectBase.SavedData();
			newPrevData.mMusicSelectData.mSavedAlbumIndex = item.mMusicSelectData.mSavedAlbumIndex;
			newPrevData.mMusicSelectData.mSavedAnimPosition = item.mMusicSelectData.mSavedAnimPosition;
			newPrevData.mMusicSelectData.mSavedCurrentInfoIndex = item.mMusicSelectData.mSavedCurrentInfoIndex;
			newPrevData.mMusicSelectData.bIsAlbum = item.mMusicSelectData.bIsAlbum;
			newPrevData.mMusicSelectData.nMusicIndex = item.mMusicSelectData.nMusicIndex;
			// GetRange over the full count creates a new list, so the copy does not share the list
			// object with the source; the list elements themselves are shared.
			newPrevData.mMusicSelectData.mSavedMusicList = item.mMusicSelectData.mSavedMusicList.GetRange(0, item.mMusicSelectData.mSavedMusicList.Count);

			mPrevDataStack.Push(newPrevData);
		}

		// The current page is pushed as given, not copied, so unlike the history entries it stays
		// shared with the caller.
		mPrevDataStack.Push(currentData);
	}

	public Stack<MusicListContents.PrevData> Get(ref int selectedArtistIndex)
	{
		Debug.Log("GET GET GET GET GET GET GET GET GET GET GET GET GET GET GET GET GET GET GET GET GET ");
		if (mIsUsed)
		{
			return null;
		}
		// Marked used before returning, so a second Get returns null and leaves the ref argument
		// unchanged.
		mIsUsed = true;
		selectedArtistIndex = mSelectedArtistIndex;
		return mPrevDataStack;
	}   
}

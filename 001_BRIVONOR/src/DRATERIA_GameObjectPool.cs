using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of objects made from one prefab. POP hands out a free object (making a new one through
/// the instantiate delegate when none is free), Release takes it back deactivated, Destroy
/// destroys every object the pool made.
/// </summary>
public class DRATERIA_GameObjectPool
{
	public delegate GameObject delegateNeedInstantiate(GameObject prefab);

	private GameObject mPrefab;
	private delegateNeedInstantiate mInstantiate;
	private Stack<GameObject> mFree = new Stack<GameObject>();
	private List<GameObject> mAll = new List<GameObject>();

	public DRATERIA_GameObjectPool(GameObject prefab, delegateNeedInstantiate needInstantiate)
	{
		mPrefab = prefab;
		mInstantiate = needInstantiate;
	}

	/// <summary>
	/// Number of free objects waiting in the pool.
	/// </summary>
	public int GetSize()
	{
		return mFree.Count;
	}

	/// <summary>
	/// Makes one more object and keeps it free in the pool.
	/// </summary>
	public void Add()
	{
		Release(Create());
	}

	public GameObject POP()
	{
		while (mFree.Count > 0)
		{
			GameObject obj = mFree.Pop();
			if (obj != null)
			{
				obj.SetActiveRecursively(true);
				return obj;
			}
		}
		GameObject created = Create();
		if (created != null) created.SetActiveRecursively(true);
		return created;
	}

	public void Release(GameObject obj)
	{
		if (obj == null || mFree.Contains(obj)) return;
		if (!mAll.Contains(obj)) mAll.Add(obj);
		obj.SetActiveRecursively(false);
		mFree.Push(obj);
	}

	public void Destroy()
	{
		foreach (GameObject obj in mAll)
		{
			if (obj != null) Object.Destroy(obj);
		}
		mAll.Clear();
		mFree.Clear();
	}

	private GameObject Create()
	{
		GameObject obj = mInstantiate != null ? mInstantiate(mPrefab) : (GameObject)Object.Instantiate(mPrefab);
		if (obj != null && !mAll.Contains(obj)) mAll.Add(obj);
		return obj;
	}
}

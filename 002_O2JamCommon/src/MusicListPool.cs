/*
 * Keeps three GameObject pools, for music entries, album entries and my-album entries, each built
 * from a prefab loaded by the name set in its inspector field. Initialize must run first: it loads
 * the prefabs and creates the pools with one shared instantiate callback. CreatePool then fills
 * the pools over several frames through a coroutine. Callers take objects with the Pop methods and
 * hand them back through the matching Release methods. Release tears down all three pools and
 * raises a flag that stops any filling still in progress.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// POOLING 목록
/// MusicSelectObject
/// MusicAlbumSelectObject
/// </summary>

public class MusicListPool : UnityBehaviour
{
    public string m_AlbumPrefabName;
    public string m_MusicPrefabName;
    public string m_MyAlbumPrefabName;

    DRATERIA_GameObjectPool mMusicPool;
	DRATERIA_GameObjectPool mAlbumPool;
    DRATERIA_GameObjectPool mMyAlbumPool;
    GameObject mPoolParent;

    /// <summary>
    /// Set by Release and checked by every fill loop in CreateObject, so pools torn down mid-fill
    /// are not refilled; Initialize clears it again.
    /// </summary>
    bool mIsRelease = false;
    readonly int DEFAULT_MUSIC_POOL_SIZE = 48;
    readonly int DEFAULT_ALBUM_POOL_SIZE = 12;
    readonly int DEFAULT_MYALBUM_POOL_SIZE = 4;

    public void Initialize(GameObject poolParent, DRATERIA_GameObjectPool.delegateNeedInstantiate mInstantiateCallback)
    {
        mPoolParent = poolParent;

        GameObject musicPrefab = GUI_Base.PrefabLoad(m_MusicPrefabName);
        GameObject albumPrefab = GUI_Base.PrefabLoad(m_AlbumPrefabName);
        GameObject myAlbumPrefab = GUI_Base.PrefabLoad(m_MyAlbumPrefabName);

        mMusicPool = new DRATERIA_GameObjectPool(musicPrefab, mInstantiateCallback);
        mAlbumPool = new DRATERIA_GameObjectPool(albumPrefab, mInstantiateCallback);
        mMyAlbumPool = new DRATERIA_GameObjectPool(myAlbumPrefab, mInstantiateCallback);

        mIsRelease = false;
    }

	public void CreatePool()
	{
        StartCoroutine(CreateObject());
	}

	IEnumerator CreateObject()
    {
        while (!mIsRelease && mMusicPool.GetSize() < DEFAULT_MUSIC_POOL_SIZE)
        {
            mMusicPool.Add();
        }

        // Each yield hands control back for a frame, so the 48 music, 12 album and 4 my-album
        // objects are created in three separate frames rather than in one.
        yield return 0;
        
		while (!mIsRelease && mAlbumPool.GetSize() < DEFAULT_ALBUM_POOL_SIZE)
        {
            mAlbumPool.Add();
        }

        yield return 0;

        while (!mIsRelease && mMyAlbumPool.GetSize() < DEFAULT_MYALBUM_POOL_SIZE)
        {
            mMyAlbumPool.Add();
        }

        yield return 1;
    }

	public GameObject MusicPop()
    {
        return mMusicPool.POP();
    }

    public GameObject AlbumPop()
    {
        return mAlbumPool.POP();
    }

    public GameObject MyAlbumPop()
    {
        return mMyAlbumPool.POP();
    }

    public void MusicRelease(GameObject obj)
    {
        mMusicPool.Release(obj);
    }

    public void AlbumRelease(GameObject obj)
    {
        mAlbumPool.Release(obj);
    }

    public void MyAlbumRelease(GameObject obj)
    {
        mMyAlbumPool.Release(obj);
    }

    public void Release()
    {
        // Any exception from the Destroy calls is caught and logged, and a throw from an earlier
        // pool skips the Destroy of the pools after it.
        try
        {
            mIsRelease = true;
            mMusicPool.Destroy();
            mAlbumPool.Destroy();
            mMyAlbumPool.Destroy();
        }
        catch (System.Exception)
        {
            Debug.Log("Pool.Destroy() is NullReferenceException");
        }
    }
}

/*
 * Mirrors the public members of MusicListPool as virtual members with empty or null-returning
 * bodies, so a subclass overrides only what it supports. The base keeps just the pool parent and
 * the default music and album sizes, and has no my-album pool.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// POOLING 목록
/// MusicSelectObject
/// MusicAlbumSelectObject
/// </summary>

public class MusicListPoolBase : UnityBehaviour
{
    protected GameObject mPoolParent;
    
    protected readonly int DEFAULT_MUSIC_POOL_SIZE = 48;
    protected readonly int DEFAULT_ALBUM_POOL_SIZE = 12;

    public virtual void Initialize(GameObject poolParent, DRATERIA_GameObjectPool.delegateNeedInstantiate mInstantiateCallback)
    {
        mPoolParent = poolParent;
    }

    public virtual void CreatePool()
    {

    }

    protected virtual IEnumerator CreateObject()
    {
        yield return 1;
    }

    public virtual GameObject MusicPop()
    {
        return null;
    }

    public virtual GameObject AlbumPop()
    {
        return null;
    }

    public virtual void MusicRelease(GameObject obj)
    {
    }

    public virtual void AlbumRelease(GameObject obj)
    {
    }

    public virtual void Release()
    {

    }
}

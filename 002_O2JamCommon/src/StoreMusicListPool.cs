/*
 * Supplies store music tiles from a DRATERIA_GameObjectPool built from the prefab named in
 * m_MusicPrefabName, filling it over time after CreatePool. Album tiles are not pooled here, so
 * AlbumPop returns null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreMusicListPool : MusicListPoolBase
{
	private DRATERIA_GameObjectPool	mMusicPool;
	
	public string m_MusicPrefabName;
	
	public override void Initialize( GameObject poolParent, DRATERIA_GameObjectPool.delegateNeedInstantiate mInstantiateCallback)
	{
		base.Initialize( poolParent, mInstantiateCallback );
		
		GameObject musicPrefab			= GUI_Base.PrefabLoad( m_MusicPrefabName );
		mMusicPool			= new DRATERIA_GameObjectPool( musicPrefab, mInstantiateCallback );
	
	}
	public override void CreatePool()
	{
		base.CreatePool();
		StartCoroutine( CreateObject() );
	}
	
	protected override IEnumerator CreateObject()
	{
		// Adds one object every 0.01 s until DEFAULT_MUSIC_POOL_SIZE is reached, which spreads
		// creation over several frames.
		while( mMusicPool.GetSize() < DEFAULT_MUSIC_POOL_SIZE )
		{
			mMusicPool.Add();		
			yield return new WaitForSeconds(0.01f);
		}
		
		yield return 1;
	}
	
	public override GameObject MusicPop()
	{
		return mMusicPool.POP();
	}
	public override GameObject AlbumPop()
	{
		return null;
	}
	
	public override void MusicRelease( GameObject obj )
	{
		mMusicPool.Release( obj );
	}
	
	public override void Release()
	{
		// The null check allows Release to run even when Initialize never created the pool.
		if( mMusicPool != null ) mMusicPool.Destroy();
	}
}

using UnityEngine;

/// <summary>
/// Pool of the inventory's song tiles (CollectionSingleAlbum), held by GUI_Main beside the
/// store's pool. It pools the same way as StoreMusicListPool, one tile prefab named by
/// m_MusicPrefabName and no album tiles; only the prefab differs, so it is its own instance.
/// </summary>
public class InventoryMusicListPool : StoreMusicListPool
{
}

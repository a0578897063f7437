/*
 * A lazily created singleton holding two caches. For page atlases, LoadFromImageCache creates a
 * PageAtlasData per page, which downloads that page's images and packs them into one shared
 * texture and material. It then passes the material and UV rects to a handler, and a later request
 * for the same page reuses it. The bytes cache keeps raw downloaded data under key and data type,
 * with a size cap that evicts entries not marked in use. A platform memory warning of level 2 or
 * more destroys every atlas and forces garbage collection.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImageCache
{
    /// <summary>
    /// Created on first access through Instance, which also subscribes to memory warnings that one
    /// time.
    /// </summary>
    private static ImageCache _Instance = null;
    public static ImageCache Instance
    {
        get
        {
            if(_Instance == null)
            {
                _Instance = new ImageCache();
                _Instance.Initialize();
            }
            return _Instance;
        }
    }
    
    #region Atlas
    
    /// <summary>
    /// Atlas side limit in pixels: 960 on HD and 480 otherwise.
    /// </summary>
    private readonly int _MAX_ATLAS_SIZE = 960;
    public int MAX_ATLAS_SIZE
    {
        get
        {
            if (GlobalData.IsHD())
            {
                return _MAX_ATLAS_SIZE;
            }
            else
            {
                return _MAX_ATLAS_SIZE/2;
            }
        }
    }

    private List<PageAtlasData> mPageAtlasList = new List<PageAtlasData>();
    /// <summary>
    /// Template copied for each new page atlas; set it through SetDefaultMaterial before the first
    /// LoadFromImageCache.
    /// </summary>
    private Material mDefaultMaterial;
    
    private void Initialize()
    {
        PBN_System.OnDidReceiveMemoryWarningEvent += OnReceivedMemoryWarningEvent;
    }
    
    public void SetDefaultMaterial( Material mat )
    {
        mDefaultMaterial = mat;
    }
    
    /// <summary>
    /// These return fixed answers: atlas caching is reported off and bytes caching on.
    /// </summary>
    public bool UseAtlasCache()
    {
        return false;
    }
    
    public bool UseBytesCache()
    {
        return true;
    }
    
    /// <summary>
    /// Destroys every page's textures and material and empties the list.
    /// </summary>
    public void ResetPageAtlases()
    {
        for(int i=0; i<mPageAtlasList.Count; ++i)
        {
            mPageAtlasList[i].Destroy();
        }
        mPageAtlasList.Clear();
    }
    
    /// <summary>
    /// Removes only the first entry with that page number.
    /// </summary>
    public void ResetPageAtlases( int page )
    {
        for(int i=0; i<mPageAtlasList.Count; ++i)
        {
            if(mPageAtlasList[i].Page == page)
            {
                mPageAtlasList[i].Destroy();
                mPageAtlasList.RemoveAt(i);
                break;
            }
        }

    }

    /// <summary>
    /// If the page exists, its load is started again, or its finished material is reported again
    /// through its handler.
    /// </summary>
    public bool ExistsPageAtlasAndLoad( int page )
    {
        for(int i=0; i<mPageAtlasList.Count; ++i)
        {
            if(mPageAtlasList[i].Page == page)
            {
                mPageAtlasList[i].BeginLoad();
                return true;
            }
        }
        return false;
    }

    //-------------------------
    // 一個単位のファイル群をロードし、必要ならAtlasを作成する
    //-------------------------
    public void LoadFromImageCache( int page, string[] keys, DownloadData.DATA_TYPE[] types, PageAtlasData.delegateSetAtlasMaterial handler )
    {
        // If the page is already cached, keys, types and handler are ignored and the existing
        // entry's handler gets the result. types is read by index alongside keys, so it needs at
        // least keys.Length elements.
        Debug.Log(string.Format("#!@#!@# ImageCache:LoadFromImageCache page:{0} keys:{1} types:{2}",
            page, keys.Length, types.Length));

        for(int i=0; i<mPageAtlasList.Count; ++i)
        {
            if(page == mPageAtlasList[i].Page)
            {
                mPageAtlasList[i].BeginLoad();
                return;
            }
        }
        
        Debug.Log("-- New PageAtlasData");
        PageAtlasData data = new PageAtlasData(page, keys, types, mDefaultMaterial, handler);
        mPageAtlasList.Add(data);
        data.BeginLoad();
    }

    /// <summary>
    /// Only levels of 2 or more clear anything, and even then only the page atlases; the bytes
    /// cache is left as it is.
    /// </summary>
    private void OnReceivedMemoryWarningEvent(int warningLevel)
    {
        Debug.Log("-- Received Memory warning level:" + warningLevel );

        if(warningLevel >= 2)
        {
            ClearCache();
        }
    }
    #endregion
    
    #region Bytes
    
    /// <summary>
    /// One raw download. Used is true from construction, so a new entry can't be evicted until
    /// UnUsedBytesCache marks it unused.
    /// </summary>
    public class BytesCacheData
    {
        public string Key = string.Empty;
        public DownloadData.DATA_TYPE DataType;
        public byte[] BytesData;
        public bool Used;
        
        public BytesCacheData(string _key, DownloadData.DATA_TYPE _dataType, byte[] _data )
        {
            Key = _key;
            DataType = _dataType;
            BytesData = _data;
            Used = true;
        }
        
        /// <summary>
        /// Zeroes the array before dropping it, so any caller still holding the array from
        /// GetBytesFromCache sees zeros.
        /// </summary>
        public void Clear()
        {
            if(BytesData != null)
            {
                System.Array.Clear(BytesData, 0, BytesData.Length);
                BytesData = null;
            }
            BytesData = null;
            Used = false;
        }

        public int GetLength()
        {
            if(BytesData == null)
            {
                return 0;
            }
            
            return BytesData.Length;
        }
    }
    
    /// <summary>
    /// 8 MB on HD and 4 MB otherwise.
    /// </summary>
    private readonly int _MAX_BYTES_CACHE_SIZE = 8 * 1024 * 1024; // 8MB
    public int MAX_BYTES_CACHE_SIZE
    {
        get
        {
            if (GlobalData.IsHD())
            {
                return _MAX_BYTES_CACHE_SIZE;
            }
            else
            {
                return _MAX_BYTES_CACHE_SIZE/2;
            }
        }
    }
    
    private List<BytesCacheData> mBytesCacheList = new List<BytesCacheData>();
    /// <summary>
    /// Running total of BytesData lengths, kept in step by adding, eviction and ClearBytesCache.
    /// </summary>
    private int mCurrentBytesCacheSize = 0;
    
    /// <summary>
    /// There is no duplicate check: a second add with the same key and type makes another entry,
    /// and lookups find the earlier one. The cap is checked right after adding, but the new entry
    /// is in use and is skipped.
    /// </summary>
    public void AddBytesCahce( string key, DownloadData.DATA_TYPE dataType, byte[] bytes )
    {
        mBytesCacheList.Add( new BytesCacheData( key, dataType, bytes) );
        mCurrentBytesCacheSize += bytes.Length;
        
        CheckMaxBytesCache();
    }
    
    /// <summary>
    /// On a hit, refBytes receives the cached array itself rather than a copy, and the entry is
    /// marked in use. On a miss, refBytes is untouched and false is returned.
    /// </summary>
    public bool GetBytesFromCache( string key, DownloadData.DATA_TYPE dataType, ref byte[] refBytes )
    {
        int index = FindBytesInCache( key, dataType );
        if(index >= 0)
        {
            mBytesCacheList[index].Used = true;
            refBytes = mBytesCacheList[index].BytesData;
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Makes the entry eligible for eviction; unknown keys are ignored.
    /// </summary>
    public void UnUsedBytesCache( string key, DownloadData.DATA_TYPE dataType )
    {
        int index = FindBytesInCache( key, dataType );
        if(index >= 0)
        {
            mBytesCacheList[index].Used = false;
        }
    }
    
    /// <summary>
    /// Evicts unused entries in insertion order until the total is back under the cap. Example on
    /// HD: with 9 MB total and a first unused entry of 1.5 MB, that entry is removed, 7.5 MB is at
    /// most 8 MB, and eviction stops. If every entry is in use, nothing is freed and the total
    /// stays over.
    /// </summary>
    private void CheckMaxBytesCache()
    {
        if(mCurrentBytesCacheSize > MAX_BYTES_CACHE_SIZE)
        {
            Debug.Log(string.Format("*=*=*=* Bytes cache({0}) over MAX({1})",mCurrentBytesCacheSize, MAX_BYTES_CACHE_SIZE));
            
            for(int i=0; i<mBytesCacheList.Count; ++i)
            {
                if(mBytesCacheList[i].Used == true)
                {
                    continue;
                }
                else
                {
                    int len = mBytesCacheList[i].GetLength();
                    mBytesCacheList[i].Clear();
                    mBytesCacheList.RemoveAt(i);
                    // Step back because RemoveAt shifted the next entry into slot i.
                    --i;
                    mCurrentBytesCacheSize -= len;
                    Debug.Log("--- Release Bytes cache:"+mCurrentBytesCacheSize.ToString("N0")+" count:"+mBytesCacheList.Count);
                    if(mCurrentBytesCacheSize <= MAX_BYTES_CACHE_SIZE)
                    {
                        break;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Linear search in which both key and data type must match; returns -1 when absent.
    /// </summary>
    private int FindBytesInCache( string key, DownloadData.DATA_TYPE dataType )
    {
        for(int i=0; i<mBytesCacheList.Count; ++i)
        {
            if(mBytesCacheList[i].Key == key && mBytesCacheList[i].DataType == dataType)
            {
                return i;
            }
        }

        return -1;
    }
    
    /// <summary>
    /// Clears every entry, whether in use or not.
    /// </summary>
    public void ClearBytesCache()
    {
        for(int i=0; i<mBytesCacheList.Count; ++i)
        {
            mBytesCacheList[i].Clear();
        }
        mBytesCacheList.Clear();
        mCurrentBytesCacheSize = 0;
    }
    
    #endregion
    
    #region Memory Warning
    
    /// <summary>
    /// Affects the page atlases only, not the bytes cache.
    /// </summary>
    public void ClearCache()
    {
        ResetPageAtlases();
        System.GC.Collect();
    }

    #endregion
    
    //-----------------------------------------
    //　Usingクラス
    //-----------------------------------------
    public class PageAtlasData
    {
        /// <summary>
        /// Page number this atlas serves; ImageCache looks entries up by it.
        /// </summary>
        public int Page = 1;
        /// <summary>
        /// Receives the page, the shared atlas material and the per-image list holding the UV
        /// rects.
        /// </summary>
        public delegate void delegateSetAtlasMaterial( int page, Material sharedMaterial, List<IMAGE_INFO_DATA> imageInfoList );
        private delegateSetAtlasMaterial mSetAtlasMaterialHandler;
        
        public class IMAGE_INFO_DATA
        {
            public string Key;
            public DownloadData.DATA_TYPE ImageType;
            public Rect uvRect;
            public Texture2D KeyTexture;
            /// <summary>
            /// Set when a download failed or returned no texture; such images are left out of the
            /// atlas and keep an empty uvRect.
            /// </summary>
            public bool IsImageNone;
            
            public IMAGE_INFO_DATA( string _key, DownloadData.DATA_TYPE type )
            {
                Key = _key;
                ImageType = type;
            }
        }
        
        private List<IMAGE_INFO_DATA> mImageInfoList = new List<IMAGE_INFO_DATA>();
        private Material mAtlasSharedMaterial;
        private Texture2D mAtlasSharedTexture;
        
        /// <summary>
        /// Results still awaited, starting at the number of keys.
        /// </summary>
        private int mLoadCount;
        private bool mIsBuildCompleted;
        /// <summary>
        /// Set by BeginLoad so that a second call while downloads are running queues nothing more.
        /// </summary>
        private bool mIsLoading;
        
        public PageAtlasData( int _page, string[] keys, DownloadData.DATA_TYPE[] types, Material defMaterial, delegateSetAtlasMaterial handler)
        {
            Page = _page;
            // Each page gets its own copy of the material, so setting its atlas texture does not
            // touch the default material.
            mAtlasSharedMaterial = new Material(defMaterial);
            for(int i=0; i<keys.Length; ++i)
            {
                mImageInfoList.Add( new IMAGE_INFO_DATA( keys[i], types[i]) );
            }
            mLoadCount = keys.Length;
            mIsBuildCompleted = false;
            mSetAtlasMaterialHandler = handler;
        }
        
        /// <summary>
        /// Clears the handler first so no completion is reported after destruction, then destroys
        /// the atlas texture, the material and any source textures still held.
        /// </summary>
        public void Destroy()
        {
            Debug.Log("ImageCache:Destroy");
            mSetAtlasMaterialHandler = null;
            if(mAtlasSharedTexture != null)
            {
                GameObject.DestroyImmediate(mAtlasSharedTexture);
                mAtlasSharedTexture = null;
            }
            if(mAtlasSharedMaterial != null)
            {
                GameObject.DestroyImmediate(mAtlasSharedMaterial);
                mAtlasSharedMaterial = null;
            }
            DestroyTextures();
            mImageInfoList.Clear();
        }
        
        private void DestroyTextures()
        {
            if(mImageInfoList.Count<=0)
            {
                return;
            }
            for(int i=0; i<mImageInfoList.Count; ++i)
            {
                if(mImageInfoList[i].KeyTexture != null)
                {
                    GameObject.DestroyImmediate(mImageInfoList[i].KeyTexture);
                    mImageInfoList[i].KeyTexture = null;
                }
            }
        }
        
        /// <summary>
        /// Matches by key rather than by download id, and a null texture marks the image as
        /// missing. Counts the image off mLoadCount and calls Build when the count reaches zero.
        /// </summary>
        public void AddTexture( string key, Texture2D tex )
        {
            for(int i=0; i<mImageInfoList.Count; ++i)
            {
                if(mImageInfoList[i].Key == key)
                {
                    mImageInfoList[i].KeyTexture = tex;
                    if(tex == null)
                    {
                        mImageInfoList[i].IsImageNone = true;
                    }
                    
                    --mLoadCount;
                    if(mLoadCount<=0)
                    {
                        Build();
                    }
                    break;
                }
            }
            
        }

        /// <summary>
        /// Called once per finished download, each call counting one off mLoadCount; it continues
        /// only when the count hits zero. Example: with 3 images the callbacks take the count to 2,
        /// 1, then 0, and the third one builds. Later calls return true without rebuilding.
        /// </summary>
        private bool Build()
        {
            --mLoadCount;
            if(mLoadCount > 0 )
            {
                return false;
            }
            
            if(mIsBuildCompleted)
            {
                return true;
            }

            if(mImageInfoList.Count<=0)
            {
                return false;
            }
            
            Debug.Log(string.Format("AtlasBuild count:{0} completed:{1} load:{2}", mImageInfoList.Count, mIsBuildCompleted, mLoadCount));
            int MAX_ATLAS_SIZE = ImageCache.Instance.MAX_ATLAS_SIZE;

        
            // The starting size is only a placeholder; PackTextures resizes the texture to fit, up
            // to MAX_ATLAS_SIZE.
            mAtlasSharedTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);            
            List<Texture2D> texlist = new List<Texture2D>();
            for(int i=0; i<mImageInfoList.Count; ++i)
            {
                if(!mImageInfoList[i].IsImageNone)
                {
                    texlist.Add(mImageInfoList[i].KeyTexture);
                }
            }
            // No padding is used, and the atlas is made non-readable after packing. Rects come
            // back in texlist order.
            Rect[] uvRect = mAtlasSharedTexture.PackTextures(texlist.ToArray(), 0 /*padding*/, MAX_ATLAS_SIZE, true/*make noread*/);

            // Don't leak Texture2d!
            DestroyTextures();

            // Set Rect
            int arrayCount = 0;
            // Walks the list with the same skip rule as texlist so the rects line up. Example:
            // with A missing, then B and C, B gets uvRect[0] and C gets uvRect[1].
            for(int i=0; i<mImageInfoList.Count; ++i)
            {
                if(!mImageInfoList[i].IsImageNone)
                {
                    mImageInfoList[i].uvRect = uvRect[arrayCount];
                    arrayCount++;
                }
            }
            
            mAtlasSharedMaterial.mainTexture = mAtlasSharedTexture;
            
            mIsBuildCompleted = true;
            
            OnComplete();

            return true;
        }
        
        /// <summary>
        /// Reports only after a successful build and only while a handler is still set.
        /// </summary>
        private void OnComplete()
        {
            if(mIsBuildCompleted)
            {
                
                if(mSetAtlasMaterialHandler != null)
                {
                    mSetAtlasMaterialHandler( Page, mAtlasSharedMaterial, mImageInfoList );
                }
            }
        }
        
        /// <summary>
        /// Three cases: if already built, the result is reported again; if loading is in progress,
        /// nothing happens. Otherwise it queues one download per image, with its list index as id,
        /// and starts the downloader.
        /// </summary>
        public void BeginLoad()
        {
            if(mIsBuildCompleted)
            {
                OnComplete();
            }
            else if(!mIsLoading)
            {
                mIsLoading = true;
                for(int i=0; i<mImageInfoList.Count; ++i)
                {
                    BRIVONOR.Singleton<DownloadData>.Instance.LoadImage(
                        i, 
                        mImageInfoList[i].Key, 
                        mImageInfoList[i].ImageType,
                        null, // progress
                        OnDownloadComplete,
                        OnDownloadError,
                        true);
                }
                BRIVONOR.Singleton<DownloadData>.Instance.StartDownload();
            }
        }

        /// <summary>
        /// The id is the list index given in BeginLoad. Even an id out of range counts toward the
        /// build, because Build is still called.
        /// </summary>
        private void OnDownloadError( int id, string key, DownloadData.DATA_TYPE type, int error, string error_msg )
        {
            if(id >= 0 && id < mImageInfoList.Count)
            {
                mImageInfoList[id].IsImageNone = true;
            }

            Build();
        }
        
        /// <summary>
        /// Stores the texture under its list index; a null texture is treated like a failure.
        /// </summary>
        private void OnDownloadComplete( int id, string key, DownloadData.DATA_TYPE type, Texture2D texture, string filepath, byte[] bytes )
        {
            if(id >= 0 && id < mImageInfoList.Count)
            {
                mImageInfoList[id].KeyTexture = texture;
                if(texture == null)
                {
                    mImageInfoList[id].IsImageNone = true;
                }
            }
            
            Build();
        }
    }
}

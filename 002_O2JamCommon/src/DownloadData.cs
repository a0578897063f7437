using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Downloads images and song data by key and type and keeps them in a cache folder under
/// Application.persistentDataPath, so a key is fetched once. A request gets an id that its
/// callbacks carry; results always come on a later frame, from a hidden object that runs the
/// downloads on the frame loop (WWW), a few at a time. Images reach complete as a texture with
/// their bytes (the bytes also go to ImageCache's bytes cache); song data reaches complete as
/// bytes, which LoadAssetBundle turns into a NowPlayData.
/// A remote file is [base URL][type]/[key].png, or .unity3d for a song's packed data. The base URLs
/// are Network's download URLs (DEV_ ones for a dev build) unless the setting
/// Resources/_NetworkConfig/DownloadConfig names others: a URL, or a folder relative to the
/// program's folder.
/// </summary>
public class DownloadData : BRIVONOR.Singleton<DownloadData>
{
	public enum DATA_TYPE
	{
		None,
		Home_Notice,
		Thumbnail,
		Information,
		PlayBackground,
		PackedData,
		Mission_Item,
		Mission_Reward,
		Recipe_Card,
		Recipe_Info,
		Recipe_Material,
		ClassUp,
	}

	public delegate void delegateProgress( int id, string key, DATA_TYPE type, float progress );
	public delegate void delegateComplete( int id, string key, DATA_TYPE type, Texture2D texture, string path, byte[] bytes );
	public delegate void delegateError( int id, string key, DATA_TYPE type, int error, string error_msg );

	public delegate void delegateAssetBundleProgress( int id, string key, float progress );
	public delegate void delegateAssetBundleComplete( int id, string key, NowPlayData playData );
	public delegate void delegateAssetBundleError( int id, string key, string error_msg );

	/// <summary>
	/// Error codes: a cancel reports 0 (MusicLoading shows no alert for it); the others share the
	/// image plug-in's codes, whose failures are passed on as they come.
	/// </summary>
	private const int ERROR_CANCELED = 0;
	private const int ERROR_NO_DATA = (int)SOLVETRA_Image.ERROR_CODE.NO_IMAGE;
	private const int ERROR_CONNECTION_FAILED = (int)SOLVETRA_Image.ERROR_CODE.CONNECTION_FAILED;

	private const int MAX_DOWNLOAD_COUNT = 4;
	private const string CACHE_FOLDER = "DownloadData";
	private const string CONFIG_PATH = "_NetworkConfig/DownloadConfig";

	private class Request
	{
		public int id;
		public string key;
		public DATA_TYPE type;
		public bool isImage;
		public bool isWaitStart;
		public delegateProgress progress;
		public delegateComplete complete;
		public delegateError error;
		public WWW www;
	}

	/// <summary>
	/// The hidden object's behaviour: starts waiting requests each frame and runs their downloads.
	/// </summary>
	private class Loader : UnityBehaviour
	{
		void Update()
		{
			DownloadData.Instance.StartWaitingDownloads();
		}
	}

	private int mLastId = 0;
	private List<Request> mWaitList = new List<Request>();
	private List<Request> mLoadList = new List<Request>();
	private Loader mLoader = null;

	private bool mIsConfigLoaded = false;
	private string mImageURL = null;
	private string mDataURL = null;

	#region Request
	public int LoadImage( string key, DATA_TYPE type, delegateProgress progress, delegateComplete complete, delegateError error )
	{
		return AddRequest( ++mLastId, key, type, true, false, progress, complete, error );
	}

	/// <summary>
	/// Queues an image under the caller's id; with bWaitStart it waits for StartDownload.
	/// </summary>
	public void LoadImage( int id, string key, DATA_TYPE type, delegateProgress progress, delegateComplete complete, delegateError error, bool bWaitStart )
	{
		AddRequest( id, key, type, true, bWaitStart, progress, complete, error );
	}

	public int LoadData( string key, DATA_TYPE type, delegateProgress progress, delegateComplete complete, delegateError error )
	{
		return AddRequest( ++mLastId, key, type, false, false, progress, complete, error );
	}

	public void StartDownload()
	{
		for( int i = 0; i < mWaitList.Count; ++i )
		{
			mWaitList[i].isWaitStart = false;
		}
	}

	/// <summary>
	/// True when the key's data is in the cache folder.
	/// </summary>
	public bool Exists( string key, DATA_TYPE type )
	{
		return File.Exists( GetCachePath( key, type ) );
	}

	/// <summary>
	/// Drops the request, waiting or running, without calling it back.
	/// </summary>
	public void RemoveDownloadQueue( int id )
	{
		Request req = FindRequest( id );
		if( req != null )
		{
			RemoveRequest( req );
		}
	}

	/// <summary>
	/// Stops the request and reports it to its error callback with code 0.
	/// </summary>
	public void CancelDownload( int id )
	{
		Request req = FindRequest( id );
		if( req == null )
		{
			return;
		}

		RemoveRequest( req );
		if( req.error != null )
		{
			req.error( req.id, req.key, req.type, ERROR_CANCELED, "Canceled" );
		}
	}

	private int AddRequest( int id, string key, DATA_TYPE type, bool isImage, bool isWaitStart, delegateProgress progress, delegateComplete complete, delegateError error )
	{
		GetLoader();

		Request req = new Request();
		req.id = id;
		req.key = key;
		req.type = type;
		req.isImage = isImage;
		req.isWaitStart = isWaitStart;
		req.progress = progress;
		req.complete = complete;
		req.error = error;
		mWaitList.Add( req );

		return id;
	}

	private Request FindRequest( int id )
	{
		Request req = mWaitList.Find( r => r.id == id );
		if( req == null )
		{
			req = mLoadList.Find( r => r.id == id );
		}
		return req;
	}

	private void RemoveRequest( Request req )
	{
		mWaitList.Remove( req );
		mLoadList.Remove( req );
		if( req.www != null )
		{
			req.www.Dispose();
			req.www = null;
		}
	}

	/// <summary>
	/// The hidden object that runs the downloads; made again if it was destroyed, and then the
	/// downloads it was running are dropped.
	/// </summary>
	private Loader GetLoader()
	{
		if( mLoader == null )
		{
			mLoadList.Clear();

			GameObject obj = new GameObject( "DownloadData" );
			obj.hideFlags = HideFlags.HideAndDontSave;
			GameObject.DontDestroyOnLoad( obj );
			mLoader = obj.AddComponent<Loader>();
		}
		return mLoader;
	}

	private void StartWaitingDownloads()
	{
		for( int i = 0; i < mWaitList.Count && mLoadList.Count < MAX_DOWNLOAD_COUNT; )
		{
			Request req = mWaitList[i];
			if( req.isWaitStart )
			{
				++i;
				continue;
			}

			mWaitList.RemoveAt( i );
			mLoadList.Add( req );
			mLoader.StartCoroutine( Download( req ) );
		}
	}

	/// <summary>
	/// Serves the request from the bytes cache, the cache folder or the base URL, in that order.
	/// Downloaded data is checked (an image must decode) before it is kept.
	/// </summary>
	private IEnumerator Download( Request req )
	{
		string path = GetCachePath( req.key, req.type );
		byte[] bytes = null;
		Texture2D texture = null;
		bool useBytesCache = req.isImage && ImageCache.Instance.UseBytesCache();

		if( !useBytesCache || !ImageCache.Instance.GetBytesFromCache( req.key, req.type, ref bytes ) )
		{
			bool isCached = File.Exists( path );
			req.www = new WWW( isCached ? "file://" + path : GetURL( req.key, req.type ) );
			while( !req.www.isDone )
			{
				if( req.progress != null )
				{
					req.progress( req.id, req.key, req.type, req.www.progress );
				}
				yield return null;

				// removed or canceled meanwhile
				if( !mLoadList.Contains( req ) )
				{
					yield break;
				}
			}

			string error = req.www.error;
			bytes = req.www.bytes;
			req.www.Dispose();
			req.www = null;

			if( !string.IsNullOrEmpty( error ) )
			{
				Fail( req, ERROR_CONNECTION_FAILED, error );
				yield break;
			}

			if( req.isImage )
			{
				texture = BytesImage.Load( bytes );
			}

			if( bytes.Length == 0 || ( req.isImage && texture == null ) )
			{
				Fail( req, ERROR_NO_DATA, req.isImage ? "Invalid image!" : "Empty data!" );
				yield break;
			}

			if( !isCached )
			{
				Directory.CreateDirectory( Path.GetDirectoryName( path ) );
				File.WriteAllBytes( path, bytes );
			}

			if( useBytesCache )
			{
				ImageCache.Instance.AddBytesCahce( req.key, req.type, bytes );
			}
		}

		mLoadList.Remove( req );

		if( req.isImage )
		{
			if( texture == null )
			{
				texture = BytesImage.Load( bytes );
			}
			texture.name = req.key;
		}

		if( req.progress != null )
		{
			req.progress( req.id, req.key, req.type, 1f );
		}

		if( req.complete != null )
		{
			req.complete( req.id, req.key, req.type, texture, path, bytes );
		}
	}

	private void Fail( Request req, int error, string error_msg )
	{
		mLoadList.Remove( req );
		Debug.Log( string.Format( "DownloadData: {0} {1} failed: {2}", req.type, req.key, error_msg ) );

		if( req.error != null )
		{
			req.error( req.id, req.key, req.type, error, error_msg );
		}
	}
	#endregion

	#region Native image
	/// <summary>
	/// A result of the image plug-in for a running request of that id and key.
	/// </summary>
	public void OnNativeImageLoadCompleteHandler( int id, string key, Texture2D texture )
	{
		Request req = mLoadList.Find( r => r.id == id && r.key == key );
		if( req == null )
		{
			return;
		}

		RemoveRequest( req );
		if( req.complete != null )
		{
			req.complete( req.id, req.key, req.type, texture, GetCachePath( req.key, req.type ), null );
		}
	}

	public void OnNativeImageLoadFailedHandler( int id, string key, int error, string error_msg )
	{
		Request req = mLoadList.Find( r => r.id == id && r.key == key );
		if( req == null )
		{
			return;
		}

		RemoveRequest( req );
		if( req.error != null )
		{
			req.error( req.id, req.key, req.type, error, error_msg );
		}
	}
	#endregion

	#region AssetBundle
	public int LoadAssetBundle( string key, string musicKey, delegateAssetBundleProgress progress, delegateAssetBundleComplete complete, delegateAssetBundleError error )
	{
		return LoadAssetBundle( key, musicKey, null, progress, complete, error );
	}

	/// <summary>
	/// Loads a song's packed data, from the bytes given or else from the cache folder: the chart is
	/// the bundle's TextAsset named by the song's music key (JamXML), the sounds are its AudioClips
	/// named as the chart's O2Audio file names. Progress runs over the sounds.
	/// </summary>
	public int LoadAssetBundle( string key, string musicKey, byte[] bytes, delegateAssetBundleProgress progress, delegateAssetBundleComplete complete, delegateAssetBundleError error )
	{
		int id = ++mLastId;
		GetLoader().StartCoroutine( LoadAssetBundleProcess( id, key, musicKey, bytes, progress, complete, error ) );
		return id;
	}

	private IEnumerator LoadAssetBundleProcess( int id, string key, string musicKey, byte[] bytes, delegateAssetBundleProgress progress, delegateAssetBundleComplete complete, delegateAssetBundleError error )
	{
		// results come after the call has returned
		yield return null;

		if( bytes == null )
		{
			string path = GetCachePath( key, DATA_TYPE.PackedData );
			if( !File.Exists( path ) )
			{
				LoadFail( id, key, error, "No data: " + key );
				yield break;
			}

			WWW www = new WWW( "file://" + path );
			yield return www;
			bytes = www.bytes;
			www.Dispose();
		}

		AssetBundleCreateRequest request = AssetBundle.CreateFromMemory( bytes );
		yield return request;

		AssetBundle bundle = request.assetBundle;
		if( bundle == null )
		{
			LoadFail( id, key, error, "Invalid data: " + key );
			yield break;
		}

		TextAsset chart = bundle.Load( musicKey, typeof(TextAsset) ) as TextAsset;
		JamXML jam = null;
		if( chart != null )
		{
			jam = DRATERIA_XML.DeserializeObjectFromString( key, chart.text, typeof(JamXML) ) as JamXML;
		}

		if( jam == null )
		{
			bundle.Unload( true );
			LoadFail( id, key, error, "No chart: " + musicKey );
			yield break;
		}

		Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
		O2AudioXML[] audioInfo = jam.audioInfo ?? new O2AudioXML[0];
		for( int i = 0; i < audioInfo.Length; ++i )
		{
			string name = audioInfo[i].strFileName;
			if( !clips.ContainsKey( name ) )
			{
				AudioClip clip = bundle.Load( name, typeof(AudioClip) ) as AudioClip;
				if( clip != null )
				{
					clips.Add( name, clip );
				}
				else
				{
					Debug.LogWarning( "DownloadData: no sound " + name + " in " + key );
				}
			}

			if( progress != null )
			{
				progress( id, key, (float)(i + 1) / audioInfo.Length );
			}
			yield return null;
		}

		string noteData = chart.text;
		bundle.Unload( false );

		if( complete != null )
		{
			complete( id, key, new NowPlayData( noteData, clips ) );
		}
	}

	private void LoadFail( int id, string key, delegateAssetBundleError error, string error_msg )
	{
		Debug.Log( "DownloadData: " + error_msg );
		if( error != null )
		{
			error( id, key, error_msg );
		}
	}
	#endregion

	#region Location
	private string GetCachePath( string key, DATA_TYPE type )
	{
		return Path.Combine( Path.Combine( Path.Combine( Application.persistentDataPath, CACHE_FOLDER ), type.ToString() ), key + GetExtension( type ) );
	}

	private string GetURL( string key, DATA_TYPE type )
	{
		return GetBaseURL( type ) + type.ToString() + "/" + key + GetExtension( type );
	}

	private string GetExtension( DATA_TYPE type )
	{
		return type == DATA_TYPE.PackedData ? ".unity3d" : ".png";
	}

	private string GetBaseURL( DATA_TYPE type )
	{
		LoadConfig();

		bool isData = type == DATA_TYPE.PackedData;
		string url = isData ? mDataURL : mImageURL;
		if( string.IsNullOrEmpty( url ) )
		{
			if( GlobalData.Instance.IsDevVersion )
			{
				url = isData ? Network.DEV_DATA_DOWNLOAD_URL : Network.DEV_IMAGE_DOWNLOAD_URL;
			}
			else
			{
				url = isData ? Network.DATA_DOWNLOAD_URL : Network.IMAGE_DOWNLOAD_URL;
			}
		}
		return url;
	}

	/// <summary>
	/// Reads the setting once: ImageURL and DataURL, each a URL or a folder under the program's.
	/// </summary>
	private void LoadConfig()
	{
		if( mIsConfigLoaded )
		{
			return;
		}
		mIsConfigLoaded = true;

		TextAsset config = Resources.Load( CONFIG_PATH ) as TextAsset;
		if( config == null )
		{
			return;
		}

		XmlDocument doc = new XmlDocument();
		doc.LoadXml( config.text );
		mImageURL = ToURL( doc.SelectSingleNode( "DownloadConfig/ImageURL" ) );
		mDataURL = ToURL( doc.SelectSingleNode( "DownloadConfig/DataURL" ) );
	}

	private string ToURL( XmlNode node )
	{
		if( node == null || string.IsNullOrEmpty( node.InnerText.Trim() ) )
		{
			return null;
		}

		string value = node.InnerText.Trim();
		if( !value.Contains( "://" ) )
		{
			value = "file://" + Path.GetFullPath( Path.Combine( Application.dataPath, value ) );
		}
		return value.EndsWith( "/" ) ? value : value + "/";
	}
	#endregion
}

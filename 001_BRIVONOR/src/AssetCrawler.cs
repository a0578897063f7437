/// <summary>
/// Delegate signatures for converting between asset paths and GUIDs and for loading assets;
/// ISpriteAggregator.Aggregate receives three of them as parameters.
/// </summary>
public delegate string GUIDFromPathDelegate( string guid );
public delegate string GetAssetPathDelegate( UnityEngine.Object asset );
public delegate string PathFromGUIDDelegate( string path );
public delegate UnityEngine.Object LoadAssetDelegate( string path, System.Type type );
public delegate UnityEngine.Object AssetLoaderDelegate( string path, System.Type type );

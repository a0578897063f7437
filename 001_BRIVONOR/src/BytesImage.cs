using UnityEngine;

/// <summary>
/// Makes a texture from image bytes: a Resources path, a TextAsset holding the bytes, or the bytes.
/// Returns null when there is nothing to load.
/// </summary>
public static class BytesImage
{
	public static Texture2D Load(string path)
	{
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Texture2D texture = Resources.Load(path, typeof(Texture2D)) as Texture2D;
			if (texture == null) Debug.LogWarning("BytesImage : not found " + path);
			return texture;
		}
		Texture2D result = Load(asset);
		if (result != null) result.name = asset.name;
		return result;
	}

	public static Texture2D Load(TextAsset asset)
	{
		return asset == null ? null : Load(asset.bytes);
	}

	public static Texture2D Load(byte[] bytes)
	{
		if (bytes == null || bytes.Length == 0) return null;
		Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
		if (!texture.LoadImage(bytes)) return null;
		return texture;
	}
}

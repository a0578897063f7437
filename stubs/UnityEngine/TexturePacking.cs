// Stand-in for the game engine (UnityEngine): Texture2D.PackTextures, which ImageCache uses to put
// a page of downloaded images into one atlas. Rows left to right, bottom up; when the images don't
// fit in maximumAtlasSize they are halved until they do. Gives each image's rectangle in UV units.
using System;

namespace UnityEngine
{
	public partial class Texture2D
	{
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
		{
			for (int shift = 0; ; shift++)
			{
				int x = 0, y = 0, rowHeight = 0, w = 0;
				var places = new (int x, int y, int w, int h)[textures.Length];
				for (int i = 0; i < textures.Length; i++)
				{
					int tw = Math.Max(1, textures[i].width >> shift), th = Math.Max(1, textures[i].height >> shift);
					if (x > 0 && x + tw > maximumAtlasSize) { x = 0; y += rowHeight + padding; rowHeight = 0; }
					places[i] = (x, y, tw, th);
					x += tw + padding; rowHeight = Math.Max(rowHeight, th); w = Math.Max(w, x - padding);
				}
				int h = y + rowHeight;
				if ((w > maximumAtlasSize || h > maximumAtlasSize) && shift < 16) continue;

				Resize(Math.Max(1, w), Math.Max(1, h));
				var rects = new Rect[textures.Length];
				for (int i = 0; i < textures.Length; i++)
				{
					var p = places[i];
					for (int j = 0; j < p.h; j++)
						for (int k = 0; k < p.w; k++)
							SetPixel(p.x + k, p.y + j, textures[i].GetPixel(k << shift, j << shift));
					rects[i] = new Rect((float)p.x / width, (float)p.y / height, (float)p.w / width, (float)p.h / height);
				}
				return rects;
			}
		}
	}
}

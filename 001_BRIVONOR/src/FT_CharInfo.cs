/*
 * Per-character glyph image, atlas placement and spacing data.
 */
using UnityEngine;
using Tao.FreeType;

public class FT_CharInfo
{
	public char c;
	public Color[] image;
	public Rect rect;
	public Rect uv_rect;

	public int nextX;
	public uint glyph_index;
	public bool bMakeTexture = false;
}

/*
 * Per-glyph quad data: page, texture corners, scaled offsets and advance.
 */
using UnityEngine;
using System.Xml.Serialization;
using Tao.FreeType;

public class ExChrInfo
{
	public int subMesh;
	public Vector2 uv1, uv2;
	public Vector2 offset1, offset2;
	public float xAdvance;
}

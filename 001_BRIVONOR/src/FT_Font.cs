/*
 * Wraps one FreeType face loaded from a font asset's bytes. The constructor copies and pins the
 * bytes, creates the face from memory and reads its record. Each size query calls SetFontSize
 * first, which resizes the face only when the size changes and then rereads the size metrics.
 * Release frees the face and unpins the buffer.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using Tao.FreeType;

public class FT_Font
{
	private int fontSize;
	private FT_FaceRec facerec;
	private FT_SizeRec facesizerec;
	private string m_Name;
	private IntPtr face;

	private bool bKerning;
	private byte[] m_Data;
	private GCHandle m_DataHandle;

	public FT_Font(IntPtr lib, TextAsset font)
	{
		Debug.Log("Load Freetype face : " + font.name);

		m_Name = font.name;
		m_Data = new byte[font.bytes.Length];
		Array.Copy(font.bytes, m_Data, m_Data.Length);

		// The buffer stays pinned for the face's whole life, since FreeType reads a memory face's
		// buffer until FT_Done_Face.
		m_DataHandle = GCHandle.Alloc(m_Data, GCHandleType.Pinned);
		int error = FT.FT_New_Memory_Face(lib, m_Data, m_Data.Length, 0, out face);

		FT_Manager.CheckError(error);

		facerec = (FT_FaceRec)Marshal.PtrToStructure(face, typeof(FT_FaceRec));

		// Bit 64 of face_flags is read as kerning support.
		bKerning = (facerec.face_flags & 64) != 0;

		Debug.Log(string.Format("[{0}] kerning : {1}", font.name, bKerning));
	}

	public FT_FaceRec FaceRec
	{
		get
		{
			return facerec;
		}
	}

	public string Name
	{
		get
		{
			return m_Name;
		}
	}

	public void SetFontSize(int fontSize)
	{
		// fontSize starts at 0, so a first call with 0 returns here and leaves facesizerec unread.
		if (fontSize == this.fontSize)
		{
			return;
		}

		this.fontSize = fontSize;

		FT.FT_Set_Pixel_Sizes(face, 0, (uint)fontSize);
		facerec = (FT_FaceRec)Marshal.PtrToStructure(face, typeof(FT_FaceRec));
		facesizerec = (FT_SizeRec)Marshal.PtrToStructure(facerec.size, typeof(FT_SizeRec));
	}

	public float GetHeight(int fontSize)
	{
		SetFontSize(fontSize);
		// Metrics are 26.6 fixed point, and shifting by 6 gives whole pixels; for example, 1024
		// becomes 16.
		return facesizerec.metrics.height >> 6;
	}

	public float GetAscender(int fontSize)
	{
		SetFontSize(fontSize);

		return facesizerec.metrics.ascender >> 6;
	}

	public float GetDescender(int fontSize)
	{
		SetFontSize(fontSize);

		return facesizerec.metrics.descender >> 6;
	}

	public float GetCenter(int fontSize)
	{
		SetFontSize(fontSize);

		// The halving is done in integers before the conversion to float: an ascender of 16 and a
		// descender of -4 give 6.
		return ((facesizerec.metrics.ascender >> 6) + (facesizerec.metrics.descender >> 6)) / 2;
	}

	public IntPtr Face
	{
		get { return face; }
	}

	public bool IsKerning
	{
		get { return bKerning; }
	}

	public void Release() {
		// The face is freed before the buffer is unpinned, because the face reads that buffer
		// until it is done.
		FT.FT_Done_Face(face);
		face = IntPtr.Zero;
		if (m_DataHandle.IsAllocated)
			m_DataHandle.Free();
	}
}

/*
 * Sequential-layout classes that mirror fixed binary headers and records in field order, so they
 * can be marshalled to and from raw bytes. MUSICINFOFILEHEADER places four section sizes after its
 * base fields dwSize and dwVer.
 */
using UnityEngine;

using System;
using System.Runtime.InteropServices;

[StructLayout( LayoutKind.Sequential )]
public class FileHeader
{
	public uint Mark;
	public uint Version;
}

[StructLayout( LayoutKind.Sequential )]
public class FILEDATAHEADER
{
	public uint dwSize;
	public uint dwVer;
}

[StructLayout( LayoutKind.Sequential )]
public class MUSICINFOFILEHEADER : FILEDATAHEADER
{
	public uint dwMusicInfoSize;
	public uint dwStageInfoSize;
	public uint dwTypeInfoSize;
	public uint dwModeInfoSize;
}

[StructLayout( LayoutKind.Sequential )]
public class MUSICINFO 
{
	public uint	unID;
	public uint	unMode;

	/// <summary>
	/// Each text field marshals as a fixed 128-byte array; the private fields below still take
	/// space in the layout.
	/// </summary>
	[MarshalAs( UnmanagedType.ByValArray, SizeConst = 128 )]
	public byte[] szTitle;
	[MarshalAs( UnmanagedType.ByValArray, SizeConst = 128 )]
	public byte[] szArtist;
	[MarshalAs( UnmanagedType.ByValArray, SizeConst = 128 )]
	public byte[] szEditor;
	[MarshalAs( UnmanagedType.ByValArray, SizeConst = 128 )]
	public byte[] szGenre;
	uint dwMasterVolume;
	uint dwReserved;
}

[StructLayout( LayoutKind.Sequential )]
public class TYPE_FIELD_INFO
{
	uint dwNumPlayer;
	uint dwNumKey;
	uint dwNumExKey;
	uint dwNumExTrack;
	uint dwTotal;
}

/*
 * Serializable shapes for converted chart data under a JamXML root, which holds modes and audio
 * entries. Each O2Mode holds tracks and each O2Track holds notes. The XmlAttribute and XmlElement
 * attributes make XmlSerializer write scalars as attributes and arrays as repeated elements with
 * the given names.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

public class O2NoteConst
{
	public static int nMaxGrid = 192;
}

[Serializable]
[StructLayout(LayoutKind.Sequential)]
public class O2NoteInfo
{
	[XmlAttribute]
	public int nTune;
	
	[XmlAttribute]
	public float fGrid;
	
	[XmlAttribute]
	public int nType;
	
	[XmlAttribute]
	public float fData;
	
	[XmlAttribute]
	public float fVolume;
	
	[XmlAttribute]
	public float fPan;
	
	/// <summary>
	/// Orders by nTune first, then by fGrid. Equal tune and grid give 0; for example, (2, 0.5)
	/// against (2, 0.25) gives 1.
	/// </summary>
	public int CompareTo( object value )
	{
		O2NoteInfo b = (O2NoteInfo)value;
		
		if ( this.nTune < b.nTune )
		{
			return -1;
		}
		else
		{
			if (this.nTune == b.nTune)
			{
				if (this.fGrid == b.fGrid){
					return 0;
				}
				else if (this.fGrid < b.fGrid)
				{
					return -1;
				}
			}
		}
		return 1;
	}
}

[Serializable]
public class O2Track
{
	[XmlAttribute]
	public int nType;
	
	[XmlElement("O2NoteInfo")]
	public O2NoteInfo[] noteInfo;
}


[Serializable]
public class O2Mode
{
	[XmlAttribute]
	public int nBeat;
	
	[XmlAttribute]
	public int nNumBeat;
	
	[XmlAttribute]
	public int nGrid;
	
	[XmlAttribute]
	public int nDifficuty;
	
	[XmlAttribute]
	public int nKeyCount;
	
	[XmlAttribute]
	public int nNumTune;
	
	[XmlElement("O2Track")]
	public O2Track[] trackInfo;
}

public class O2AudioXML
{
	[XmlAttribute]
	public int nIdx;
	
	[XmlAttribute]
	public string strFileName;
}

public class JamXML
{
	[XmlAttribute]
	public float fVersion;
	
	[XmlElement("O2Mode")]
	public O2Mode[] modeInfo;
	
	[XmlElement("O2Audio")]
	public O2AudioXML[] audioInfo;
}

/*
 * Loads a chart file and the sound-bank file with the same folder and base name but a ".ojm"
 * extension. OjnFileOpen reads the chart into memory and undoes a byte transform when the file
 * starts with "new". It then marshals the header into OJNHeader and reads three cell lists into
 * m_noteInfo. Next it opens the sound bank, chooses a layout from its first four bytes and the
 * header version, and records an index and a name for each sound. The chart header must be read
 * first because OJMVersionCheck reads m_header.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

/// <summary>
/// Field order and the SizeConst array lengths define the byte layout that ReadStruct maps;
/// changing any field shifts every field after it.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class OJNHeader
{
	public int dwMusicID;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]public byte[] szFileExt;
	public float fVersion;
	public short wGenre;
	public float fBPM;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]public short[] wPlayLevel;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]public int[] dwNoteNum;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]public int[] dwRNoteNum;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]public int[] dwCellNum;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]public int[] dwNCellNum;
	public int dwKeyCertified;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 19)]public byte[] szReserve;
	public byte byFileVersion;
	public int dwBMPSize;
	public float fOJNVersion;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]public byte[] szTitle;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]public byte[] szArtist;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]public byte[] szEditor;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]public byte[] szSound;
	public int dwImageSize;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]public int[] dwPlayTime;
	[MarshalAs(UnmanagedType.ByValArray , SizeConst = 3)]public int[] dwOffset;
};


[StructLayout(LayoutKind.Sequential)]
public class OJM30Header
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]public byte[] szExt;
	public int dwVersion;
	public int dwEncode;
	public int dwDataNum;
	public int dwDataOffset;
	public int dwTotalDataSize;
	public int dwReserved;
}

[StructLayout(LayoutKind.Sequential)]
public class OJMHEADER
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]public byte[] szExt;
	public short wWavFileNum;
	public short wOggFileNum;
	public int dwWavOffset;
	public int dwOggOffset;
	public int dwFileSize;
};

#region ojm_30p_sdk.h
[StructLayout(LayoutKind.Sequential)]
public class MDATAHEADER	/// 사운드메시지..OJM의 들어있는 사운드능 이넘으로.. 들어있다.
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]public byte[] szFileName;				///이름
	public int dwSize;				///데이터의 크기..
	public int dwFormat;			///포맷..
	public int dwProperty;			///속성..
	public int dwID;				///EventID;
	public int dwPCMSize;			///원래 사운드의 사이즈
};

//---- for oldformat ...
[StructLayout(LayoutKind.Sequential)]
public class WAVINFOHEADER
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]public byte[] szFileName;				///32byte
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]public byte[] WaveFormat;				///18byte
	public Int32 dwSize;				///4byte
};

[StructLayout(LayoutKind.Sequential)]
public class OGGINFOHEADER
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]public byte[] szFileName;
	public Int32 dwSize;
};
#endregion

/// <summary>
/// One cell record: 4-byte cellInfo, 2-byte channel, 2-byte count, then that many 4-byte values
/// stored in date.
/// </summary>
public class OJNnoteInfo
{
	public Int32 cellInfo;
	public  short channel;
	public short gridCount;
	public int[] date;
}

public class OJMMusicInfo
{
	public Int32 index;
	public string fileName;
	public OJMMusicInfo(Int32 nIdx, string str){ index = nIdx; fileName = str; }
}

class O2OjnReader : UnityBehaviour
{
	public OJNHeader m_header;
	public OJNnoteInfo[][] m_noteInfo; ///어떤 타입 어떤 노트갯수인가..2차원
	public List< OJMMusicInfo > m_lstWavInfo;
	
	 public O2OjnReader ()
	{
		// Three slots, one for each of the header's three offset and cell-count pairs read by
		// ReadNoteInfo.
		m_noteInfo = new OJNnoteInfo[ 3 ][];
		m_lstWavInfo = new List< OJMMusicInfo >();
	}
	
	public void OjnFileOpen( string strFilePath )
	{
		FileStream fs = new FileStream( strFilePath,  FileMode.Open, FileAccess.Read );
		try
		{
			byte[] buffer = new byte[ fs.Length ];
			
			fs.Read( buffer, 0, (int)fs.Length );
			
			CrackACode( ref buffer );
			
			m_header			= ReadStruct< OJNHeader >( buffer, 0 );
			
			ReadNoteInfo( buffer );
			
			fs.Close();
			
			// For example, "songs/abc.ojn" gives "songs/abc.ojm".
			string strOJMFileName	= Path.GetDirectoryName( strFilePath ) + '/' + Path.GetFileNameWithoutExtension( strFilePath ) + ".ojm";
			
			fs = new FileStream( strOJMFileName, FileMode.Open, FileAccess.Read );
			
			byte[] OJMBuffer		= new byte[ fs.Length ];
			fs.Read( OJMBuffer, 0, (int)fs.Length );
			
			ReadOJMHeader( OJMBuffer );
		}
		finally
		{
			// Closes whichever stream fs refers to last, which is the sound-bank stream once it
			// has been opened.
			fs.Close();
		}
	}
	
	/// <summary>
	/// For the M30 layout, entries start at dwDataOffset, and each is an MDATAHEADER followed by
	/// dwSize bytes of data, which are skipped. Otherwise, WAV entries are read from dwWavOffset
	/// and OGG entries from dwOggOffset. Their indices are positions within each run, so OGG
	/// indices restart at 0. Each dwSize must fit within the bytes left from the entry's offset.
	/// </summary>
	private void ReadOJMHeader( byte[] buffer )
	{
		byte[] szExt = new byte[ 4 ];
		
		Buffer.BlockCopy( buffer, 0, szExt, 0, 4 );
		
		string str = O2Util.EUCKRToUtf8( szExt );
		
		Int32 nFormat = OJMVersionCheck( str );
		
		int nOffset = 0;
		m_lstWavInfo.Clear();
		// 0x3 << 16 is 196608, the value OJMVersionCheck returns for "M30"; every smaller result
		// uses the older layout.
		if ( nFormat >= 0x3 << 16 )
		{
			OJM30Header Header = ReadStruct< OJM30Header >( buffer, 0 );
			
			nOffset = Header.dwDataOffset;
			for ( int i = 0; i < Header.dwDataNum; ++i )
			{
				MDATAHEADER h = ReadStruct< MDATAHEADER >( buffer, nOffset );
				if ( h.dwSize < 0 || h.dwSize > buffer.Length - nOffset )
				{
					throw new InvalidDataException( "Sound data size exceeds file size." );
				}
				nOffset	+= h.dwSize;
				// Each step skips the payload plus the marshaled header size; with 32 name bytes
				// and five 4-byte ints, the header is 52 bytes, so a 1000-byte sound moves the
				// offset by 1052.
				nOffset	+= Marshal.SizeOf( typeof( MDATAHEADER ) );
				
				m_lstWavInfo.Add( new OJMMusicInfo( h.dwID, O2Util.EUCKRToUtf8( h.szFileName ) ) );
			}
		}
		else
		{
			OJMHEADER Header = ReadStruct< OJMHEADER >( buffer, 0 );
			
			nOffset = Header.dwWavOffset;
			for ( int i = 0; i < Header.wWavFileNum; ++i )
			{
				WAVINFOHEADER h = ReadStruct< WAVINFOHEADER >( buffer, nOffset );
				if ( h.dwSize < 0 || h.dwSize > buffer.Length - nOffset )
				{
					throw new InvalidDataException( "Sound data size exceeds file size." );
				}
				nOffset += h.dwSize;
				nOffset += Marshal.SizeOf( typeof( WAVINFOHEADER ) );
					
				m_lstWavInfo.Add( new OJMMusicInfo( i, O2Util.EUCKRToUtf8( h.szFileName ) ) );
			}
			
			nOffset = Header.dwOggOffset;
			for ( int i = 0; i < Header.wOggFileNum; ++i )
			{
				OGGINFOHEADER h = ReadStruct< OGGINFOHEADER >( buffer, nOffset );
				if ( h.dwSize < 0 || h.dwSize > buffer.Length - nOffset )
				{
					throw new InvalidDataException( "Sound data size exceeds file size." );
				}
				nOffset += h.dwSize;
				nOffset += Marshal.SizeOf( typeof( OGGINFOHEADER ) );
					
				m_lstWavInfo.Add( new OJMMusicInfo( i, O2Util.EUCKRToUtf8( h.szFileName ) ) );
			}
		}
	}
	
	/// <summary>
	/// Copies SizeOf(T) bytes from nOffset into an unmanaged block and marshals them into a new T.
	/// The block is freed in the finally even if Marshal.Copy throws because the range runs past
	/// the buffer.
	/// </summary>
	private T ReadStruct< T >( byte[] buffer, int nOffset )
	{
		IntPtr ptr	= Marshal.AllocHGlobal( Marshal.SizeOf( typeof( T ) ) );
		try
		{
			Marshal.Copy( buffer, nOffset, ptr, Marshal.SizeOf( typeof( T ) ) );
			return (T)Marshal.PtrToStructure( ptr, typeof( T ) ); 
		}
		finally
		{
			Marshal.FreeHGlobal( ptr );
		}
	}
	
	/// <summary>
	/// "M30" maps to 3 &lt;&lt; 16 regardless of the header. With header version 0, "OMC" gives (2
	/// &lt;&lt; 16) | 9, "OJM" gives 2 &lt;&lt; 16, and anything else gives 0. Versions from 2.0 to
	/// 2.9 put the whole part in the high 16 bits and the first decimal digit in the low bits; for
	/// example, 2.5 gives (2 &lt;&lt; 16) | 5 = 131077. Versions outside that range give 0.
	/// </summary>
	private Int32 OJMVersionCheck( string strID )
	{
		if ( strID.Equals( "M30" ) ) return (3 << 16);
		
		if ( m_header.fVersion == 0 ) // waves packed..
		{
			if ( strID.Equals( "OMC" ) ) return ( 2 << 16 ) | 9;	
			else if ( strID.Equals( "OJM" ) ) return ( 2 << 16 );
			else return 0;
		}
		else
		{
			if ( m_header.fVersion > 2.9f || m_header.fVersion < 2.0f ) return 0;
			double dMain	= System.Math.Floor( m_header.fVersion );
			double dSub		= m_header.fVersion - dMain; 
			
			Int32 nResult	= (int)System.Math.Floor( dMain ) << 16;
			nResult			|= (int)( System.Math.Floor( dSub * 10 ) );
			
			return nResult;
		}
	}
	
	private void ReadNoteInfo( byte[] buffer )
	{
		for ( int i = 0; i < 3; ++i )
		{
			int	nOffset				= m_header.dwOffset[ i ];
			int numOfCells			= m_header.dwNCellNum[ i ]; ///몇마디가 있는가?
			
			// The count must be non-negative. When it is positive, the offset must lie inside the
			// buffer and the count must fit the fixed 8 bytes per cell; for example, 80 bytes left
			// allows 10 cells.
			if ( numOfCells < 0 || ( numOfCells > 0 && ( nOffset < 0 || nOffset > buffer.Length || numOfCells > ( buffer.Length - nOffset ) / 8 ) ) )
			{
				throw new InvalidDataException( "Cell count or offset exceeds file size." );
			}
			
			m_noteInfo[i]			= new OJNnoteInfo[ numOfCells ];
			
			for ( int j = 0; j < numOfCells; ++j )
			{
				m_noteInfo[i][j]			= new OJNnoteInfo();
				m_noteInfo[i][j].cellInfo	= BitConverter.ToInt32( buffer, nOffset );
				nOffset					+= 4;
				
				m_noteInfo[i][j].channel	= BitConverter.ToInt16( buffer, nOffset );
				nOffset					+= 2;
				
				m_noteInfo[i][j].gridCount	= BitConverter.ToInt16( buffer, nOffset );
				nOffset					+= 2;
				
				// The grid count is checked against the number of whole 4-byte values left before
				// the array is allocated.
				if ( m_noteInfo[i][j].gridCount < 0 || m_noteInfo[i][j].gridCount > ( buffer.Length - nOffset ) / 4 )
				{
					throw new InvalidDataException( "Grid count exceeds file size." );
				}
				
				m_noteInfo[i][j].date		= new int[ m_noteInfo[i][j].gridCount ];
				
				for ( int k = 0; k < m_noteInfo[i][j].gridCount; ++k )
				{
					m_noteInfo[i][j].date[k] = BitConverter.ToInt32( buffer, nOffset );
					nOffset				+=4;
				}
			}
		}
	}
	
	/// <summary>
	/// Runs only when the first three bytes are 'n', 'e' and 'w'; other files are left as they are.
	/// It builds a byte-reversed copy and reads three XOR keys at reversed positions fileSize-7 to
	/// fileSize-5, which are original bytes 6, 5 and 4. It reads a period from reversed position
	/// fileSize-4, which is original byte 3. Positions that are multiples of the period get code1,
	/// positions one half-period past a multiple get code2, and the rest get code3. With a period
	/// of 4, positions 0, 4 and 8 get code1, positions 2 and 6 get code2, and the others get code3.
	/// </summary>
	private void CrackACode( ref byte[] buffer )
	{
		int fileSize = buffer.Length;
		if ( buffer[0] == 'n' && buffer[1] == 'e' && buffer[2] == 'w' )
		{
			/*flip ACode*/
			byte[] TempBuffer = new byte[fileSize];
			for ( int i = 0 ; i < fileSize ; ++i )
			{
				TempBuffer[fileSize - 1 - i] = buffer[i];
			}
			
			byte code1 = TempBuffer[fileSize-7];
			byte code2 = TempBuffer[fileSize-6];
			byte code3 = TempBuffer[fileSize-5];
			
			int code4 = TempBuffer[fileSize-4];
			
			for ( int i = 0 ; i < fileSize ; ++i )
			{
				if ( i % code4 == 0 )
				{
					TempBuffer[i] ^= code1;
				}
				else if ( i % code4 == code4/2 )
				{
					TempBuffer[i] ^= code2;
				}
				else
				{
					TempBuffer[i] ^= code3;
				}
			}
			// The transformed copy replaces the caller's array through the ref parameter.
			buffer = TempBuffer;
		}
	}
}

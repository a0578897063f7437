/*
 * Parses a binary chart file into a tree of nodes, then flattens each play mode of that tree into
 * per-lane note lists. NotFileOpen reads the whole file into memory and makes three reads that
 * share one running offset: a MUSICINFO header, the node tree via the recursive ReadNodeInfo, and
 * then a table of sound indices and names. Each read continues where the previous one stopped, so
 * their order is fixed by the file layout. GetMode looks up modes among the root's children.
 * CreateO2JamData walks mode, stage, type, tune, grid, group and note to build O2Mode objects.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class O2NotReader
{
	/// <summary>
	/// Replaced by a fresh node on each NotFileOpen call, so a reference taken from Root before a
	/// reload keeps the old tree.
	/// </summary>
	private MNODE m_root;
	private MUSICINFO m_musicInfo;
	/// <summary>
	/// Maps sound index to bare file name, in ascending index order. It is cleared rather than
	/// replaced on each load, so a reference taken from SoundInfo stays the same object across
	/// loads.
	/// </summary>
	SortedDictionary<int, string> m_mapSound;
	
	public MNODE Root		  { get{ return m_root;  } }
	public MUSICINFO MusicInfo { get{ return m_musicInfo; } }
	public SortedDictionary<int, string> SoundInfo { get{ return m_mapSound; } }
	
	public O2NotReader()
	{
	}
	
	/// <summary>
	/// Returns the root's child at nIdx as a mode, or null when nIdx is at or past the child count;
	/// negative indices are not checked here.
	/// </summary>
	public MPLAY_MODE GetMode( int nIdx ) 
	{
		if ( m_root.GetNumChild() <= nIdx ){ return null; }
		return (MPLAY_MODE)m_root.GetChild( nIdx );
	}

	/// <summary>
	/// Linear search over the root's children for the first mode matching both difficulty and key
	/// count; returns null when none match. Every child is cast to MPLAY_MODE, so this relies on
	/// the root holding only mode nodes.
	/// </summary>
	public MPLAY_MODE GetMode( int nDifficulty, int nKey )
	{
		for ( int i = 0; i < m_root.GetNumChild(); ++i )
		{
			if ( ((MPLAY_MODE)m_root.GetChild( i )).Info.dwDifficulty == nDifficulty && 
				 ((MPLAY_MODE)m_root.GetChild( i )).Info.dwNumKey == nKey )
			{
				Debug.Log( " GetMode - " + nDifficulty.ToString() + nKey.ToString() );
				return (MPLAY_MODE)m_root.GetChild( i );
			}
		}
		return null;
	}
	
	public void NotFileOpen( string strFIlePath )
	{
		if ( m_mapSound == null ){ m_mapSound= new SortedDictionary<int, string>(); }
		m_mapSound.Clear();
		
		// The tree is rebuilt from scratch; ReadNodeInfo fills this node in place when the file's
		// first record is a root record.
		m_root = new MNODE();
		int	nOffset = 0;
		
		FileStream fs = new FileStream( strFIlePath, FileMode.Open, FileAccess.Read );
		// The finally closes the stream even when parsing throws, for example on one of the
		// InvalidDataException size checks.
		try
		{
		byte[] buffer = new byte[ fs.Length ];
		
		fs.Read( buffer, 0, (int)fs.Length );
		
		// nOffset is passed by reference so the tree read below starts where the header read
		// leaves it.
		m_musicInfo = O2Util.ByteToStruct< MUSICINFO >( buffer, ref nOffset );
		
		ReadNodeInfo( buffer, ref nOffset, ref m_root );
		ReadSoundRes( buffer, ref nOffset, strFIlePath );
		
		}
		finally
		{
			fs.Close();
		}
	}
	
	/// <summary>
	/// Reads one node record and then, recursively, all its children in pre-order. Each record
	/// holds a 4-byte ID, a 4-byte type, a body that depends on the type, and a 4-byte child count
	/// followed by that many child records. Values are read with BitConverter in the machine's byte
	/// order, and BitConverter throws once the offset runs past the buffer.
	/// </summary>
	private void ReadNodeInfo( byte[] buffer, ref int nOffset, ref MNODE pParent )
	{
		uint unID	   = BitConverter.ToUInt32( buffer, nOffset );
		nOffset		  += 4;
		
		uint unType	   = BitConverter.ToUInt32( buffer, nOffset );
		nOffset		  += 4;
		
		MNODE pNode = null;
		
		// A type value that matches no case leaves pNode null, so the first field assignment after
		// the switch throws.
		switch ( unType )
		{
			case (uint)MNODE_TYPE.MNODE_NOTE :
			{
				// A note body holds type, track and mode, then a counted array of uint values and
				// a counted array of float values.
				MNOTE note 			= new MNOTE();
				note.nType			= BitConverter.ToUInt32( buffer, nOffset );
				nOffset			   += 4;
				
				note.nTrack			= BitConverter.ToUInt32( buffer, nOffset );
				nOffset			   += 4;
				
				note.nMode			= BitConverter.ToUInt32( buffer, nOffset );
				nOffset			   += 4;
				
				///lpdwVal 읽기.
				UInt32 dwNumOfLpdwVals = BitConverter.ToUInt32( buffer, nOffset );
				nOffset			      += 4;
				
				// The count is checked against the number of whole 4-byte words left, before
				// anything is allocated; for example, 20 bytes remaining allows at most 5 values.
				if ( dwNumOfLpdwVals > ( buffer.Length - nOffset ) / 4 )
				{
					throw new InvalidDataException( "Note value count exceeds file size." );
				}
				
				UInt32 dwNewNum = dwNumOfLpdwVals;
				// For note types below 3 the array is padded to at least 4 entries and seeded with
				// volume 127 and pan 0 before the stored values are copied over it. A stored count
				// of 1 therefore allocates 4 entries, overwrites only slot 0 and keeps both
				// defaults.
				if ( note.nType < 3 && dwNewNum < 4 )
				{
					dwNewNum		= 4;
				}
				
				// With a stored count of 0 and a note type of 3 or more, lpdwVals stays null.
				if ( dwNewNum > 0)
				{
					note.lpdwVals = new uint[ dwNewNum  ];
					
					if ( note.nType < 3 )
					{
						note.lpdwVals[(int)NIVI_KEY.NIVI_KEY_VOL] = 127;
						note.lpdwVals[(int)NIVI_KEY.NIVI_KEY_PAN] = 0;
					}
					for ( uint i = 0; i < dwNumOfLpdwVals; ++i )
					{
						note.lpdwVals[ i ] = BitConverter.ToUInt32( buffer, nOffset );
						nOffset			  += 4;
					}
				}
				
				///lpfVals 읽기.
				dwNumOfLpdwVals = BitConverter.ToUInt32( buffer, nOffset );
				nOffset			   += 4;
				
				if ( dwNumOfLpdwVals > ( buffer.Length - nOffset ) / 4 )
				{
					throw new InvalidDataException( "Note value count exceeds file size." );
				}
				
				// Same padding rule for the float array, whose first two slots default to 0 before
				// the stored values are copied over them.
				dwNewNum = dwNumOfLpdwVals;
				if ( note.nType < 3 && dwNewNum < 4 )
				{
					dwNewNum		= 4;
				}
				
				if ( dwNewNum > 0 )
				{
					note.lpfVals 	 = new float[ dwNewNum ];
					
					if ( note.nType < 3 )
					{
						note.lpfVals[0] = 0.0f;
						note.lpfVals[1] = 0.0f;
					}
					for ( uint i = 0; i < dwNumOfLpdwVals; ++i )
					{
						note.lpfVals[ i ] = BitConverter.ToSingle( buffer, nOffset );
						nOffset			 += 4;
					}
				}

				pNode				  = note;
				break;
			};
				
			case (uint)MNODE_TYPE.MNODE_GROUP :
			{
				MGROUP group		= new MGROUP();
				group.unType 	 	= BitConverter.ToUInt32( buffer, nOffset );
				
				nOffset				+=4;
				
				pNode				= group;
				break;
			};
			
			// A grid holds a type and a float, fVal, which CreateO2JamData copies into each note's
			// fGrid.
			case (uint)MNODE_TYPE.MNODE_GRID :
			{
				MGRID grid			= new MGRID();
				grid.nType			= BitConverter.ToUInt32( buffer, nOffset );
				nOffset				+=4;
				
				grid.fVal			= BitConverter.ToSingle( buffer, nOffset );
				nOffset				+=4;
				
				pNode				= grid;
				break;
			};
			
			case (uint)MNODE_TYPE.MNODE_TUNE :
			{
				MTUNE tune			= new MTUNE();
				tune.unType 		 = BitConverter.ToUInt32( buffer, nOffset );
				nOffset				+=4;
				
				pNode				= tune;
				break;
			};
			
			case (uint)MNODE_TYPE.MNODE_TYPE :
			{
				MTYPE type			= new MTYPE();
				type.unType			= BitConverter.ToUInt32( buffer, nOffset );
				nOffset				+=4;
				
				type.Info			= O2Util.ByteToStruct< TYPE_FIELD_INFO >( buffer, ref nOffset );
				
				pNode				= type;
				break;
			};
			
			case (uint)MNODE_TYPE.MNODE_STAGE :
			{
				MSTAGE stage		= new MSTAGE();
				pNode				= stage;
				break;
			};
			
			// A mode body is a MODEINFO struct, then a count followed by one tune count per stage,
			// then a second count followed by that many TYPE_FIELD_INFO records; numStages is
			// reused for the second count.
			case (uint)MNODE_TYPE.MNODE_MODE :
			{
				MPLAY_MODE mode			= new MPLAY_MODE();
				mode.Info = O2Util.ByteToStruct< MODEINFO >( buffer, ref nOffset );
				
				UInt32 numStages = BitConverter.ToUInt32( buffer, nOffset );
				nOffset			+=4;
				
				for ( uint i = 0; i < numStages; ++i )
				{
					UInt32 nNumTunes = BitConverter.ToUInt32( buffer, nOffset );
					nOffset				+=4;
					
					mode.lstNumTunesInStage.Add( nNumTunes );
				}
				
				numStages = BitConverter.ToUInt32( buffer, nOffset );
				nOffset					+= 4;
				
				for ( uint i = 0; i < numStages; ++i )
				{
					TYPE_FIELD_INFO info = O2Util.ByteToStruct< TYPE_FIELD_INFO >( buffer, ref nOffset );
					
					mode.lstTypeInfos.Add( info );
				}

				pNode				= mode;
				break;
			};
			
			case (uint)MNODE_TYPE.MNODE_ROOT :
			{
				// A root record does not create a node; it reuses the caller's node, so its
				// children attach directly to m_root.
				pNode				= pParent;
				break;
			};
			
		}
		
		pNode.unID			= unID;
		pNode.unNodeType	= unType;
		
		// Only non-root nodes are linked to a parent, which keeps the root from being added as a
		// child of itself.
		if ( unType != (uint)MNODE_TYPE.MNODE_ROOT )
		{
			pNode.Parent = pParent;
			pParent.PushBack( pNode );
		}
		pNode.bActive 		= true;
		pNode.unFlag		= 0;
		
		uint numOfChild		= BitConverter.ToUInt32( buffer, nOffset );
		nOffset				+=4;
		
		for ( uint i = 0; i < numOfChild; ++i )
		{
			ReadNodeInfo( buffer, ref nOffset, ref pNode );
		}
	}
	
	/// <summary>
	/// Reads a count, then for each entry a 4-byte index, a 4-byte name length and the name bytes.
	/// Entries with length 0 consume only their 8 header bytes and add nothing to the map.
	/// </summary>
	private void ReadSoundRes( byte[] buffer, ref int nOffset, string strFilePath )
	{
		uint numRes			= BitConverter.ToUInt32( buffer, nOffset );
		nOffset				+=4;
		
		for ( uint i = 0; i < numRes; ++i )
		{
			uint idx	= BitConverter.ToUInt32( buffer, nOffset );
			nOffset		+=4;
			
			uint len	= BitConverter.ToUInt32( buffer, nOffset );
			nOffset		+=4;
			
			if ( len > 0 )
			{
				if ( len > buffer.Length - nOffset )
				{
					throw new InvalidDataException( "Sound name length exceeds file size." );
				}
				// The array is one byte longer than the name, so a zero byte follows the copied
				// text.
				byte[] strPath = new byte[ len + 1 ];
				Buffer.BlockCopy( buffer, nOffset, strPath, 0, (int)len );
				string strFile = O2Util.EUCKRToUtf8( strPath );
				
				nOffset		+= (int)len;
				
				// Only the file-name part is kept; for example, "snd/kick.ogg" becomes "kick.ogg".
				string strAudioName = Path.GetFileName( strFile );

				// SortedDictionary.Add throws on a duplicate index, which stops the load.
				m_mapSound.Add( (int)idx, strAudioName );
			}
		}
	}

	/// <summary>
	/// For each mode, collects notes from the first two type children of the mode's first stage,
	/// over the first stage's tune count, into a map keyed by lane. It then turns each map entry
	/// into an O2Track sorted by position. Lane keys are 0 for tempo, 1 for speed, 2 through 1 +
	/// key count for group-0 (played) notes, and higher values for group-1 notes.
	/// </summary>
	public O2Mode[] CreateO2JamData()
	{
		List< O2Mode > lstTotal = new List< O2Mode >();
		for ( int i = 0; i < Root.GetNumChild(); ++i )
		{
			MPLAY_MODE mode = GetMode( i );
			
			if ( mode == null ) continue;
			
			MSTAGE stage 	= (MSTAGE)mode.GetChild( 0 );
			
			O2Mode OjnData		= new O2Mode();
			OjnData.nNumTune	= (int)mode.Info.dwTotalTune;
			OjnData.nKeyCount	= (int)mode.Info.dwNumKey;
			OjnData.nDifficuty	= (int)mode.Info.dwDifficulty;
			// NoteManager hands these to O2BPMCalculator, which divides by the beat count.
			OjnData.nBeat		= (int)mode.Info.dwBeat;
			OjnData.nNumBeat	= (int)mode.Info.dwNumBeat;
			OjnData.nGrid		= (int)mode.Info.dwNumGrid;
			
			// When there are more key tracks than keys, the playable keys are the middle tracks.
			// For example, 7 tracks and 5 keys give fMinKey 1 and fMaxKey 5; tracks 1 to 5 map to
			// lanes 2 to 6, and tracks 0 and 6 are skipped.
			int fMinKey = 0;
			if ( mode.Info.dwNumKey >= mode.Info.dwNumKeyTrack ) fMinKey = 0;
			else fMinKey = ( (int)mode.Info.dwNumKeyTrack - (int)mode.Info.dwNumKey ) / 2;
			
			int fMaxKey = fMinKey + (int)mode.Info.dwNumKey - 1;
			
			SortedDictionary< int, List< O2NoteInfo > > mapData = new SortedDictionary< int, List< O2NoteInfo > >();
			for ( int j = 0; j < mode.lstNumTunesInStage[ 0 ]; ++j )
			{
				for ( int k = 0; k < 2 ; ++k )
				{
					MTYPE type	= (MTYPE)stage.GetChild( k );
					MTUNE tune	= (MTUNE)type.GetChild( j );
					
					for ( int l = 0; l < tune.GetNumChild(); ++l )
					{
						MGRID grid	= (MGRID)tune.GetChild( l );

						// Pass m takes the grid child whose unType equals m. Group 0 notes go to
						// key lanes, and group 1 notes go to lanes past the keys.
						for ( uint m = 0; m < 2; ++m )
						{
							MGROUP group = null;
							for ( int n = 0; n < grid.GetNumChild(); ++n )
							{
								if ( ((MGROUP)grid.GetChild( n )).unType == m )
								{
									group = (MGROUP)grid.GetChild( n );
									break;
								}
							}

							for ( int n = 0; n < group.GetNumChild(); ++n )
							{
								MNOTE note = (MNOTE)group.GetChild( n );
								O2NoteInfo info 	= new O2NoteInfo();
								info.nTune			= j;
								info.fGrid			= grid.fVal;

								int nNum			= 0;
								
								// Tempo and speed notes land on lanes 0 and 1 and carry the first
								// float value as their data.
								if ( note.nType == (uint)NOTETYPE.NOTETYPE_TEMPO )
								{
									nNum			= 0;
									
									info.fData		= note.lpfVals[ 0 ];
								}
								else if ( note.nType == (uint)NOTETYPE.NOTETYPE_SPEED )
								{
									nNum			= 1;
									
									info.fData		= note.lpfVals[ 0 ];
								}
								else if ( note.nType < 3 )
								{
									// A mode-0 note whose first float is positive has a length. It
									// yields a head entry (type 2) at the note's own position and
									// a tail entry (type 3) on the same lane at the end position.
									if ( note.nMode == 0 )
									{
										///레이트...
										if ( note.lpfVals[0] > 0.0f )
										{
											if ( m == 0 )
											{
												nNum = (int)note.nTrack;
												// continue drops group-0 notes whose track lies
												// outside the key window.
												if ( fMinKey > nNum || nNum > fMaxKey ) continue;
												nNum -= fMinKey;
												nNum += 2;
											}
											else
											{
												// Group-1 notes are shifted past the key lanes; for
												// example, with 7 keys, track 3 goes to lane 3 + 7 +
												// 2 = 12.
												nNum = (int)( note.nTrack + mode.Info.dwNumKey ) + 2;
											}
											
											// Neither the head nor the tail entry sets volume or
											// pan, so both stay 0.
											O2NoteInfo lateInfo 	= new O2NoteInfo();
											lateInfo.nTune			= j;
											lateInfo.fGrid			= grid.fVal;
											lateInfo.fData			= (float)note.lpdwVals[ 0 ];
											lateInfo.nType			= 2;

											if ( mapData.ContainsKey( nNum ) == false )
											{
												mapData.Add( nNum, new List< O2NoteInfo >() );
											}
											mapData[ nNum ].Add( lateInfo );
											
											// The end position is the grid value plus the length
											// plus the tune index, split into a whole tune and a
											// fraction. For example, tune 4, grid 0.75 and length
											// 0.5 give 5.25, which becomes tune 5 at grid 0.25.
											float fTail = 0.0f;
											fTail 	   = grid.fVal + note.lpfVals[ 0 ] + j;
											int nTail  = (int)fTail;
											fTail 	  -= nTail;
											
											info.nTune			= nTail;
											info.fGrid			= fTail;
											
											info.nType			= 3;
											info.fData			= note.lpdwVals[ 0 ];
										}
										else
										{
											if ( m == 0 )
											{
												nNum = (int)note.nTrack;
												if ( fMinKey > nNum || nNum > fMaxKey ) continue;
											
												info.nType			= 0;
												
												nNum -= fMinKey;
												nNum += 2;
											}
											else
											{
												nNum = (int)( note.nTrack + mode.Info.dwNumKey ) + 2;
											}

											info.fData			= note.lpdwVals[ 0 ];
											// Volume is scaled so the default 127 becomes 1.0; pan
											// is divided by 64, so 64 becomes 1.0 and the default
											// 0 stays 0.
											info.fVolume		= note.lpdwVals[ (int)NIVI_KEY.NIVI_KEY_VOL ] / 127.0f;
											info.fPan			= note.lpdwVals[ (int)NIVI_KEY.NIVI_KEY_PAN ] / 64.0f;
										}
									}
									else
									{
										Debug.Log( "WHAT!@!#@!@!#" );
									}
								}
								else
								{
									Debug.Log( "WHAT!@!#@!@!#" );
								}
								
								if ( mapData.ContainsKey( nNum ) == false )
								{
									mapData.Add( nNum, new List< O2NoteInfo >() );
								}
								mapData[ nNum ].Add( info );
							}
							
							
						}
					}
				}
			}
			
			// One track is created per distinct lane key. SortedDictionary enumerates keys in
			// ascending order, so tracks come out in lane order, but lanes with no notes are
			// absent and array positions need not equal lane numbers.
			OjnData.trackInfo = new O2Track[ mapData.Count ];
			int nLaneIdx = 0;
			foreach ( KeyValuePair< int, List< O2NoteInfo > > pair in mapData )
			{
				// Orders each lane by tune, then by grid position, using O2NoteInfo.CompareTo.
				pair.Value.Sort( delegate( O2NoteInfo a, O2NoteInfo b )
				{
					return a.CompareTo( b );
				});
			
				OjnData.trackInfo[ nLaneIdx ] = new O2Track();
				if ( pair.Key == 0 )
				{
					OjnData.trackInfo[ nLaneIdx ].nType = (int)ENOTECHANNEL.eCHANNEL_TEMPO;
				}
				else if ( pair.Key == 1 )
				{
					OjnData.trackInfo[ nLaneIdx ].nType = (int)ENOTECHANNEL.eCHANNEL_SPEED;
				}
				else if ( pair.Key < ( 2 + OjnData.nKeyCount ) )
				{
					OjnData.trackInfo[ nLaneIdx ].nType = (int)ENOTECHANNEL.eCHANNEL_NOTE;
				}
				else if ( pair.Key >= ( 2 + OjnData.nKeyCount ) )
				{
					OjnData.trackInfo[ nLaneIdx ].nType = (int)ENOTECHANNEL.eCHANNEL_AUTO;
				}
				OjnData.trackInfo[ nLaneIdx ].noteInfo = pair.Value.ToArray();
				nLaneIdx++;
			}
			
			lstTotal.Add( OjnData );
		}
		
		return lstTotal.ToArray();
	}
}

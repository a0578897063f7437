/*
 * Keeps a reduced copy of each chip's property values and later checks a chip's properties
 * against it. In stores each property shifted right by 8 bits under the chip's ID, replacing
 * what was stored for that ID before. Out then compares the same shift of each incoming property with the
 * stored copy and zeroes any that differ. In must run before Out for the same ID, or Out leaves
 * the values untouched.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChipInGameToransu
{
    private static ChipInGameToransu _instance;
    
    static public ChipInGameToransu Instance
    {
        get
        {
            if ( _instance == null ) 
            {
                _instance = new ChipInGameToransu();
            }

            return _instance;
        }
    }


    public ChipInGameToransu()
    {
        
    }

    // 현재 착용중인 칩의 정보를 가져옴
    public Dictionary<GlobalEnum.CHIP, ChipInfo> m_dctChipInfo = new Dictionary<GlobalEnum.CHIP, ChipInfo>();
    
    public void In( GlobalEnum.CHIP _eID, ChipInfo _infChip )
    {
        ChipInfo infoTransport = new ChipInfo();

        foreach( int n in _infChip.nProperty )
        {
            infoTransport.nProperty.Add( n >> 8);
        }

        // One entry per chip: GlobalData calls this once for each chip of the list.
        m_dctChipInfo[ _eID ] = infoTransport;
    }

    // 가져온 값인지 확인하고 설정
    public void Out( GlobalEnum.CHIP _eID, ChipInfo _infChip )
    {
        ChipInfo infoOrigin;
        if( m_dctChipInfo.ContainsKey( _eID ) )
        {
            infoOrigin = m_dctChipInfo[ _eID ];
        }            
        else
        { 
            return ;
        }



        Debug.Log( "Toransu - : " + _eID.ToString() );

        int count = _infChip.nProperty.Count;
        for (int i = 0; i < count; i++)
        {
            // Only the bits above the lowest 8 are compared, so 0x1234 and 0x12FF both match a
            // stored 0x12, while 0x1334 gives 0x13 and is zeroed.
            if( infoOrigin.nProperty[ i ] != _infChip.nProperty[ i ] >> 8 )
            {
                Debug.Log( "Toransu Error" );
                _infChip.nProperty[ i ] = 0 ;
            }
            else
            {
                Debug.Log( "Property : " + i + " : " + _infChip.nProperty[i] );
            }
        }
    }
}

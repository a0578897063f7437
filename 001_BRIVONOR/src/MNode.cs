/*
 * Builds a tree of chart nodes: MNODE holds a parent link and an ordered child list, and the
 * derived classes add data for modes, stages, types, tunes, grids, groups and notes. Adding
 * children doesn't set their Parent, so callers must link both directions. MTUNE keeps its grid
 * children sorted by fVal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class MNODE 
{
	public uint 	unID;
	public uint		unNodeType;

	protected MNODE lpParent;

	public List<MNODE> mnvChild;
	public bool bActive;
	public uint unFlag;

	public MNODE( )
	{ 
		mnvChild	=new List< MNODE > ();
	}

	public MNODE Parent
	{ 
		get { return lpParent; }
		set { lpParent = value; }
	}
	
	public List<MNODE> ChildList
	{ 
		get { return mnvChild; }
	}

	public MNODE GetChild( int nIdx )
	{ 
		return mnvChild[nIdx]; 
	}

	public int GetNumChild( )
	{ 
		return mnvChild.Count; 
	}

	public void ClearChildList( )
	{ 
		mnvChild.Clear( ); 
	}

	public void PushBack( MNODE pNode )
	{ 
		mnvChild.Add( pNode ); 
	}

	/// <summary>
	/// A position past the end is clamped so the range is appended: with 5 children, position 9
	/// inserts at 5.
	/// </summary>
	public void Insert( List< MNODE> lpmnlpvChild, int nPos )
	{ 
		if( nPos > mnvChild.Count )
		{
			nPos = mnvChild.Count;
		}
		
		mnvChild.InsertRange( nPos, lpmnlpvChild ); 
	}

	/// <summary>
	/// A start past the end is ignored and the count is clamped: with 5 children, Erase(3, 10)
	/// removes indices 3 and 4, and Erase(5, 1) does nothing.
	/// </summary>
	public void Erase( int nFrom, int nCnt	)
	{ 
		if( nFrom >= mnvChild.Count )
		{
			return;
		}
		if( nFrom + nCnt >= mnvChild.Count )
		{
			nCnt = mnvChild.Count - nFrom;
		}

		mnvChild.RemoveRange( nFrom, nCnt  ); 
	} 
}

public class MDATA : MNODE 
{
	public MDATA( ) 
	{	
		unID = 0;
		lpParent = null;
		unNodeType = 7;
	}
}
    
public class MPLAY_MODE : MNODE
{
    public List<uint>  lstNumTunesInStage;
    public List<TYPE_FIELD_INFO> lstTypeInfos;
    public MODEINFO Info;

    public MPLAY_MODE()
    {
    	lstNumTunesInStage = new List<uint>();
    	lstTypeInfos = new List<TYPE_FIELD_INFO>();
	}
}
    
public class MSTAGE : MNODE
{
}
    
public class MTYPE : MNODE
{
    public uint unType;
    public TYPE_FIELD_INFO Info;
}
    
public class MTUNE : MNODE
{
    public uint unType;
    public float fStartTick;
    public float fTickSize;

    /// <summary>
    /// Inserts after the last grid whose fVal is not greater, which keeps ascending order and puts
    /// ties after equal values: into 0.25, 0.5, 0.75, inserting 0.5 lands at index 2. Every child
    /// must be an MGRID, or the cast yields null and reading fVal throws.
    /// </summary>
    public void Insert(MGRID lpGrid)
    {
        MGRID gd;
        int nIdx = 0;
        foreach (MNODE nd in mnvChild)
        {
            gd = nd as MGRID;
            if (gd.fVal > lpGrid.fVal) break;
            nIdx++;
        }
        mnvChild.Insert(nIdx, lpGrid);
    }
}
    
public class MGRID : MNODE
{
    public uint nType;
    public float fVal;
    public uint unTick;
}
    
public class MGROUP : MNODE
{
    public uint unType;
}
    
public class MNOTE : MNODE
{
    public uint nType;
    public uint nTrack;
    public uint nMode;
    public uint[]	lpdwVals;
	public float[]	lpfVals;

	/// <summary>
	/// Both value arrays stay null until they are assigned.
	/// </summary>
	public MNOTE( ) 
	{	
		lpdwVals	= null;
		lpfVals		= null;
	}
}

[StructLayout(LayoutKind.Sequential)]
public class MODEINFO
{
	public uint dwDifficulty;
	public uint dwNumPlayer;
	public uint dwNumKey;
	public uint dwNumBeat;
	public uint dwBeat;
	public float fBeatPerTune;
	public uint dwNumStage;
	public uint dwNumPlayNoteFieldPattern;
	public uint dwNumAutoNoteFieldPattern;
	public uint dwTotalTune;
    public uint dwNumNote;
    public uint dwNumGrid;
    public float fTempo;
    public uint dwNumKeyTrack;
};

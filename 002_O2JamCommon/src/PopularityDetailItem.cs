/*
 * Lights popularity stars when the detail item's open animation ends, and sets each star's
 * reflection to match its state.
 */
using UnityEngine;

public class PopularityDetailItem : DetailItemBase
{
	public PackedSprite[] m_aimgPopularityStar = new PackedSprite[5];


	public override void OnActiveAnimEnd( _GetMusicInfobyAlbumIDX _MusicInfo ) 
	{
		base.OnActiveAnimEnd( _MusicInfo );

		for ( int i = 0; i < m_aimgPopularityStar.Length; ++i )
		{
			// The comparison includes equality, so a popularity of 2 lights stars 0, 1 and 2. A
			// value below zero lights none.
			if( i <= _MusicInfo.popularity ) 
			{
				EZReflection Reflection = m_aimgPopularityStar[i].gameObject.GetComponent<EZReflection>();
				if( Reflection != null )
				{
					// Lit stars use a reflection offset of -8 and size 20. Unlit stars below use
					// offset 0 and size 14.
					Reflection.ReflectionOffset = -8;
					Reflection.ReflectionSize	= 20;
				}


				m_aimgPopularityStar[i].PlayAnim( "Active" );
			}
			else
			{
				EZReflection Reflection = m_aimgPopularityStar[i].gameObject.GetComponent<EZReflection>();
				if( Reflection != null )
				{
					Reflection.ReflectionOffset = 0;
					Reflection.ReflectionSize	= 14;
				}

				m_aimgPopularityStar[i].PlayAnim( "Deactive" );
			}
		}
	}
}

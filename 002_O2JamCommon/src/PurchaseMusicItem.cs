/*
 * Holds one AddMusicInfo for a list row, shows a title, and switches the text colour between
 * m_colActive and m_colNormal on Select and UnSelect.
 */
using UnityEngine;

public class PurchaseMusicItem : UnityBehaviour
{
	public FT_Text	m_Text;
	public Color	m_colActive;
	public Color	m_colNormal;

	private AddMusicInfo	m_MusicInfo;
	public AddMusicInfo	MusicInfo
	{
		get{ return m_MusicInfo; }
	}


	public void	Init( AddMusicInfo _MusicInfo )
	{
		m_MusicInfo = _MusicInfo;
	}

	public void	SetText( string _strTitle )
	{
		if( null != m_Text )
		{
			m_Text.SetText( _strTitle );
		}
	}
	
	public void Select()
	{
		m_Text.SetColor( m_colActive );
	}
	
	public void UnSelect()
	{
		m_Text.SetColor( m_colNormal );
	}
}

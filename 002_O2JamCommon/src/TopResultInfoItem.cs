/*
 * Holds a result row's image loader and its title, artist and album text references, with no
 * behaviour of its own.
 */
using UnityEngine;

public class TopResultInfoItem : ResultInfoItemBase 
{
    public ImageLoader m_ImageLoader;
    public FT_Text m_TitleText;
    public FT_Text m_ArtistText;

    public FT_Text m_AlbumText;
}

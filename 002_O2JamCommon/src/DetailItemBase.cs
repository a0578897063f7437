/*
 * Base for list items in a music detail view. It keeps the music info passed in on activation and
 * the latest detail reply packet, and it has add, remove and switch handler slots for owners to
 * fill. Every method is a virtual hook that subclasses extend.
 */
using UnityEngine;
 [RequireComponent(typeof(UIListItem))]
public class DetailItemBase : UnityBehaviour {
    #region DetailItemBase_Variables
    public delegate DetailItemBase delegateAdd(GlobalEnum.DetailInfoItems _eDetailItem, int _nIndex);
    public delegate void delegateRemove(int _nIndex);
    public delegate DetailItemBase delegateSwitch(int _nRemoveIndex, GlobalEnum.DetailInfoItems _eAddItem);
	
    public GlobalEnum.DetailInfoItems eItemName;
    public int nItemIndex;

    public delegateAdd OnAddHandler = null;
    public delegateRemove OnRemoveHandler = null;
    /// <summary>
    /// These handlers are only slots, and the base class never calls them.
    /// </summary>
    public delegateSwitch OnSwitchHandler = null;

    protected _GetMusicInfobyAlbumIDX m_MusicInfo;
    /// <summary>
    /// Starts as an empty reply, so m_Packet is not null before the first acknowledgement arrives.
    /// </summary>
    protected G2C_RequestMusicDetailInfoAck m_Packet = new G2C_RequestMusicDetailInfoAck();
	#endregion
    #region DetailItemBase_Methods
	
	
    public virtual void Active(_GetMusicInfobyAlbumIDX _MusicInfo)
    {
        // Both this method and OnActiveAnimEnd store the info, so subclasses that call the base
        // method see current data at either point.
        m_MusicInfo = _MusicInfo;
    }

    public virtual void DeActive()
    {

    }

    public virtual void OnActiveAnimEnd(_GetMusicInfobyAlbumIDX _MusicInfo)
    {
        m_MusicInfo = _MusicInfo;
    }

    public virtual void OnDeActiveAnimEnd()
    {

    }

    public virtual void CleanUp() { }

    //! Packet
    public virtual void OnRequestMusicDetailInfoAck(G2C_RequestMusicDetailInfoAck _Packet)
    {
        m_Packet = _Packet;
    }
	#endregion
    
}//End of classss

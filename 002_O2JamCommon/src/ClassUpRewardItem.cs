/*
 * Shows one class-up reward. On start it hides the icon and runs ActiveItem for the stored reward
 * type. DownloadImage fills the ImageLoader, which is closed when the object is destroyed.
 */
using UnityEngine;

public class ClassUpRewardItem : UnityBehaviour
{
	private static byte m_itemCount = 0;
	
	public PackedSprite m_background;
	public PackedSprite m_icon;
	public ImageLoader m_imageLoader;
	
	eLevelRewardType m_type;	// {기타, 3가지 악기, 젬, 포인트, 티켓, 경험치, 뽑기}

	protected override void DoStart()
	{
		base.DoStart();
		
		m_icon.gameObject.SetActiveRecursively(false);
		ActiveItem();
	}
	
	protected override void DoOnDestroy()
	{
		base.DoOnDestroy();
		m_imageLoader.Close();
	}
	
	public void SetType(eLevelRewardType _type)
	{
		m_type = _type;
	}
	/// <summary>
	/// This hides object.GetType for calls made through a ClassUpRewardItem reference; it returns
	/// the stored reward type, not the runtime type.
	/// </summary>
	public eLevelRewardType GetType()
	{
		return m_type;
	}
	
	private void ActiveItem()
	{
		switch(m_type)
		{
		case eLevelRewardType.GUITAR:
			break;
		case eLevelRewardType.KEYBOARD:
			break;
		case eLevelRewardType.DRUM:
			break;
		case eLevelRewardType.MIKE:
			break;
		case eLevelRewardType.GEM:
			break;
		case eLevelRewardType.POINT:
			break;
		case eLevelRewardType.TICKET:
			break;
		case eLevelRewardType.EXP:
			break;
		case eLevelRewardType.EVENT1:
			break;
		case eLevelRewardType.EVENT2:
			break;
		case eLevelRewardType.EVENT3:
			break;
		case eLevelRewardType.EVENT4:
			break;
		case eLevelRewardType.EVENT:
			break;
		case eLevelRewardType.HIDDENSONG:
			break;
		default: 
			break;
		}
	}
	
	public void DownloadImage(eLevelRewardType _eLevelRewardType, string _imageName)
	{
		// Hidden-song rewards load a thumbnail image and start the download at once; all other
		// types use the class-up data type and call UpdateState instead.
		if(_eLevelRewardType == eLevelRewardType.HIDDENSONG)		//	히든아이템 별도처리
		{	
			Debug.Log("eLevelRewardType.HIDDENSONG Image Load");
			m_imageLoader.SetImage(_imageName, DownloadData.DATA_TYPE.Thumbnail, true);
			m_imageLoader.BeginDownload();
		}
		else
		{
			m_imageLoader.SetImage(_imageName, DownloadData.DATA_TYPE.ClassUp, false);
			m_imageLoader.UpdateState();
		}
	}
	
	public static byte GetCount()
	{
		return m_itemCount;
	}
	
	/// <summary>
	/// The width comes from the background sprite, not the icon.
	/// </summary>
	public float GetWidth()
	{
		return m_background.width;
	}
}

/*
 * Mission clear popup: Popup instantiates the prefab, switches textured sprites to half textures
 * when not in HD, stores the close callback, rescales and activates it, attaches it under the
 * given parent and calls Show. Show plays the clear sound, centres the popup, fills the mission
 * and reward images and slot texts from GlobalData.Mission, then fades the input blocker and
 * scales the popup in. OnTouchedDone starts ClosePopup, which destroys the popup, unloads unused
 * assets, calls the close callback once and may show the guest prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionClear : GUIBehaviour
{
	public GameObject blockInput;
	
	public delegate void CloseMissionClearDelegate();

	public List<ImageLoader> m_missionImageLoader = new List<ImageLoader>();
	public ImageLoader m_rewardImageLoader;
	/// <summary>
	/// Show indexes this array and m_missionImageLoader up to MissionData.SLOT_COUNT, so both must
	/// hold at least that many entries or indexing throws.
	/// </summary>
	public FT_Text[] m_slotText = new FT_Text[4];

	public CloseMissionClearDelegate OnCloseMissionClear = null;

	public override int GetGUIType()
	{
		return (int)GlobalEnum.PopupType.eMissionClear;
	}
	
	protected override void DoOnEnable()
	{
		base.DoOnEnable();
	}
	
	protected override void PostActivation()
	{
		base.PostActivation();
	}

	protected override void PreDeactivation()
	{
		base.PreDeactivation();
	}

	void Show()
	{
		if(GameResultContents.Instance != null) GameResultContents.Instance.PlaySound("Mission_Clear");
		
		Vector3 pos = gameObject.transform.position;
		pos.x = 0;
		pos.y = 0;
		gameObject.transform.position = pos;
		// The z scale is kept so the scale animation below changes only x and y, from 0 to 1.
		float depth = gameObject.transform.localScale.z;

		ushort count = 0;
		if(GlobalData.Mission.MissionImageKey.Length == MissionData.SLOT_COUNT)
		{
			for(count = 0; count < MissionData.SLOT_COUNT; ++count)
			{
				m_missionImageLoader[count].SetImage( GlobalData.Mission.MissionImageKey[count], DownloadData.DATA_TYPE.Mission_Item, false );
				m_missionImageLoader[count].UpdateState();
			}
		}

		if(GlobalData.Mission.RewardImageKey != null)
		{
			m_rewardImageLoader.SetImage( GlobalData.Mission.RewardImageKey, DownloadData.DATA_TYPE.Mission_Item, false );
			m_rewardImageLoader.UpdateState();
		}

		// Slot texts read MAX in red only when the mission list has exactly SLOT_COUNT entries;
		// otherwise they stay as in the prefab.
		if(GlobalData.Mission.MyMissionInfoList.Count == MissionData.SLOT_COUNT)
		{
			for(count = 0; count < MissionData.SLOT_COUNT; ++count)
			{
				m_slotText[count].SetText("MAX");
				m_slotText[count].SetColor(Color.red);
			}
		}
		
		AnimateFadeAlpha.Do(blockInput,EZAnimation.ANIM_MODE.By, 0.0f, 0.3f, true, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Quadratic_In), 0.3f, 0.0f);
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0.0f,0.0f,depth), new Vector3(1.0f,1.0f,depth), EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Elastic_OutEnd), 0.3f, 0.0f);
	}
	
	IEnumerator ClosePopup()
	{
		// Destroy takes effect at the end of the frame, so the rest of the coroutine still runs.
		Destroy(gameObject);
		Resources.UnloadUnusedAssets();

		if(OnCloseMissionClear != null) OnCloseMissionClear();
		// Clearing the delegate after the call keeps it from firing twice.
		OnCloseMissionClear = null;

		if(GlobalData.Instance.CurrentLoginType == GlobalEnum.LoginType.GuestLogin && GlobalData.Instance.ShowInduceFormal)
		{
			O2Singleton<GUI_GamePlay>.Ptr.ShowInduceFormalPopup();
		}

		yield return null;
	}
	
	public void OnTouchedDone()
	{
		StartCoroutine("ClosePopup");
	}

	public static void Popup(GameObject parent, CloseMissionClearDelegate closeMissionClear)
	{
		GameObject prefabObject = LocalizeManager.PrefabLoad( "NotePrefabs/MissionClear" );
		GameObject popup = (GameObject)Instantiate(prefabObject);
		
		List<GameObject> listAllObject = new List<GameObject>( );
		EZCamera.GetAllGUIObject( popup , ref listAllObject , false );
		if (!GlobalData.IsHD())
		{
			for ( int i=0 ; i<listAllObject.Count ; ++i )
			{
				GameObject objSprite = listAllObject[i];
				SimpleSprite simpleSprite = objSprite.GetComponent<SimpleSprite>( );
				if ( simpleSprite != null && simpleSprite.renderer.material.mainTexture != null )
				{
					simpleSprite.IsHalfTexture = true;
				}
			}
		}
		
		MissionClear missionClear = popup.GetComponent<MissionClear>();
		missionClear.OnCloseMissionClear = closeMissionClear;

		EZCamera.Rescale(popup);
		EZCamera.Sort();
		

		GUIBehaviour guib = missionClear.GetComponent<GUIBehaviour>();
		if(guib != null) guib.Activation(null);
		missionClear.transform.parent = parent.transform;
		
		missionClear.Show();
	}
}

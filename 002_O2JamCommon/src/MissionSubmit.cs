/*
 * Shows a mission reward notice popup and closes it on request. The static Popup loads and
 * instantiates the prefab, rescales its GUI objects and flags sprites for half textures on non-HD
 * displays. It then stores the caller's close callback, activates the behaviour, parents the popup
 * and runs Show, which fills the notice text and plays the entry animations. Both touch handlers
 * run ClosePopup, which schedules destruction, unloads unused assets and invokes the callback once
 * before clearing it. The detail handler also opens the reward event page.
 */
using UnityEngine;
using System.Collections;

public class MissionSubmit : GUIBehaviour
{
	public GameObject blockInput;
	public FT_Text m_CompleteEventText;

	public delegate void CloseMissionSubmitDelegate();
	public CloseMissionSubmitDelegate OnCloseMissionSubmit;
	
	public override int GetGUIType()
	{
		return 7;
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
	
	private void Show()
	{
		Vector3 tPos = gameObject.transform.position;
		tPos.x = 0.0f;
		tPos.y = 0.0f;

		// The current z scale is kept at both ends of the scale animation, so only x and y grow
		// from 0 to 1 over 0.3 seconds.
		float tPosZ = base.transform.localScale.z;

		// The KR country code gets the Korean reward description and every other code the default
		// one; both are inserted into the same notice format string.
		if(BRIVONOR.Singleton<NetworkData>.Instance.ownCountry == "KR")
		{
			m_CompleteEventText.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.MISSION_EVENT_NOTICE), GlobalData.Mission.RewardDescriptionKorean));
		}
		else
		{
			m_CompleteEventText.SetText(string.Format(GlobalData.GetString(StringDataEnum.UITEXT.MISSION_EVENT_NOTICE), GlobalData.Mission.RewardDescription));
		}

		AnimateFadeAlpha.Do(blockInput, EZAnimation.ANIM_MODE.To, 0, 0.3f, true, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.BounceOut), 0.3f, 0, null, null);
		AnimateScale.Do (gameObject, EZAnimation.ANIM_MODE.To, new Vector3(0, 0, tPosZ), new Vector3(1, 1, tPosZ), EZAnimation.GetInterpolator (EZAnimation.EASING_TYPE.Linear), 0.3f, 0, null, null);
	}
	
	private IEnumerator ClosePopup()
	{
		// Destroy takes effect at the end of the frame, so the rest of this coroutine still runs
		// and the callback fires before the object disappears.
		Destroy(gameObject);
		Resources.UnloadUnusedAssets();

		if(OnCloseMissionSubmit != null)
		{
			OnCloseMissionSubmit();
		}
		// Clearing the delegate stops a second close request from invoking the callback again.
		OnCloseMissionSubmit = null;

		yield return null;
	}
	
	public void OnTouchedClose()
	{
		StartCoroutine("ClosePopup");
	}
	
	public void OnTouchedDetail()
	{
		// StartCoroutine runs ClosePopup up to its yield straight away, so the popup is already
		// closed and the callback fired before the page opens.
		StartCoroutine("ClosePopup");

		if(BRIVONOR.Singleton<NetworkData>.Instance.ownCountry == "KR")
		{
			Application.OpenURL(GlobalData.Mission.RewardEventURLKorean);
		}
		else
		{
			Application.OpenURL(GlobalData.Mission.RewardEventURL);
		}
	}
	
	public static void Popup(GameObject parent, CloseMissionSubmitDelegate closeMissionSubmit)
	{	
		GameObject prefab = GUI_Base.PrefabLoad("NotePrefabs/MissionSubmit");
		GameObject obj = (GameObject)Instantiate(prefab);

		System.Collections.Generic.List<GameObject> gameObjects = new System.Collections.Generic.List<GameObject>();
		EZCamera.GetAllGUIObject(obj, ref gameObjects, false);
		EZCamera.Rescale(ref gameObjects);

		if(!GlobalData.IsHD())
		{
			// On non-HD displays, sprites that already have a texture switch to half-size
			// textures; sprites without a texture are left alone.
			for(int i = 0; i < gameObjects.Count; ++i)
			{
				SimpleSprite sprite = gameObjects[i].GetComponent<SimpleSprite>();
				if(sprite != null && sprite.renderer.material.mainTexture != null)
				{
					sprite.IsHalfTexture = true;
				}
			}
		}

		
		MissionSubmit missionSubmit = obj.GetComponent<MissionSubmit>();
		missionSubmit.OnCloseMissionSubmit = closeMissionSubmit;

		EZCamera.Sort();
		
		GUIBehaviour behaviour = missionSubmit.GetComponent<GUIBehaviour>();
		if (behaviour != null)
		{
			behaviour.Activation(null);
		}
		
		// Parenting and Show come after the callback is stored and the behaviour is activated.
		missionSubmit.transform.parent = parent.transform;
		missionSubmit.Show();
	}
}

/*
 * Reward popup registered under the MissingReward GUI type. It hides its stamp list each time it
 * is activated, and closing it asks GUI_Main to switch to the Home GUI.
 */
using UnityEngine;

public class GUI_MissingReward : GUIBehaviour 
{
	public ResultStampList m_stampList;

	protected override void DoOnEnable()
	{
		
		base.DoOnEnable();
	}

	protected override void DoOnDisable()
	{
		
		base.DoOnDisable();
	}
	
	public override int GetGUIType() 
	{
		return (int)GlobalEnum.GUIType.MissingReward;
	}

	protected override void PostActivation()
	{
		m_stampList.gameObject.SetActiveRecursively(false);
		base.PostActivation();
		
		Debug.Log("PostActivation()");
	}
	
	protected override void PreActivation()
	{
		base.PreActivation();
	}

	public void OnCloseRewardPopup()
	{
		GUI_Main.Instance.ActiveGUI(GlobalEnum.GUIType.Home, false);
	}

}

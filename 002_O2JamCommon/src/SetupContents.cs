/*
 * Option panel with radio buttons for screen orientation and motion-sensor level. Init stores the
 * panel position and selects the buttons that match GlobalData's current orientation and sensor
 * option. It also wires the change handlers and sets the title sprite frames by language, and only
 * then sets m_bInit. Each handler refreshes its button image through OptimizeContents. Only when
 * its button is selected and Init has finished does it write the option back: orientation changes
 * go through ChangeDisplay and can restart particles, while sensor changes show a tip.
 */
using UnityEngine;

public class SetupContents : ContentsPanelBase
{
	public UIRadioBtn m_btnDisplayLand;
	public UIRadioBtn m_btnDisplayPort;
	public PackedSprite m_imgDisplayLand;
	public PackedSprite m_imgDisplayPort;

	public UIRadioBtn m_btnMotionOff;
	public UIRadioBtn m_btnMotionLow;
	public UIRadioBtn m_btnMotionMid;
	public UIRadioBtn m_btnMotionHigh;
	public PackedSprite m_imgMotionOff;
	public PackedSprite m_imgMotionLow;
	public PackedSprite m_imgMotionMid;
	public PackedSprite m_imgMotionHigh;

	public GameObject m_objCustom;

	/// <summary>
	/// False until Init finishes; every handler checks it before writing any option.
	/// </summary>
	private bool m_bInit;

	public PackedSprite[] m_ButtonTitleSprites;

	public void Init()
	{
		// Stores the current position in the inherited field before anything moves the panel.
		mDefPosition = transform.position;

		// Orientation handlers are wired before the starting value is set, and motion handlers
		// after it. In both cases m_bInit is still false, so any change event raised here only
		// updates images.
		m_btnDisplayLand.SetValueChangedDelegate(this.OnDisplayLandClicked);
		m_btnDisplayPort.SetValueChangedDelegate(this.OnDisplayPortClicked);

		
		// Portrait selects the portrait button; every other orientation value selects landscape.
		if(GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
		{
			m_btnDisplayPort.Value = true;
		}
		else
		{
			m_btnDisplayLand.Value = true;
		}
		
		// A sensor value outside these four cases leaves every motion button unselected.
		switch (GlobalData.Instance.OptionGSensor)
		{
			case GlobalEnum.G_SENSOR.OFF:
				m_btnMotionOff.Value = true;
				break;

			case GlobalEnum.G_SENSOR.LOW:
				m_btnMotionLow.Value = true;
				break;

			case GlobalEnum.G_SENSOR.MID:
				m_btnMotionMid.Value = true;
				break;

			case GlobalEnum.G_SENSOR.HIGH:
				m_btnMotionHigh.Value = true;
				break;
		}

		m_btnMotionOff.SetValueChangedDelegate(this.OnMotionOffClicked);
		m_btnMotionLow.SetValueChangedDelegate(this.OnMotionLowClicked);
		m_btnMotionMid.SetValueChangedDelegate(this.OnMotionMidClicked);
		m_btnMotionHigh.SetValueChangedDelegate(this.OnMotionHighClicked);

		// Korean plays frame 0 on each title sprite, and any other language plays frame 1.
		for(int i=0; i<m_ButtonTitleSprites.Length; i++)
		{
			if(FT_Manager.Language == BRIVONOR.LocalizeType.Korean)
			{
				m_ButtonTitleSprites[i].PlayAnim(0);
			}
			else
			{
				m_ButtonTitleSprites[i].PlayAnim(1);
			}
		}

		m_bInit = true;
	}

	/// <summary>
	/// Re-syncs each of the six button images with its button's current value.
	/// </summary>
	public void PreActive()
	{
		OptimizeContents.UpdateButtonState(m_btnDisplayPort, m_imgDisplayPort);
		OptimizeContents.UpdateButtonState(m_btnDisplayLand, m_imgDisplayLand);
		OptimizeContents.UpdateButtonState(m_btnMotionOff, m_imgMotionOff);
		OptimizeContents.UpdateButtonState(m_btnMotionLow, m_imgMotionLow);
		OptimizeContents.UpdateButtonState(m_btnMotionMid, m_imgMotionMid);
		OptimizeContents.UpdateButtonState(m_btnMotionHigh, m_imgMotionHigh);
	}
	
	protected override void OnActiveAnimEnd(EZAnimation anim)
	{
		base.OnActiveAnimEnd(anim);
	}

	private void OnDisplayLandClicked(IUIObject _Obj)
	{
		OptimizeContents.UpdateButtonState(m_btnDisplayLand, m_imgDisplayLand);
		// The handler also runs on deselection, but only a selection after Init changes the
		// orientation.
		if(m_btnDisplayLand.Value == true && m_bInit == true)
		{
			ChangeDisplay(ScreenOrientation.LandscapeLeft);

			// With the animation option on, particles are stopped and then restarted after the
			// orientation change.
			if (GlobalData.Instance.OptionAnimation)
			{
				GUI_Main.Instance.StopParticle();
				GUI_Main.Instance.PlayParticle();
			}
		}
	}
	
	private void OnDisplayPortClicked(IUIObject _Obj)
	{
		OptimizeContents.UpdateButtonState(m_btnDisplayPort, m_imgDisplayPort);
		if(m_btnDisplayPort.Value == true && m_bInit == true)
		{
			ChangeDisplay(ScreenOrientation.Portrait);

			if (GlobalData.Instance.OptionAnimation)
			{
				GUI_Main.Instance.StopParticle();
				GUI_Main.Instance.PlayParticle();
			}
		}
	}

	/// <summary>
	/// Sets the active contents to Option in GlobalData before DisplayChange runs.
	/// </summary>
	private void ChangeDisplay(ScreenOrientation _CurrentDisplay)
	{
		// 디스플레이 변경시 하단/상단 output 버튼이 왼쪽에서 날라와서 아쉬워서 일단 현재 컨텐츠 위치로 변경
		GlobalData.Instance.g_ActiveContents = GlobalEnum.ContentsSub.Option;
		GlobalData.Instance.DisplayChange(_CurrentDisplay);
	}

	/// <summary>
	/// Writes OFF and shows the motion tip anchored on m_objCustom; the other three motion handlers
	/// differ only in the level they write.
	/// </summary>
	private void OnMotionOffClicked(IUIObject _Obj)
	{
		OptimizeContents.UpdateButtonState(m_btnMotionOff, m_imgMotionOff);
		if(m_btnMotionOff.Value == true && m_bInit == true)
		{
			GlobalData.Instance.OptionGSensor = GlobalEnum.G_SENSOR.OFF;
			TouchTip.Instance.Show(m_objCustom, GlobalData.GetString(StringDataEnum.OPTIMIZETip.MOTION), false, null, true);
		}
	}

	private void OnMotionLowClicked(IUIObject _Obj)
	{
		OptimizeContents.UpdateButtonState(m_btnMotionLow, m_imgMotionLow);
		if(m_btnMotionLow.Value == true && m_bInit == true)
		{
			GlobalData.Instance.OptionGSensor = GlobalEnum.G_SENSOR.LOW;
			TouchTip.Instance.Show(m_objCustom, GlobalData.GetString(StringDataEnum.OPTIMIZETip.MOTION), false, null, true);
		}
	}

	private void OnMotionMidClicked(IUIObject _Obj)
	{
		OptimizeContents.UpdateButtonState(m_btnMotionMid, m_imgMotionMid);
		if(m_btnMotionMid.Value == true && m_bInit == true)
		{
			GlobalData.Instance.OptionGSensor = GlobalEnum.G_SENSOR.MID;
			TouchTip.Instance.Show(m_objCustom, GlobalData.GetString(StringDataEnum.OPTIMIZETip.MOTION), false, null, true);
		}
	}

	private void OnMotionHighClicked(IUIObject _Obj)
	{
		OptimizeContents.UpdateButtonState(m_btnMotionHigh, m_imgMotionHigh);
		if(m_btnMotionHigh.Value == true && m_bInit == true)
		{
			GlobalData.Instance.OptionGSensor = GlobalEnum.G_SENSOR.HIGH;
			TouchTip.Instance.Show(m_objCustom, GlobalData.GetString(StringDataEnum.OPTIMIZETip.MOTION), false, null, true);
		}
	}
}

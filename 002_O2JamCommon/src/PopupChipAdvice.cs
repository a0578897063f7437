/*
 * Shows a popup that offers one randomly rolled chip for free. Init rolls the Dice until
 * GetChipInfo reports a chip other than None, stores that chip in GlobalData.FreeChip, and fills
 * in the icon, name and explanation text. Any button clears IsShowFreeChip, and only button index
 * 1 puts the chip into the slot that matches its kind.
 */
using System;
using UnityEngine;

public class PopupChipAdvice : PopupBase 
{
    #region UI

    public FT_Text m_txtAlert;

    public PackedSprite m_imgChipIcon;
    public FT_Text m_txtChipName;
    public FT_Text m_txtChipExplain;

    public FT_Text m_txtRefusal;
    public FT_Text m_txtUse;

    /// <summary>
    /// The Dice component on the same GameObject supplies the random chip; the rolled chip is kept
    /// for SelectChip.
    /// </summary>
    Dice m_Dice;
    GlobalEnum.CHIP m_eSelectChip;

    #endregion

    #region Built-In

    /// <summary>
    /// init
    /// </summary>
    public override void Init(delegateOnClicked handler)
    {
		base.Init(handler);
        
		mShowTitle = false;
        
		// alert
        m_txtAlert.SetText(GlobalData.GetString(StringDataEnum.POPUPTEXT.CHIP_ADVICE_ALERT));
        
        // select chip
        m_Dice = GetComponent<Dice>();		
		// Rolls repeat until the chip info for the result has an eID other than None.
		while (true)
		{
            m_eSelectChip = m_Dice.Roll();			
			
			if (GlobalData.Instance.GetChipInfo(m_eSelectChip).eID != GlobalEnum.CHIP.None)
				break;
		}

        GlobalData.Instance.FreeChip = m_eSelectChip;
        
        Debug.Log("Select Chip - : " + m_eSelectChip);
        
        // chip icon, explanation and name
        m_imgChipIcon.PlayAnim(m_eSelectChip.ToString());

        // The explanation key is the chip's name and the name key adds "_ID"; both must exist in
        // CHIPText or Enum.Parse throws.
        StringDataEnum.CHIPText eString = (StringDataEnum.CHIPText)Enum.Parse(typeof(StringDataEnum.CHIPText), m_eSelectChip.ToString());
        m_txtChipExplain.SetText(GlobalData.GetString(eString));
        eString = (StringDataEnum.CHIPText)Enum.Parse(typeof(StringDataEnum.CHIPText), string.Format("{0}_ID", m_eSelectChip.ToString()));
 		m_txtChipName.SetText(GlobalData.GetString(eString));

        // refusal
        m_txtRefusal.SetText(GlobalData.GetString(StringDataEnum.POPUPTEXT.CHIP_ADVICE_REFUSAL));

        // use
        m_txtUse.SetText(GlobalData.GetString(StringDataEnum.POPUPTEXT.CHIP_ADVICE_USE));
    }	
	
    #endregion

    #region on event

    /// <summary>
    /// Every button clears IsShowFreeChip; only index 1 also applies the chip.
    /// </summary>
    protected override void OnContentClicked(int index)
    {
        GlobalData.Instance.IsShowFreeChip = false;

        if (index == 1)
        {
            SelectChip();
        }
    }

    /// <summary>
    /// Sorts the chip into a slot: four IDs go to active, four to passive and three to pattern. Any
    /// other ID is only logged as a warning.
    /// </summary>
    void SelectChip()
    {
        switch(m_eSelectChip)
        {
            case GlobalEnum.CHIP.Explosion:
		    case GlobalEnum.CHIP.FlashBack:
		    case GlobalEnum.CHIP.MissCare:
		    case GlobalEnum.CHIP.RelieveJuddge:
                GlobalData.Instance.ChipActiveSelected = m_eSelectChip;
                break;
            case GlobalEnum.CHIP.GemPlus:
			case GlobalEnum.CHIP.JamTime:
		    case GlobalEnum.CHIP.Medicine:
		    case GlobalEnum.CHIP.OneTouch:
                GlobalData.Instance.ChipPassiveSelected = m_eSelectChip;
                break;
            case GlobalEnum.CHIP.Mirror:
		    case GlobalEnum.CHIP.Random:
            case GlobalEnum.CHIP.SuperRandom:
                GlobalData.Instance.ChipPatternSelected = m_eSelectChip;
                break;
            default:
                Debug.LogWarning("do not selected free chip");
                break;
        }
    }
    #endregion
}

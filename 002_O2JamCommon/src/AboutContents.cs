/*
 * Panel for the about screen. Init records the panel's start position and marks it initialized,
 * and PreActive fills the label from the localized string table before showing.
 */
using UnityEngine;

public class AboutContents : ContentsPanelBase {

    private bool m_bInit = false;
    //--------------------
    // Interface property
    //--------------------
    public FT_Text abouttxt;

    //--------------------
    // interface Function
    //--------------------
    public void Init() {
        mDefPosition = this.transform.position;
        m_bInit = true;
    }

    public void PreActive() {

        abouttxt.SetText(GlobalData.GetString(StringDataEnum.UITEXT.ABOUT_TEXT));
    }

    protected override void OnActiveAnimEnd(EZAnimation anim) {
        base.OnActiveAnimEnd(anim);
    }


}

/*
 * Stores a control's text and text Z offset, then later compares them with the control to detect
 * edits and reapply the changed value to it.
 */
using UnityEngine;

public class ControlBaseMirror
{
    string text ;		// Text to display on the label
    float textOffsetZ ;	// Text offset Z

    public ControlBaseMirror(){
    }

    public virtual void Mirror(ControlBase c){
        text = c.text;		// Text to display on the label
        textOffsetZ = c.textOffsetZ;
    }
    /// <summary>
    /// Stops at the first difference it finds and leaves the stored values as they were.
    /// </summary>
    public virtual bool DidChange(ControlBase c){
        if(this.text != c.text){
            c.Text = c.text;
            return true;
        }
        if(this.textOffsetZ != c.textOffsetZ){
            if(c.spriteText!=null) c.spriteText.offsetZ = c.textOffsetZ;
            return true;
        }
        return false;
    }
    public virtual void Validate(ControlBase c){
    }
}

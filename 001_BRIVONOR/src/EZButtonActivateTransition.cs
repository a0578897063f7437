/// <summary>
/// EZ Button Activate Transition.
/// </summary>
using UnityEngine;

[AddComponentMenu("EZ GUI/Utility/EZ Button Activate Transition")]
[System.Serializable]
public class EZButtonActivateTransition : UnityBehaviour
{
    bool m_awake=false;
    public UIButton button;
    UIButton.CONTROL_STATE m_state;
    public Vector3 move = new Vector3(0f, -2f, 0f);

    /// <summary>
    /// Only in play mode, it falls back to a UIButton on this object and routes that button's
    /// animation-complete callback to OnChange.
    /// </summary>
    protected override void DoAwake ()	 {		
        if(m_awake){
            return;
        }
        m_awake = true;

        if(Application.isPlaying){			
            if (button == null) button = gameObject.GetComponent<UIButton>();
            button.SetAnimCompleteDelegate(new SpriteBase.AnimCompleteDelegate(OnChange));
        }
    }
    /// <summary>
    /// Reads the finished animation index as a control state and moves the object by move when it
    /// enters ACTIVE and back when it leaves; changes between two other states move nothing, so the
    /// offset is applied once per press.
    /// </summary>
    void OnChange(SpriteBase sprite){
        UIButton.CONTROL_STATE state = (UIButton.CONTROL_STATE)(sprite.CurAnimIndex);
        if(m_state == UIButton.CONTROL_STATE.ACTIVE && state!=UIButton.CONTROL_STATE.ACTIVE || 
           m_state != UIButton.CONTROL_STATE.ACTIVE && state == UIButton.CONTROL_STATE.ACTIVE){
            if(state == UIButton.CONTROL_STATE.ACTIVE){
                gameObject.transform.localPosition += move;
            }else{
                gameObject.transform.localPosition -= move;
            }
        }
        m_state = state;
    }
}

/// <summary>
/// EZ Anchor.
/// </summary>
using UnityEngine;

[AddComponentMenu("EZ GUI/Utility/EZ Anchor")]
[System.Serializable]
public class EZAnchor : UnityBehaviour
{
    public GameObject m_Target;
    bool m_awake=false;
    public float m_h_align = 0f;		// LEFT -1, CENTER 0, RIGHT 1
    public float m_v_align = 0f;		// TOP 1, MIDDLE 0, BOTTOM -1
    public float m_h_size = 0f;			// 控件宽度相对于屏幕的填充补尝 哪边需要补尝就为1，不需要就为0 
    public float m_v_size = 0f;			// 控件高度相对于屏幕的填充补尝

    public static float VGap = 0;

    protected override void DoAwake ()	 {		
        // Runs at most once; a component with all four values zero returns early without setting
        // m_awake, so it stays inert.
        if(m_awake || ( m_h_align==0 && m_v_align==0 && m_h_size==0 && m_v_size==0)){
            return;
        }
        m_awake = true;

        GameObject obj = m_Target;
        if(obj == null){
            obj = gameObject;
        }
	
        // Converts pixel gaps into world units at the object's depth: 1 with an orthographic
        // camera, 0 without a main camera, which cancels every shift.
        float scale = EZCamera.GetPerspectiveScale(obj.transform.position.z);

        if(m_h_align!=0 || m_v_align!=0){
            Vector3 pos = obj.transform.localPosition;
            if(VGap!=0){
                // VGap is non-zero only after EZCamera.Init took its iPad path, so otherwise
                // vertical alignment moves nothing.
                pos.y += Mathf.Round(VGap * m_v_align) * scale;
            }
            pos.x += Mathf.Round(GetHGap()*m_h_align) * scale;
            obj.transform.localPosition = pos;
        }

        if(m_h_size!=0 || m_v_size!=0){
            SpriteRoot spriteRoot = obj.GetComponent<SpriteRoot>();
            if(spriteRoot == null){
                return;
            }
            if(m_h_size!=0){
                // The gap is doubled because the sprite grows on both sides; a fill of 1 with a
                // gap of 88 widens it by 176.
                spriteRoot.width += Mathf.Round(GetHGap()*2*m_h_size) * scale;
            }
            if(m_v_size!=0){
                spriteRoot.height += Mathf.Round(GetVGap()*2*m_v_size) * scale;
            }
        }
    }

    public static float GetVGap(){
        return VGap;
    }
    public static float GetWidth(){
        return Camera.main.aspect * Camera.main.orthographicSize;
    }
    public static float GetHeight(){
        return Camera.main.orthographicSize * 2;
    }

    /// <summary>
    /// Half-width of the view minus the 480-pixel design half-width at the current scale; a
    /// 1136x640 screen at scale 1 gives 568 - 480 = 88.
    /// </summary>
    public static float GetHGap(){
        return Mathf.Round(Camera.main.aspect * Camera.main.orthographicSize - 480f*EZCamera.CameraScale);
    }
}

/// <summary>
/// EZ Attacher.
/// </summary>
using UnityEngine;

[AddComponentMenu("EZ GUI/Utility/EZ Attacher")]
[System.Serializable]
public class EZAttacher : UnityBehaviour
{
    public enum AttachTypeH{
        None,
        Left,
        Right,
    }
    public enum AttachTypeV{
        None,
        Top,
        Bottom,
    }

    bool m_start = false;
    public AttachTypeH m_AttachTypeH;
    public AttachTypeV m_AttachTypeV;
    public SpriteRoot m_Target;		

    /// <summary>
    /// Attaches once, and only when a target is set; the source is this object's own SpriteRoot.
    /// </summary>
    protected override void DoStart ()	 {		
        if(m_start || m_Target==null){
            return;
        }
        m_start = true;

        Attach(gameObject.GetComponent<SpriteRoot>(), m_Target, m_AttachTypeH, m_AttachTypeV);
    }

    /// <summary>
    /// On each chosen axis, the target position plus the target's near corner gives its edge, and
    /// subtracting the source's opposite corner puts the source's facing edge on it; None leaves
    /// that axis alone. Corners are used as offsets from each transform and are rounded to whole
    /// pixels. For Left, a target at x 100 with top-left x -50 has its edge at 50, and a source
    /// bottom-right x of 20 places the source at 30.
    /// </summary>
    public static void Attach(SpriteRoot source, SpriteRoot target, AttachTypeH attachH, AttachTypeV attachV){
        Vector3 sourceTopLeft = source.UnclippedTopLeft;
        Vector3 sourceBottomRight = source.UnclippedBottomRight;

        Vector3 targetTopLeft = target.UnclippedTopLeft;
        Vector3 targetBottomRight = target.UnclippedBottomRight;

        Vector3 pos = source.transform.position;

        Vector3 targetOffset = target.transform.position;

        switch(attachH){
        case AttachTypeH.Left:
            pos.x = Mathf.Round(targetTopLeft.x) + targetOffset.x - Mathf.Round(sourceBottomRight.x);
            break;
        case AttachTypeH.Right:
            pos.x = Mathf.Round(targetBottomRight.x) + targetOffset.x - Mathf.Round(sourceTopLeft.x);
            break;
        }
        switch(attachV){
        case AttachTypeV.Top:
            pos.y = Mathf.Round(targetTopLeft.y) + targetOffset.y - Mathf.Round(sourceBottomRight.y);
            break;
        case AttachTypeV.Bottom:
            pos.y = Mathf.Round(targetBottomRight.y) + targetOffset.y - Mathf.Round(sourceTopLeft.y);
            break;
        }
        source.transform.position = pos;
    }
}

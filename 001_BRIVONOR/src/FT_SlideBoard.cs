/*
 * Keeps an FT_Text inside a clip window one font size tall and m_maxWidth wide, or Screen.width
 * wide when that is 0. When the text does not fit, it scrolls left at m_fSlideSpeed and pauses
 * m_fSlideWaitTime at each end. DoAwake hooks OnMakeMeshComplete to the text's length callback: it
 * records the original local position once and resets the scroll start on every rebuild. Update
 * drives UpdateSlideAni each frame for text that does not fit. For text that fits, Update only
 * rebuilds the clip rect after the object stops moving. The clip rect is a world-space Rect3D
 * placed on m_text.ClippingRect.
 */
using UnityEngine;

/// <summary>
/// FT_SlideBoard
/// 긴 딜레이 캐릭터명칭을 출력할 때 유용
/// </summary>
public class FT_SlideBoard : UnityBehaviour
{
    /// <summary>
    /// World units scrolled per second, before the perspective scale already in the lengths.
    /// </summary>
    public float m_fSlideSpeed = 1f;
    /// <summary>
    /// Seconds to pause at the end of the text and again at the start after a reset.
    /// </summary>
    public float m_fSlideWaitTime = 1f;

    private FT_Text m_text = null;

    /// <summary>
    /// Current scroll distance. The clip rect is shifted right by this amount and the text is moved
    /// left by it.
    /// </summary>
    private float m_fCurrentAniPos = 0f;
    private float m_fCurrentAniTime = 0f;
    /// <summary>
    /// Local position captured on the first mesh rebuild; every slide offset is measured from it.
    /// </summary>
    private Vector3 m_vOriginPos = Vector3.zero;
    /// <summary>
    /// These two positions let Update tell when the object has moved and then come to rest.
    /// </summary>
    private Vector3 m_vGlobalPosition = Vector3.zero;
    private Vector3 m_vGlobalPrevPosition = Vector3.zero;

    /// <summary>
    /// Guards the origin capture so that later rebuilds don't record the already-slid position as
    /// the origin.
    /// </summary>
    private bool m_Init = false;
    private bool m_bActive = true;

    #region <<< under Unity Functions >>>

    protected override void DoAwake()
    {
        m_text = GetComponent<FT_Text>();
        // Runs OnMakeMeshComplete each time the text reports a new length.
        m_text.SetUpdateTextLengthHandler(OnMakeMeshComplete);
    }

    public void Active()
    {
        m_bActive = true;
    }

    public void Deactive()
    {
        m_bActive = false;
    }

    #endregion

    private float GetStartPosition()
    {
        // Window width is m_maxWidth, or the screen width when that is 0, scaled into this
        // transform's perspective.
        float longSideLength = m_text.m_RuntimeLanguageData.m_maxWidth > 0 ? m_text.m_RuntimeLanguageData.m_maxWidth : Screen.width;
        longSideLength *= EZCamera.GetPerspectiveScale(transform);

        //do scrolling
        float currentLen = m_text.StringWidth * EZCamera.GetPerspectiveScale(transform);
        TextAnchor anchor = m_text.m_anchor;

        float xOffset = 0f;
        switch (anchor)
        {
            case TextAnchor.LowerLeft:
            case TextAnchor.MiddleLeft:
            case TextAnchor.UpperLeft:
                {
                    xOffset = 0f;
                }
                break;
            case TextAnchor.LowerRight:
            case TextAnchor.MiddleRight:
            case TextAnchor.UpperRight:
                {
                    // Example: window 200 and text 300 with a right anchor give -100, so the
                    // text's tail lines up with the window's right edge.
                    xOffset = -currentLen + longSideLength;
                }
                break;
            default:
                {
                    xOffset = (longSideLength * 0.5f) - (currentLen * 0.5f);
                }
                break;
        }

        return xOffset;
    }

    private void OnMakeMeshComplete(float length)
    {
        // Runs once, so the first rebuild fixes the origin and the reference position.
        if (!m_Init)
        {
            m_vGlobalPosition = transform.position;
            m_vGlobalPrevPosition = m_vGlobalPosition;
            m_vOriginPos = m_text.transform.localPosition;
            m_Init = true;
        }

        // Each rebuild restarts the scroll from the anchor's start with no pause pending.
        m_fCurrentAniPos = GetStartPosition();
        m_fCurrentAniTime = 0f;

        UpdateSlideAni();
    }

    private void Update()
    {
        // Deactive stops only the per-frame updates; rebuilds still call UpdateSlideAni.
        if (!m_bActive) return;

        if (m_text != null && m_text.Initialized)
        {
            FT_Text.LanguageSpecificData currentRuntimeLanguage = m_text.m_RuntimeLanguageData;
            float len = m_text.StringWidth;

            // Compared unscaled. With m_maxWidth 0 this test is never true, so every text goes
            // through the scrolling path.
            if (currentRuntimeLanguage.m_maxWidth > len)
            {
                // While the object moves, only the recorded positions change. The first still
                // frame after a move refreshes the clip rect once.
                if (m_vGlobalPosition != transform.position)
                {
                    m_vGlobalPrevPosition = m_vGlobalPosition;
                    m_vGlobalPosition = transform.position;
                }
                else
                {
                    if (m_vGlobalPrevPosition != m_vGlobalPosition)
                    {
                        m_vGlobalPrevPosition = m_vGlobalPosition;
                        UpdateSlideAni();
                    }
                }
            }
            else
            {
                // Text that does not fit is advanced every frame.
                UpdateSlideAni();
            }
        }
    }

    private void UpdateSlideAni()
    {
        FT_Text.LanguageSpecificData currentRuntimeLanguage = m_text.m_RuntimeLanguageData;
        float len = m_text.StringWidth;

        // Fitting text sits at the origin with a fixed window around it.
        if (currentRuntimeLanguage.m_maxWidth > len)
        {
            Vector3 v3LocalCenterPos = m_vOriginPos;
            // Undoes any slide left over from an earlier, longer text.
            transform.localPosition = v3LocalCenterPos;

            //set clipping rect
            float perspectiveScale = EZCamera.GetPerspectiveScale(transform);
            // The rect is built from half extents around the position, with the half width and
            // height scaled by lossyScale and then shifted by the pivot offsets.
            float longSideLength = currentRuntimeLanguage.m_maxWidth > 0 ? currentRuntimeLanguage.m_maxWidth : Screen.width;
            longSideLength *= perspectiveScale;
            float nSideLength = currentRuntimeLanguage.m_fontSize;
            nSideLength *= perspectiveScale;
            float xPivotOffset = 0f;
            float yPivotOffset = 0f;
            TextAnchor anchor = m_text.m_anchor;
            switch (anchor)
            {
                case TextAnchor.LowerLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.UpperLeft:
                    {
                        // A left anchor moves the window right by half its width, so it starts at
                        // the anchor point; a right anchor mirrors this. Center anchors keep 0.
                        xPivotOffset = longSideLength * 0.5f;
                    }
                    break;
                case TextAnchor.LowerRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.UpperRight:
                    {
                        xPivotOffset = longSideLength * -0.5f;
                    }
                    break;
            };
            switch (anchor)
            {
                case TextAnchor.UpperLeft:
                case TextAnchor.UpperCenter:
                case TextAnchor.UpperRight:
                    {
                        // An upper anchor moves the window down by half a font size and a lower
                        // anchor moves it up, so the window covers the line.
                        yPivotOffset = nSideLength * -0.5f;
                    }
                    break;
                case TextAnchor.LowerLeft:
                case TextAnchor.LowerCenter:
                case TextAnchor.LowerRight:
                    {
                        yPivotOffset = nSideLength * 0.5f;
                    }
                    break;
            };
            Vector3 leftTop = transform.position - transform.TransformDirection(Vector3.right * longSideLength * 0.5f * transform.lossyScale.x) + transform.TransformDirection(Vector3.up * nSideLength * 0.5f * transform.lossyScale.y);
            leftTop += transform.TransformDirection(new Vector3(xPivotOffset, yPivotOffset));
            Vector3 leftBottom = transform.position - transform.TransformDirection(Vector3.right * longSideLength * 0.5f * transform.lossyScale.x) - transform.TransformDirection(Vector3.up * nSideLength * 0.5f * transform.lossyScale.y);
            leftBottom += transform.TransformDirection(new Vector3(xPivotOffset, yPivotOffset));
            Vector3 rightBottom = transform.position + transform.TransformDirection(Vector3.right * longSideLength * 0.5f * transform.lossyScale.x) - transform.TransformDirection(Vector3.up * nSideLength * 0.5f * transform.lossyScale.y);
            rightBottom += transform.TransformDirection(new Vector3(xPivotOffset, yPivotOffset));
            Vector3 rightTop = transform.position + transform.TransformDirection(Vector3.right * longSideLength * 0.5f * transform.lossyScale.x) + transform.TransformDirection(Vector3.up * nSideLength * 0.5f * transform.lossyScale.y);
            rightTop += transform.TransformDirection(new Vector3(xPivotOffset, yPivotOffset));
            Rect3D rect = new Rect3D();
            rect.FromPoints(leftTop, rightTop, leftBottom);
            // The three corners define the rect; rightBottom is computed but not passed.
            m_text.ClippingRect = rect;
        }
        else
        {
            // Counts down any pending pause; while time remains the frame changes nothing.
            m_fCurrentAniTime -= Time.deltaTime;

            if (m_fCurrentAniTime > 0) return;

            TextAnchor anchor = m_text.m_anchor;

            //set clipping rect
            float perspectiveScale = EZCamera.GetPerspectiveScale(transform);
            float longSideLength = currentRuntimeLanguage.m_maxWidth > 0 ? currentRuntimeLanguage.m_maxWidth : Screen.width;
            longSideLength *= perspectiveScale;            
            float nSideLength = currentRuntimeLanguage.m_fontSize;
            nSideLength *= perspectiveScale;

            // From here the text length is in the same scaled units as the window.
            len *= perspectiveScale;

            float xPivotOffset = 0f;
            float yPivotOffset = 0f;
            float xOffset = 0f;
            switch (anchor)
            {
                case TextAnchor.LowerLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.UpperLeft:
                    {
                        xPivotOffset = longSideLength * 0.5f;
                        xOffset = 0f;
                    }
                    break;
                case TextAnchor.LowerRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.UpperRight:
                    {
                        xPivotOffset = longSideLength * -0.5f;
                        // xOffset is the same anchor start as in GetStartPosition.
                        xOffset = -len + longSideLength;
                    }
                    break;
                default:
                    {
                        xOffset = (longSideLength * 0.5f) - (len * 0.5f);
                    }
                    break;
            }
            switch (anchor)
            {
                case TextAnchor.UpperLeft:
                case TextAnchor.UpperCenter:
                case TextAnchor.UpperRight:
                    {
                        yPivotOffset = nSideLength * -0.5f;
                    }
                    break;
                case TextAnchor.LowerLeft:
                case TextAnchor.LowerCenter:
                case TextAnchor.LowerRight:
                    {
                        yPivotOffset = nSideLength * 0.5f;
                    }
                    break;
            };

            // Past the end after a pause: jump back to the start and wait again. Example: a left
            // anchor, window 200 and text 300 reset once the position exceeds 100.
            if (m_fCurrentAniPos + longSideLength - xOffset > len)
            {
                m_fCurrentAniPos = xOffset;
                m_fCurrentAniTime = m_fSlideWaitTime;
            }

            // Still advances in the frame that reset, so the start position moves by one step
            // before the pause takes hold.
            m_fCurrentAniPos += Time.deltaTime * m_fSlideSpeed;

            // Reaching the end arms a pause, so the tail stays visible for m_fSlideWaitTime before
            // the reset above.
            if (m_fCurrentAniPos + longSideLength - xOffset > len)
            {
                m_fCurrentAniTime = m_fSlideWaitTime;
            }

            Vector3 leftTop = transform.position - transform.TransformDirection(Vector3.right * longSideLength * 0.5f * transform.lossyScale.x) + transform.TransformDirection(Vector3.up * nSideLength * 0.5f * transform.lossyScale.y);
            // The rect is offset right by the scroll amount from the current position, and the
            // text is then moved left by the same amount.
            leftTop += transform.TransformDirection(Vector3.right * m_fCurrentAniPos * transform.lossyScale.x);
            leftTop += transform.TransformDirection(new Vector3(xPivotOffset, yPivotOffset));
            Vector3 leftBottom = transform.position - transform.TransformDirection(Vector3.right * longSideLength * 0.5f * transform.lossyScale.x) - transform.TransformDirection(Vector3.up * nSideLength * 0.5f * transform.lossyScale.y);
            leftBottom += transform.TransformDirection(Vector3.right * m_fCurrentAniPos * transform.lossyScale.x);
            leftBottom += transform.TransformDirection(new Vector3(xPivotOffset, yPivotOffset));
            Vector3 rightBottom = transform.position + transform.TransformDirection(Vector3.right * longSideLength * 0.5f * transform.lossyScale.x) - transform.TransformDirection(Vector3.up * nSideLength * 0.5f * transform.lossyScale.y);
            rightBottom += transform.TransformDirection(Vector3.right * m_fCurrentAniPos * transform.lossyScale.x);
            rightBottom += transform.TransformDirection(new Vector3(xPivotOffset, yPivotOffset));
            Vector3 rightTop = transform.position + transform.TransformDirection(Vector3.right * longSideLength * 0.5f * transform.lossyScale.x) + transform.TransformDirection(Vector3.up * nSideLength * 0.5f * transform.lossyScale.y);
            rightTop += transform.TransformDirection(Vector3.right * m_fCurrentAniPos * transform.lossyScale.x);
            rightTop += transform.TransformDirection(new Vector3(xPivotOffset, yPivotOffset));
            Rect3D rect = new Rect3D();
            rect.FromPoints(leftTop, rightTop, leftBottom);
            m_text.ClippingRect = rect;

            Vector3 v3LocalMovePos = m_vOriginPos;
            // The slide is applied in local space from the captured origin, so it does not build
            // up across frames.
            v3LocalMovePos += Vector3.left * m_fCurrentAniPos;
            transform.localPosition = v3LocalMovePos;
        }
    }
}

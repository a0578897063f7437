/*
 * Shows a short notification bar that slides onto the screen edge, stays for three seconds and
 * then slides away. Repositioning sizes and places the bar for the current orientation, using the
 * screen size, the camera base size and the perspective scale. Show chooses either a prebuilt
 * static text looked up by key or a default text set to the string, then plays the show animation.
 * When that animation ends, a coroutine waits for TIMEOUT and calls Hide. mIsShow is the shared
 * flag that Show, the animation callbacks and Hide check so an old display does not act on a new
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(EZAnimate))]
public class Navigator : GUIBehaviour
{
#region Value
    [Serializable]
    public class UseStaticMaterialTextInfo
    {
        public string strKey;
        public FT_Text txtValue;
    }
    /// <summary>
    /// Serialized pairs of a key and a ready-made text. DoAwake copies them into the dictionary,
    /// and Show looks up its text argument there.
    /// </summary>
    public List<UseStaticMaterialTextInfo> m_lstUseStaticMaterialTextInfo = new List<UseStaticMaterialTextInfo>();
    private Dictionary<string, FT_Text> m_dctUseStaticMaterialTextInfo = new Dictionary<string, FT_Text>();

    public FT_Text m_UseDefaultMaterialText;

    public GameObject m_TextObject;
    private FT_Text m_PrevText;
    private bool mIsShow;
    private ScreenOrientation mLastOrientation;
    private Vector3 mPosition;
    
    private readonly float TIMEOUT = 3.0f;
#endregion

#region  Handler
    protected override void DoAwake()
    {
        base.DoAwake();

        foreach (UseStaticMaterialTextInfo info in m_lstUseStaticMaterialTextInfo)
        {
            // For a duplicate key the first entry wins, and the later duplicate's text is neither
            // stored nor deactivated here.
            if (!m_dctUseStaticMaterialTextInfo.ContainsKey(info.strKey))
            {
                m_dctUseStaticMaterialTextInfo.Add(info.strKey, info.txtValue);
                info.txtValue.gameObject.active = false;
            }
        }

        m_UseDefaultMaterialText.gameObject.active = false;
    }

    protected override void DoStart()
    {
        Repositioning(GlobalData.Instance.CurrentDisplay);
        FT_Manager.MakeStaticText(this.gameObject);
    }

    protected override void DoOnDestroy()
    {
        base.DoOnDestroy();
    }    
#endregion

	public void Repositioning(ScreenOrientation orientation)
	{
        mLastOrientation = orientation;
		bool isPortrait = orientation == ScreenOrientation.Portrait;
		
		SpriteRoot	root = gameObject.GetComponent<SpriteRoot>();
		float perspectiveScale = EZCamera.GetPerspectiveScale(transform.position.z);

        float space = 0.0f;
        float wideBottom = 0.0f;

        // Example: a portrait screen of 720x1280, a base size of 640x960 and CameraScale 1 give
        // baseWidth 720, baseHeight 1280, space (720-640)/2 = 40 and wideBottom (1280-960)/2 =
        // 160.
        float baseWidth = isPortrait ? Mathf.Min(Screen.width, Screen.height) : Mathf.Max(Screen.width, Screen.height);
        float baseHeight = isPortrait ? Mathf.Max(Screen.width, Screen.height) : Mathf.Min(Screen.width, Screen.height);

        Debug.Log("********* EZCamera.StaticBaseSize.y : " + EZCamera.StaticBaseSize.y);
        space = (isPortrait ? Mathf.Min(EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x) : Mathf.Max(EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x)) * EZCamera.CameraScale;
        space = (baseWidth - space) * 0.5f;

        wideBottom = (isPortrait ? Mathf.Max(EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x) : Mathf.Min(EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x)) * EZCamera.CameraScale;
        wideBottom = (baseHeight - wideBottom) * 0.5f;

        int width = Mathf.RoundToInt(baseWidth * perspectiveScale);
        // Width is scaled up by the perspective factor, while the current sprite height is divided
        // by it; both are then used in the positioning below.
        int height = Mathf.RoundToInt(root.height / perspectiveScale);

		// Half the screen's height along the bar's axis: positive (top) in portrait, negative in
		// landscape.
		float position = (isPortrait ? 0.5f : -0.5f) * baseHeight;

		// The sprite is resized only when the width actually changes, so repeated calls at the
		// same orientation skip CalcSize.
		if (root.width != width)
		{
			root.width = width;
			root.CalcSize();
		}

		Vector3		vPos = transform.position;
		Vector3		textPos = m_TextObject.transform.localPosition;
		
		if (isPortrait)
		{
			vPos.x = 0.0f;
			vPos.y = (position - height * 0.5f) * perspectiveScale;
            vPos.y -= wideBottom * perspectiveScale;
            // The text sits 10 units in from the bar's left edge, plus the horizontal margin held
            // in space.
            textPos.x = width * -0.5f + (10.0f + space) * EZCamera.GetPerspectiveScale(m_TextObject.transform.position.z);
		}
		else
		{
			vPos.x = (position + height * 0.5f) * perspectiveScale;
            vPos.x += wideBottom * perspectiveScale;
            textPos.x = width * -0.5f + 10.0f * EZCamera.GetPerspectiveScale(m_TextObject.transform.position.z);
            textPos.x += space * perspectiveScale;
            vPos.y = 0;
		}

        Debug.Log("********* perspectiveScale : " + perspectiveScale + " isPortrait : " + isPortrait + " Screen.height : " + Screen.height);
        Debug.Log("********* vPos.x : " + vPos.x);

		transform.position = vPos;
        mPosition = vPos;
		m_TextObject.transform.localPosition = textPos;

		Vector3 angle = transform.localEulerAngles;
        // The bar is rotated to the angle GlobalData gives for the current orientation, so its
        // layout in landscape turns with the screen.
        angle.z = GlobalData.Instance.GetOrientationAngle();

		transform.localEulerAngles = angle;
	}

    public void Show(string text)
    {
        // Reusing a bar that is already showing first force-hides it, which stops the running
        // animation and clears mIsShow.
        if (mIsShow)
        {
            HideForce();
        }

        mIsShow = true;
        Repositioning(GlobalData.Instance.CurrentDisplay);        

        gameObject.active = true;
        if (m_PrevText != null)
        {
            m_PrevText.gameObject.active = false;
        }
        
        m_UseDefaultMaterialText.gameObject.active = false;
        FT_Text a_PrevText = null;
        // A text matching a static key uses its prebuilt object; any other string goes to the
        // default text through SetText. Both are moved to the text anchor's local position.
        if (m_dctUseStaticMaterialTextInfo.ContainsKey(text))
        {
            a_PrevText = m_dctUseStaticMaterialTextInfo[text];
            a_PrevText.gameObject.active = true;
            a_PrevText.transform.localPosition = m_TextObject.transform.localPosition;

            m_PrevText = a_PrevText;
        }
        else
        {
            m_UseDefaultMaterialText.gameObject.active = true;
            m_UseDefaultMaterialText.SetText(text);
            m_UseDefaultMaterialText.transform.localPosition = m_TextObject.transform.localPosition;
        }

        PlayShowAnim();
    }

    void PlayShowAnim()
    {
        if (mLastOrientation == ScreenOrientation.Portrait)
        {
            // Show and hide pass the same direction for each orientation: (0, 1) in portrait and
            // (-1, 0) in landscape.
            AnimateScreenInOut.Do(gameObject, 0.0f, 1.0f, true, mPosition, Vector3.zero, 
                EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.2f, 0.0f, null, OnShowAnimEnd);
        }
        else
        {
            AnimateScreenInOut.Do(gameObject, -1.0f, 0.0f, true, mPosition, Vector3.zero, 
                EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.2f, 0.0f, null, OnShowAnimEnd);
        }
    }

    void OnShowAnimEnd(EZAnimation anim)
    {
        // Hide may have run during the slide-in, so the timeout starts only if the bar is still
        // meant to be shown and is active.
        if(mIsShow == true && gameObject.active == true)
        {
            StartCoroutine(WaitSeconds(TIMEOUT));
        }
    }

    IEnumerator WaitSeconds(float sec)
    {
        yield return new WaitForSeconds(sec);
        Hide(false);
    }

    public void Hide(bool bForce)
    {
        // A forced hide deactivates the bar at once and clears mIsShow, so the check below returns
        // and no hide animation plays.
        if(bForce)
        {
            HideForce();
        }

        if(!mIsShow)
        {
            return;
        }

        mIsShow = false;

        PlayHideAnim();
    }

    void HideForce()
    {
        mIsShow = false;
        EZAnimate anim = gameObject.GetComponent<EZAnimate>();
        anim.StopAnim();
        gameObject.SetActiveRecursively(false);
    }

    void PlayHideAnim()
    {
        if (mLastOrientation == ScreenOrientation.Portrait)
        {
            AnimateScreenInOut.Do(gameObject, 0.0f, 1.0f, false, mPosition, Vector3.zero,
                EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.2f, 0.0f, null, OnHideAnimEnd);
        }
        else
        {
            AnimateScreenInOut.Do(gameObject, -1.0f, 0.0f, false, mPosition, Vector3.zero,
                EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.2f, 0.0f, null, OnHideAnimEnd);
        }
    }

    void OnHideAnimEnd(EZAnimation anim)
    {
        // The bar is deactivated only after the slide-out finishes, and the next Show reactivates
        // it.
        gameObject.SetActiveRecursively(false);
    }
}

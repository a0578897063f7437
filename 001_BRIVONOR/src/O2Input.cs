/*
 * Turns touches or keyboard buttons into a per-lane press state that other code reads through
 * KeyState each frame. Init builds one screen rectangle per m_touch object from its projected
 * position and m_size, and subscribes to PBN_System orientation events so the rectangles are
 * rebuilt when the screen turns; Clear removes that subscription. Update, unless paused, runs
 * either TouchProcess, which hit-tests up to five touches against the rectangles, or
 * KeyboardProcess, which polls named buttons; both step each lane through NONE, DOWN, PRESS and
 * UP. The touch buffers and the loop counters i and k are static and shared by every method.
 */
using UnityEngine;

public class O2Input : O2Singleton<O2Input>
{
    public bool m_UsePerspective = false;

    public bool m_drawGizmos = false;
    public float m_fShakePower = 0.0f;
    public Rect[] m_rect;
    public Vector2[] m_size;
    public GameObject[] m_touch;
    public eINPUTTYPE m_type;
    public int m_nMaxKeyNum;

    eINPUTSTATE[] m_state;

    public eINPUTSTATE[] KeyState
    {
        get { return m_state; }
        set { m_state = value; }
    }

    bool m_bPause;
    public bool Pause
    {
        get { return m_bPause; }
        set { m_bPause = value; }
    }

    /// <summary>
    /// Marking every slot Canceled makes TouchProcess skip it until a real touch fills it.
    /// </summary>
    protected override void DoAwake()
    {
        maxTouch = 0;
        for (i = 0; i < 5; i++)
        {
            touchPos[i] = Vector2.zero;
            touchState[i] = TouchPhase.Canceled;
        }
    }

    /// <summary>
    /// Rebuilds the rectangles the same way as Init but without widening the first and last lanes
    /// by the letterbox width; null or empty orientation strings are ignored.
    /// </summary>
    void OnDidDeviceOrientationChanged(string orientation)
    {
        if (orientation == null) return;
        if (orientation.Length == 0) return;
        Debug.Log("**** [O2Input] OnDidDeviceOrientationChanged >> Change Input Position : " + orientation);
        nLength = m_state.Length;
        float w = 0.0f;
        float h = 0.0f;
        float temp = 0.0f;
        nLength = m_touch.Length;
        for (i = 0; i < nLength; i++)
        {
            // Size is scaled and rounded, and x and y swap when the view is wider than tall:
            // m_size (40, 100), scale 1.5 and aspect 1.78 give w 150, h 60.
            w = Mathf.Round(m_size[i].x * EZCamera.m_CameraScale);
            h = Mathf.Round(m_size[i].y * EZCamera.m_CameraScale);

            if (Camera.main.aspect > 1.0f)
            {
                w = Mathf.Round(m_size[i].y * EZCamera.m_CameraScale);
                h = Mathf.Round(m_size[i].x * EZCamera.m_CameraScale);
            }

            // A second swap, so with perspective on and a wide view the two swaps cancel and w 60,
            // h 150 come back.
            if (m_UsePerspective == true)
            {
                temp = h;
                h = w;
                w = temp;
            }

            Vector3 pos = Camera.mainCamera.WorldToScreenPoint(m_touch[i].transform.position);
            m_rect[i].x = pos.x - w / 2;
            m_rect[i].width = w;
            m_rect[i].y = pos.y - h / 2;
            m_rect[i].height = h;
        }
    }
    /// <summary>
    /// Each Init adds another event subscription and only this call removes one, so call it once
    /// per Init.
    /// </summary>
    public void Clear()
    {
        PBN_System.OnDidDeviceOrientationChanged -= OnDidDeviceOrientationChanged;
    }
    public void Init(float letterBoxWidth)
    {
        PBN_System.OnDidDeviceOrientationChanged += OnDidDeviceOrientationChanged;
        // TouchProcess indexes m_state by lane, so m_nMaxKeyNum must be at least m_touch.Length;
        // m_size must be at least as long as m_touch.
        m_state = new eINPUTSTATE[m_nMaxKeyNum];
        nLength = m_state.Length;
        for (i = 0; i < nLength; i++)
        {
            m_state[i] = eINPUTSTATE.STATE_NONE;
        }
        m_rect = new Rect[m_touch.Length];
        m_bPause = false;
        // Touch is forced here, so a keyboard m_type set in the inspector has to be set again
        // after Init.
        m_type = eINPUTTYPE.TYPE_TOUCH;
        
        float w = 0.0f;
        float h = 0.0f;
        float temp = 0.0f;
        nLength = m_touch.Length;
        for (i = 0; i < nLength; i++)
        {
            w = Mathf.Round(m_size[i].x * EZCamera.m_CameraScale);
            h = Mathf.Round(m_size[i].y * EZCamera.m_CameraScale);


            if (Camera.main.aspect > 1.0f)
            {
                w = Mathf.Round(m_size[i].y * EZCamera.m_CameraScale);
                h = Mathf.Round(m_size[i].x * EZCamera.m_CameraScale);
            }

            if (m_UsePerspective == true)
            {
                temp = h;
                h = w;
                w = temp;
            }

            Vector3 pos = Camera.mainCamera.WorldToScreenPoint(m_touch[i].transform.position);

            // The outer lanes stretch into the letterbox: with pos.x 100, w 60 and letterBoxWidth
            // 20, lane 0 spans 50 to 130 and the last lane spans 70 to 150. With a single lane,
            // only the left side is widened.
            if (i == 0)
            {
                m_rect[i].x = pos.x - w / 2 - letterBoxWidth;
                m_rect[i].width = w + letterBoxWidth;
            }
            else if (i == nLength - 1)
            {
                m_rect[i].x = pos.x - w / 2;
                m_rect[i].width = w + letterBoxWidth;
            }
            else
            {
                m_rect[i].x = pos.x - w / 2;
                m_rect[i].width = w;
            }

            m_rect[i].y = pos.y - h / 2;
            m_rect[i].height = h;
        }
    }
	// Update is called once per frame
	protected void Update () 
    {
        // Does nothing until Init allocates m_state; while paused, every lane keeps its last
        // state.
        if (m_state == null) return;
        if (m_bPause == true) return;
        switch (m_type)
        {
            case eINPUTTYPE.TYPE_KEYBOARD: KeyboardProcess(); break;
            case eINPUTTYPE.TYPE_TOUCH: TouchProcess(); break;
        }
    }

    void TouchProcess()
    {
        touches = Input.touches;

        maxTouch = touches.Length;

        // Touches beyond the fifth are dropped because the buffers hold five.
        for (i = 0; i < maxTouch; i++)
        {
            if (i >= 5)
            {
                maxTouch = 5;
                break;
            }
            touchPos[i] = touches[i].position;
            touchState[i] = touches[i].phase;
        }
        nLength = m_rect.Length;

        for (k = 0; k < nLength; k++)
        {
            bResult = false;
            for (i = 0; i < maxTouch; i++)
            {
                // Ended and Canceled touches don't count, so a finger lifted this frame already
                // reads as released.
                if (touchState[i] == TouchPhase.Canceled 
                    || touchState[i] == TouchPhase.Ended) continue;
                // The comparisons are strict, so a touch exactly on a rectangle edge misses.
                if (m_rect[k].x < touchPos[i].x 
                    && m_rect[k].x + m_rect[k].width > touchPos[i].x
                    && m_rect[k].y < touchPos[i].y 
                    && m_rect[k].y + m_rect[k].height > touchPos[i].y)
                {
                    bResult = true;
                    break;
                }
            }

            // NONE becomes DOWN on a hit, DOWN or PRESS becomes UP on a miss, DOWN becomes PRESS
            // while held, and UP becomes NONE once released. An UP lane that is touched again
            // stays UP until a frame without a hit.
            if (m_state[k] == eINPUTSTATE.STATE_NONE 
                && bResult == true)
            {
                m_state[k] = eINPUTSTATE.STATE_DOWN;
            }
            else if ((m_state[k] == eINPUTSTATE.STATE_PRESS 
                    || m_state[k] == eINPUTSTATE.STATE_DOWN)
                    && bResult == false)
            {
                m_state[k] = eINPUTSTATE.STATE_UP;
            }
            else if ((m_state[k] == eINPUTSTATE.STATE_DOWN 
                    || m_state[k] == eINPUTSTATE.STATE_PRESS)
                && bResult == true)
            {
                m_state[k] = eINPUTSTATE.STATE_PRESS;
            }
            else if (m_state[k] == eINPUTSTATE.STATE_UP
                    && bResult == false)
            {
                m_state[k] = eINPUTSTATE.STATE_NONE;
            }
        }
        touches = null;
    }

    /// <summary>
    /// Checked on even frames only. The squared magnitude is compared, so m_fShakePower is a
    /// squared threshold: 4 trips above magnitude 2.
    /// </summary>
    public bool IsShake()
    {
        if (Time.frameCount % 2 == 0)
        {
            if (Input.acceleration.sqrMagnitude > m_fShakePower) return true;
        }
        return false;
    }

    public bool IsItem()
    {
        return false;
    }

    

	/// <summary>
	/// Polls buttons named KeyChannel, the 1-based lane and the key count, so lane 0 of seven reads
	/// KeyChannel1_7; these buttons must exist in the Input Manager. Held when previously NONE
	/// gives DOWN, held otherwise gives PRESS, released this frame gives UP, and anything else
	/// gives NONE.
	/// </summary>
	void KeyboardProcess()
	{
        string s = "KeyChannel";
		for (i = 1; i < m_nMaxKeyNum+1; i++)
		{
			if( m_state[i-1] == eINPUTSTATE.STATE_NONE 
                && Input.GetButton(s + i.ToString() + "_" + m_nMaxKeyNum) == true )
			{
				m_state[i-1] = eINPUTSTATE.STATE_DOWN;
			}
			else if( Input.GetButton(s + i.ToString() + "_" + m_nMaxKeyNum) == true )
			{
				m_state[i-1] = eINPUTSTATE.STATE_PRESS;
			}
			else if( Input.GetButtonUp(s + i.ToString() + "_" + m_nMaxKeyNum) == true )
			{
				m_state[i-1] = eINPUTSTATE.STATE_UP;
			}
			else
			{
				m_state[i-1] = eINPUTSTATE.STATE_NONE;
			}
		}
	}

    /// <summary>
    /// Projects each rectangle's corners back to world space at depth 0.5, moves them to the lane
    /// object's z and draws the outline; m_touch must be at least as long as m_rect.
    /// </summary>
    void OnDrawGizmos()
    {
        if (m_drawGizmos == true && m_rect != null)
        {
            for (i = 0; i < m_rect.Length; i++)
            {
                if (m_touch != null)
                {
                    Vector3 vLU = Camera.mainCamera.ScreenToWorldPoint(new Vector3(m_rect[i].x, m_rect[i].y, 0.5f));
                    vLU.z = m_touch[i].transform.position.z;
                    Vector3 vRU = Camera.mainCamera.ScreenToWorldPoint(new Vector3(m_rect[i].x + m_rect[i].width, m_rect[i].y, 0.5f));
                    vRU.z = m_touch[i].transform.position.z;

                    Vector3 vLD = Camera.mainCamera.ScreenToWorldPoint(new Vector3(m_rect[i].x, m_rect[i].y + m_rect[i].height, 0.5f));
                    vLD.z = m_touch[i].transform.position.z;


                    Vector3 vRD = Camera.mainCamera.ScreenToWorldPoint(new Vector3(m_rect[i].x + m_rect[i].width, m_rect[i].y + m_rect[i].height, 0.5f));
                    vRD.z = m_touch[i].transform.position.z;

                    Gizmos.DrawLine(vLU, vRU);
                    Gizmos.DrawLine(vLD, vRD);
                    Gizmos.DrawLine(vLU, vLD);
                    Gizmos.DrawLine(vRU, vRD);
                    
                }
            }
        }
    }

    //---------------------------------------------------------------------
    static Vector2[] touchPos = new Vector2[5];
    
    /// <summary>
    /// Number of valid entries in touchPos and touchState this frame, at most five.
    /// </summary>
    static int maxTouch = 0;
    static TouchPhase[] touchState = new TouchPhase[5];
    Touch[] touches;
    int nLength;
    int nLength2;
    /// <summary>
    /// Shared loop counters; a method must not call another method that uses them from inside its
    /// own loop.
    /// </summary>
    static int i = 0;
    static int k = 0;
    bool bResult = false;
}

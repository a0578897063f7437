/*
 * Edits the judgment timing offset in milliseconds and previews it by moving a marker relative to
 * the note renderer's check line. Update runs Init whenever m_init is false; Init loads the saved
 * offset, places both markers and wires the buttons, and Done and Cancel clear m_init so the next
 * frame reloads. The Up and Down buttons change m_modifyTime within -1000 to 1000 and call
 * UpdateUI. Only Done writes the value back to GlobalData and shifts the playing sound time.
 */
using UnityEngine;

public class SyncController : UnityBehaviour {

    public delegate void delegatePopupClose();

    public UIButton m_UpBtn;
    public UIButton m_DownBtn;
    public UIButton m_DoneBtn;
    public UIButton m_ResetBtn;
    public UIButton m_CancelBtn;

    public FT_Text m_text;

    public Transform m_checkModifiedPos;
    public Transform m_checkPos;
    
    private float m_maxGrid;
    /// <summary>
    /// Working offset in whole milliseconds, truncated from the saved seconds value.
    /// </summary>
    private int m_modifyTime; //minisecond.
    private float m_bpm;
    private bool m_init = false;
    /// <summary>
    /// Hold accumulator shared by both step buttons; it is reset only on tap or release.
    /// </summary>
    private float m_direction;

    private delegatePopupClose OnCloseHandler = null;
    /// <summary>
    /// Shared by both buttons; set on press and cleared on tap or release.
    /// </summary>
    private bool bPress = false;

    public delegatePopupClose CloseHandler { set { OnCloseHandler = value; } }

    void Update ()
    {
	    if(!m_init)
        {
            m_init = true;
            Init();
        }
	}
    public void Init()
    {
        NoteManager.Ptr.SetSpeed(GlobalData.Instance.OptionSpeed);

        m_maxGrid = NoteManager.Ptr.MaxGrid;
        m_bpm = NoteManager.Ptr.BPM.BPM;

        // Truncation to int drops sub-millisecond parts, so 0.0456 s becomes 45.
        m_modifyTime = (int)(GlobalData.Instance.ModifyJudgmentTime * 1000.0f);

        // The marker offset in screen units is BPM times the seconds away from defaultSync,
        // divided by MaxGrid and scaled by lane height. For example, BPM 120, 0.05 s, MaxGrid 192
        // and height 600 give 120*0.05/192*600 = 18.75.
        float posChanged = m_bpm * ((m_modifyTime * 0.001f) - GlobalData.defaultSync); //minisecon.
        posChanged /= m_maxGrid;
        posChanged *= NoteRenderer.Ptr.Height[0];
        Vector3 checkPos = Vector3.zero;

        // In portrait the marker moves up along y; in landscape it moves left along x.
        if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.Portrait)
        {
            checkPos.Set(0, NoteRenderer.Ptr.m_checkLine[0].position.y, m_checkModifiedPos.position.z);
            checkPos.Set(checkPos.x, checkPos.y + posChanged, checkPos.z);
        }
        else
        {
            checkPos.Set(NoteRenderer.Ptr.m_checkLine[0].position.x, 0, m_checkModifiedPos.position.z);
            checkPos.Set(checkPos.x - posChanged, checkPos.y, checkPos.z);
        }
        
        // m_checkPos keeps the position from when the editor opened, while UpdateUI moves only
        // m_checkModifiedPos.
        m_checkPos.position = checkPos;
        
        m_checkModifiedPos.position = checkPos;
        int defaultTime = (int)(GlobalData.defaultSync * 1000);
        // The label shows the offset relative to defaultSync, so the default reads 0 ms.
        m_text.SetText(string.Format("{0} ms", m_modifyTime-defaultTime));
        
        m_UpBtn.SetInputDelegate(OnUpBtnDown);
        m_DownBtn.SetInputDelegate(OnDownBtnDown);

        m_DoneBtn.SetValueChangedDelegate(OnDoneBtnDown);
        m_ResetBtn.SetValueChangedDelegate(OnResetBtnDown);
        m_CancelBtn.SetValueChangedDelegate(OnCancelBtnDown);
    }

    void OnDoneBtnDown(IUIObject obj)
    {
        // dt must be taken before the saved value is overwritten. For example, a saved 0.030 s and
        // a new 45 ms give dt 0.015 s, which goes to AddMainSoundTime after the check line is
        // reset.
        float dt = (m_modifyTime * 0.001f) - GlobalData.Instance.ModifyJudgmentTime;

        Debug.Log("dt - " + dt);
        GlobalData.Instance.ModifyJudgmentTime = (float)m_modifyTime * 0.001f;
        Debug.Log("GlobalData.Instance.ModifyJudgmentTime - " + GlobalData.Instance.ModifyJudgmentTime);
        if (OnCloseHandler != null)
        {
            OnCloseHandler();
        }

        NoteManager.Ptr.InitCheckLine();
        NoteManager.Ptr.AddMainSoundTime(dt);
        
        m_init = false;
    }

    void OnResetBtnDown(IUIObject obj)
    {
        // Changes only the working value; nothing is saved until Done.
        m_modifyTime = (int)(GlobalData.defaultSync * 1000);

        UpdateUI();
        
    }

    void OnCancelBtnDown(IUIObject obj)
    {
        // Discards edits by reloading the saved value.
        m_modifyTime = (int)(GlobalData.Instance.ModifyJudgmentTime * 1000);

        if (OnCloseHandler != null)
            OnCloseHandler();

        m_init = false;
    }
    
    void UpdateUI()
    {
        float posChanged = m_bpm * ((m_modifyTime * 0.001f) - GlobalData.defaultSync); //minisecon.
        posChanged /= m_maxGrid;
        posChanged *= NoteRenderer.Ptr.Height[0];
        Vector3 checkPos = Vector3.zero;

        if (GlobalData.Instance.g_NativeOrientation == ScreenOrientation.Portrait)
        {
            checkPos.Set(0, NoteRenderer.Ptr.m_checkLine[0].position.y, m_checkModifiedPos.position.z);
            checkPos.Set(checkPos.x, checkPos.y + posChanged, checkPos.z);
        }
        else
        {
            checkPos.Set(NoteRenderer.Ptr.m_checkLine[0].position.x, 0, m_checkModifiedPos.position.z);
            checkPos.Set(checkPos.x - posChanged, checkPos.y, checkPos.z);
        }
        m_checkModifiedPos.position = checkPos;
    
        int defaultTime = (int)(GlobalData.defaultSync * 1000);
        m_text.SetText(string.Format("{0} ms", m_modifyTime - defaultTime));
    }


    /// <summary>
    /// A PRESS steps +1 ms at once. While held, other pointer events add 20 times deltaTime to
    /// m_direction; once it passes 10, about 0.5 s of accumulated frame time, each further such
    /// event steps another 1 ms until a release resets it.
    /// </summary>
    void OnUpBtnDown(ref POINTER_INFO ptr)
    {
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            bPress = true;
            m_modifyTime++;
            if (m_modifyTime > 1000)
                m_modifyTime = 1000;

            UpdateUI();
        }
        else if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE )
        {
            m_direction = 0;
            bPress = false;
        }
        else
        {
            if(bPress)
            {
                m_direction += 20.0f * Time.deltaTime;
                if (m_direction > 10)
                {
                    m_modifyTime++;
                    if (m_modifyTime > 1000)
                        m_modifyTime = 1000;

                    UpdateUI();
                }
            }
        }
    }
    /// <summary>
    /// Mirrors OnUpBtnDown: steps -1 ms, clamped at -1000, with m_direction counting down past -10.
    /// </summary>
    void OnDownBtnDown(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            m_modifyTime--;
            if (m_modifyTime < -1000)
                m_modifyTime = -1000;

            UpdateUI();
            bPress = true;
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            m_direction = 0;
            bPress = false;
        }
        else
        {
            if (bPress)
            {
                m_direction -= 20.0f * Time.deltaTime;
                if(m_direction < -10)
                {
                    m_modifyTime--;
                    if (m_modifyTime < -1000)
                        m_modifyTime = -1000;

                    UpdateUI();
                }
            }
        }
    }
}

/*
 * Wraps a button as a text input. A click opens the shared PBN_KeyboardHelper keyboard with the
 * current text, and typed text comes back through internal handlers that store it, show it in
 * m_Text and forward it to the caller's input handler. Init sizes the button, clips the label,
 * stores the handlers and closes the keyboard. Check and isValid defer to an optional
 * TextfieldValidChecker according to checkerType.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class TextFieldControl : UnityBehaviour 
{
    public TextfieldValidChecker checker;
    public TextfieldValidChecker.ValidType checkerType;
    public FT_Text m_Text;
    string mText = string.Empty;
    float mWidth;
    float mHeight;
    private bool m_bPassword = false;
    private delegateOnShow mOnShowHandler;
    private delegateOnInput mOnInputHandler;
    
    public delegate void delegateOnInput(string text);
    public delegate void delegateOnShow(bool show, bool isCanceled);

    /// <summary>
    /// With no checker, or with type None, the field counts as valid.
    /// </summary>
    public bool isValid()
    {
        if (checker == null)
            return true;

        if (checkerType == TextfieldValidChecker.ValidType.None)
            return true;

        return checker.isValid();
    }

    protected override void DoStart()
    {
        Check();
    }

    protected override void DoAwake()
    {
        UIButton button = base.gameObject.GetComponent("UIButton") as UIButton;
        button.SetValueChangedDelegate(OnClicked);
    }

    public void Init(delegateOnShow showHandler, delegateOnInput inputHandler)
    {
        SetText(string.Empty);
        // Width 0 keeps the button's own width, because only positive widths resize it.
        Init(0.0f, showHandler, inputHandler);
    }

    public void Init(float width, delegateOnShow showHandler, delegateOnInput inputHandler)
    {
        UIButton button = base.gameObject.GetComponent("UIButton") as UIButton;

        if (width > 0)
        {
            button.width = width;
            button.CalcSize();
        }

        mWidth = button.width;
        mHeight = button.height;

        // 입력 가능한 텍스트의 크기(40 = 2 * 20)
        float clippingWidth = mWidth - (40.0f * EZCamera.GetPerspectiveScale(m_Text.transform.position.z) * EZCamera.CameraScale);
        // For example, with a button 300 wide and both scale factors 1, the clip spans 260 units,
        // from -130 to 130 around the centre, at full button height.
        Rect3D clipRect = new Rect3D();

        // TopLeft, TopRight, BottomLeft
        clipRect.FromPoints(new Vector3(-clippingWidth * 0.5f,  mHeight * 0.5f),
                            new Vector3(clippingWidth * 0.5f, mHeight * 0.5f),
                            new Vector3(-clippingWidth * 0.5f, -mHeight * 0.5f));

        // The points are built in the button's local space, so transforming them to world makes
        // the clip follow the button's placement and scale.
        clipRect.MultFast(base.transform.localToWorldMatrix);
        m_Text.ClippingRect = clipRect;

        // 입력 창 이벤트 처리 핸들러
        mOnShowHandler = showHandler;
        mOnInputHandler = inputHandler;
        
        // Ends by closing the keyboard and rerunning Check.
        Close();
    }

    /// <summary>
    /// Password and ConfirmPassword types open the keyboard masked; the internal handlers are
    /// registered before it opens.
    /// </summary>
    public void SetFocus()
    {
        if(checkerType == TextfieldValidChecker.ValidType.Password||
            checkerType == TextfieldValidChecker.ValidType.ConfirmPassword)
        {
            m_bPassword = true;
        }
        else
        {
            m_bPassword = false;
        }
        PBN_KeyboardHelper.Instance.SetInputDelegate(OnShowHandlerInternal, OnInputHandlerInternal);
        PBN_KeyboardHelper.Instance.Open(mText, false, m_bPassword);
        PBN_KeyboardHelper.Instance.UpdateNewText(mText);
    }

    public void Close()
    {
        PBN_KeyboardHelper.Instance.Close();
        Check();
    }

    public void SetText(string text)
    {
        mText = text;
        m_Text.SetText(mText);
    }

    public string GetText()
    {
        return mText;
    }

    private void OnClicked(IUIObject obj)
    {
        SetFocus();
        // Clears the keyboard's new text after SetFocus has pushed mText into it.
        PBN_KeyboardHelper.Instance.UpdateNewText(string.Empty);
    }

    private void OnShowHandlerInternal(bool show, bool isCanceled)
    {
        if(mOnShowHandler != null)
        {
            mOnShowHandler(show, isCanceled);
        }
    }

    private void OnInputHandlerInternal(string inputText)
    {
        // Stores the text first, so GetText inside the caller's handler already returns it.
        SetText(inputText);
        if(mOnInputHandler != null)
        {
            mOnInputHandler(inputText);
        }
    }

    /// <summary>
    /// Type None hides the checker object; otherwise the checker receives the label's set text by
    /// ref and may change it.
    /// </summary>
    public void Check()
    {
        if (checker != null)
        {
            if (checkerType == TextfieldValidChecker.ValidType.None)
                checker.gameObject.SetActiveRecursively(false);
            else
            {
                checker.Check(checkerType, ref m_Text.m_SettedText);
            }
        }
    }
}

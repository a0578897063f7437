/*
 * Base for popup content: it wires its listed UIButtons to one click handler, which reports the
 * clicked button's array index to a subclass hook and to the handler given in Init. Closing rules
 * come from CloseWhenButtonClicked together with preventCloseUIButtonObjects, and the title and
 * parameter fields are stored for subclasses and the host.
 */
using UnityEngine;

//! 팝업에 필요한 이벤트, 제어클래스

public class PopupBase : UnityBehaviour {
    #region public field

	protected enum EditInput {none, id, password, passwordConfirm, email};

    public delegate void delegateOnClicked(int index);
    public string m_clickSoundName;

    protected delegateOnClicked mOnClickedHandler = null;

    protected GameObject mParent = null;

    /// <summary>
    /// Order matters: a button's position in this array is the index reported to handlers and
    /// tested by isCloseWhenClicked.
    /// </summary>
    public UIButton[] UIButtonObjects = new UIButton[0];

    public bool CloseWhenButtonClicked = true;

    /// <summary>
    /// A button listed here, which must also appear in UIButtonObjects to match, does not close the
    /// popup when clicked.
    /// </summary>
    public UIButton[] preventCloseUIButtonObjects = new UIButton[0];

    protected string mTitle = string.Empty;
    protected bool mShowTitle = true;
    protected object[] mParams = null;

    #endregion
    #region public method

    /// <summary>
    /// Returns null unless overridden; PopupBackground passes the result to its data notify
    /// handler.
    /// </summary>
    public virtual object[] getParams()
    {
        Debug.Log("[PopupBase] getParams");
        return null;
    }

    public GameObject	Parent {
        get
        {
			return mParent;	
		}
        
        set {
			mParent = value;
		}
	}
    public virtual void  Init(delegateOnClicked handler)
    {
        mOnClickedHandler = handler;
    }
    public     void      SetParam(object[] param)
    {
        mParams = param;
    }
    public     bool      IsShowTitle()
    {
        return mShowTitle;
    }
    public     string    GetTitle()
    {
        return mTitle;
    }
    public     void      SetTitle(string title)
    {
        mTitle = title;
    }
    #endregion
    #region unity function

    //! Contents UI 이벤트 처리
    protected override void DoStart()
    {
        for (int index = 0; index < UIButtonObjects.Length; index++)
        {
            // Empty slots are skipped, so they keep their index but never report clicks.
            if (UIButtonObjects[index] == null)
                continue;

            UIButtonObjects[index].SetValueChangedDelegate(OnClicked);
        }
    }

    #endregion
    #region event handler

    void OnClicked(IUIObject obj)
    {
        for (int index = 0; index < UIButtonObjects.Length; index++)
        {
            // Matches by reference, and the subclass hook runs before the external handler.
            if (obj == UIButtonObjects[index])
            {
                //! click sound
                if (m_clickSoundName != string.Empty)
                    PB_Audio.PlaySound(m_clickSoundName);

                OnContentClicked(index);

                if (mOnClickedHandler != null)
                    mOnClickedHandler(index);

                break;
            }
        }
    }

    public virtual void UpdateParam(params object[] _Params)
    {
    }

    protected virtual void OnContentClicked(int index)
    {
    }
    public virtual void DoVisible()
    {
    }

    public bool isCloseWhenClicked(int index)
    {
        IUIObject obj = UIButtonObjects[index];
        // An empty prevent list means every button closes. For example, if the list holds one
        // entry equal to UIButtonObjects[2], index 2 returns false and every other index returns
        // true.
        if (preventCloseUIButtonObjects.Length == 0)
            return true;

        for (int i = 0; i < preventCloseUIButtonObjects.Length; i++)
        {
            if (obj == preventCloseUIButtonObjects[i])
                return false;
        }

        return true;
    }
    #endregion
}

/*
 * Base component for one album tile on a page. Init wires the UIButton's input and click delegates
 * and stores the music info, page number and selection callback. A click counts only when the
 * latest input was a tap. If an EZButtonEffect is present, the button is disabled while its
 * highlight plays, and the selection callback fires with the tile's local position when the
 * highlight ends; without the effect, only OnClick runs. Image work goes through the ImageLoader.
 * The atlas material is applied at most once, until Init or Close resets the flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlbumBase : UnityBehaviour {

    public delegate void delegateOnSelected(AddMusicInfo _infMusic, Vector3 position);
    protected delegateOnSelected mOnSelectedHandler = null;

    protected UIButton mButton;
    public ImageLoader m_ImageLoader;

    protected AddMusicInfo mMusicInfo;
    protected int mPage;
    protected bool mIsSetAtlas;
    protected bool mIsClickEnable;


    /// <summary>
    /// mButton must be a UIButton on the same GameObject; the delegates are set on it here.
    /// </summary>
    virtual public void Init(int _nPage, AddMusicInfo _lstMusicInfo, delegateOnSelected selectedHandler) {

        mIsSetAtlas = false;

        mButton = gameObject.GetComponent<UIButton>();
        mButton.SetValueChangedDelegate(OnClicked);
        mButton.SetInputDelegate(OnInputHandler);

        mOnSelectedHandler = selectedHandler;

        mMusicInfo = _lstMusicInfo;
        mPage = _nPage;
    }

    public string GetKey() {
        return m_ImageLoader.GetKey();
    }

    public DownloadData.DATA_TYPE GetImageType() {
        return m_ImageLoader.GetImageType();
    }

    virtual public void Close() {
        mIsSetAtlas = false;

        mOnSelectedHandler = null;

        mPage = 0;
    }

    public int GetPage(){ return mPage; }

    #region EVENT DELEGATE HANDLER
    private void OnClicked(IUIObject obj) {
        if (!mIsClickEnable)
            return;

        EZButtonEffect effect = gameObject.GetComponent<EZButtonEffect>();
        if (effect != null) {
            mButton.controlIsEnabled = false;
            // Re-enabling the button and notifying the selection handler both wait for
            // OnHighlighted with isBeginEnd false.
            effect.BeginHighlight(OnHighlighted, new object[0]);
        }

        OnClick();
    }

    protected virtual void OnClick() { 
    }

    private void OnHighlighted(bool isBeginEnd, object[] param) {
        if (!isBeginEnd) {
            mButton.controlIsEnabled = true;

            if (mOnSelectedHandler != null) {
                mOnSelectedHandler(mMusicInfo, transform.localPosition);
            }
        }
    }
    #endregion

    #region Image Loader
    //! \brief 이미지 로딩 시작
    public void BeginImageDownload() {
        if (mMusicInfo == null)
            return;

        m_ImageLoader.BeginDownload();
    }
    //! \brief 이미지 머티리얼 붙여넣기
    public void SetAtlasMaterial(Material sharedMat, List<ImageCache.PageAtlasData.IMAGE_INFO_DATA> imageInfoList) {

        // The flag is set before the search, so a list with no matching Key still counts as
        // applied. Only the first matching entry is used.
        if (mIsSetAtlas)
            return;

        mIsSetAtlas = true;
        for (int n = 0; n < imageInfoList.Count; n++) {
            if (imageInfoList[n].Key == m_ImageLoader.GetKey()) {
                m_ImageLoader.SetAtlasMaterial(sharedMat, imageInfoList[n].IsImageNone, imageInfoList[n].uvRect);
                break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Reset on every input event, so any non-tap pointer event disables the next OnClicked.
    /// </summary>
    void OnInputHandler(ref POINTER_INFO ptr) {
        if (ptr.isTap) {
            mIsClickEnable = true;
        }
        else {
            mIsClickEnable = false;
        }
    }
}

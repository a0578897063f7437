using UnityEngine;

public class AlbumTitleBar : MonoBehaviour {
    public string m_clickSoundName;
    //! \brief 앨범제목 텍스트 할당
    public FT_Text m_titleName;
    public UIButton m_backBtn;
    //! \brief 앨범커버 할당
    public ImageLoader m_image;
    public delegate void BackButtonClickHandler();
    //! \brief album의 backButton입니다.
    private BackButtonClickHandler m_OnBackBtnClickHandler;

    //! \brief 초기화
    /*!
     *  \param _GetMusicInfo info | 앨범에 들어갈 곡 (커버, 제목이 들어갑니다.)
     *  \param BackButtonClickHandler | album에 이전로 돌아가는 버튼 델리게이트
     */
    public void Init(_GetMusicInfo info, BackButtonClickHandler onBackBtnClickHandler)
    {
        m_OnBackBtnClickHandler = onBackBtnClickHandler;

        if (info.album_artist_name != null)
        {
            m_titleName.SetText(info.album_artist_name);
        }

        if (m_image != null && info.album_asset_idx != null)
        {
            m_image.SetImage(info.album_asset_idx, DownloadData.DATA_TYPE.Thumbnail);
            m_image.BeginDownload();
        }
        else if (m_image != null) {
            m_image.Close();
        }
        m_backBtn.SetValueChangedDelegate(OnBackBtnClick);
    }

    //! \brief 백버튼 클릭 이벤트 함수
    void OnBackBtnClick(IUIObject obj)
    {
        PB_Audio.PlaySound(m_clickSoundName);
        if (m_OnBackBtnClickHandler != null)
        {
            m_OnBackBtnClickHandler();
        }
    }

}

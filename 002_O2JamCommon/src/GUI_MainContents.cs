/*
 * Drives the MainContents screen through its ContentsControl. Before activation it picks the
 * content to show, unloads whichever MainContents material set (normal or Christmas) is not in use
 * and builds that content. After activation it starts the content, and on deactivation it closes
 * it, passing true when the next GUI is GamePlay.
 */
using UnityEngine;


public class GUI_MainContents : GUIBehaviour
{
    public ContentsControl m_ContentsControl;

    public override void DoInit()
    {
        m_ContentsControl.DoInit();
    }

    public override int GetGUIType()
    {
        return (int)GlobalEnum.GUIType.MainContents;
    }

    protected override void PreActivation()
    {
        // 컨텐츠를 직접 실행했을 경우
        if (GlobalData.Instance.g_ActiveContents == GlobalEnum.ContentsSub.None)
        {
            // A content chosen beforehand, as ActiveStoreGUI does, is kept; only None is replaced
            // with the default for the selected home tab.
            GlobalData.Instance.g_ActiveContents = GetDefaultContents();
        }

        // 크리스마스 메인에 진입하면 일반 리소스 언로드
        if( GlobalData.Instance.m_bChristmas )
            O2Singleton<MaterialManager>.Ptr.UnLoad( GlobalEnum.SubMaterialType.MainContents, true );
        else
            O2Singleton<MaterialManager>.Ptr.UnLoad( GlobalEnum.SubMaterialType.Christmas_MainContents, true );

        // Runs before base.PreActivation, so the content is built before the base activation
        // steps.
        m_ContentsControl.InitContents(GlobalData.Instance.g_ActiveContents);

        base.PreActivation();
    }

    protected override void PostActivation()
    {
        base.PostActivation();
        m_ContentsControl.ContentsActive();
    }

    /// <summary>
    /// Going to GamePlay always passes true to Close; any other target passes the inverse of
    /// OptionImage.
    /// </summary>
    public override void Deactivation(delegateDeactiveComplete handler, int nextActiveGUI, bool showSplash)
    {
        if (nextActiveGUI == (int)GlobalEnum.GUIType.GamePlay)
        {
            m_ContentsControl.Close(true);
        }
        else
        {
            m_ContentsControl.Close(!GlobalData.Instance.OptionImage);
        }
        base.Deactivation(handler, nextActiveGUI, showSplash);
    }

    /// <summary>
    /// Start and MyAlbum both open MusicSelect; Promotion, Notice, UpdateIssue and any unlisted tab
    /// give None.
    /// </summary>
    GlobalEnum.ContentsSub GetDefaultContents()
    {
        switch (GlobalData.Instance.g_SelectedHome)
        {
            case GlobalEnum.HomeSub.Start:
            case GlobalEnum.HomeSub.MyAlbum:
                return GlobalEnum.ContentsSub.MusicSelect;

            case GlobalEnum.HomeSub.MyInfo:
                return GlobalEnum.ContentsSub.MyInfo;

            case GlobalEnum.HomeSub.Option:
                return GlobalEnum.ContentsSub.Option;

            case GlobalEnum.HomeSub.Store:
                return GlobalEnum.ContentsSub.Store;

            case GlobalEnum.HomeSub.Promotion:
            case GlobalEnum.HomeSub.Notice:
            case GlobalEnum.HomeSub.UpdateIssue:
                return GlobalEnum.ContentsSub.None;
        }
        return GlobalEnum.ContentsSub.None;
    }
}

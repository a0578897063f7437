/*
 * Fills the point and gem buttons from the shared shop lists and slides one of two root objects,
 * points or gems, in or out of view. UpdateCoinInfo fills buttons in list order, hides the spare
 * ones and leaves the panel inactive. ScreenInOut shows the chosen root and animates it.
 * mDefPosition, captured by Init or by a slide-in, is the rest position the animations use and
 * that a slide-out restores.
 */
using UnityEngine;

public class StoreCoin : ContentsPanelBase
{
    public StoreButton[] m_CoinBtn;
    public StoreButton[] m_GemBtn;

    public GameObject m_gemRootObject;
    public GameObject m_pointRootObject;

    protected delegateAnimationEnd mOnAnimEndHandler;

    public delegate void delegateAnimationEnd(bool bActive);

    /// <summary>
    /// Must run before the first ScreenInOut with a handler, which uses mDefPosition without
    /// recapturing it.
    /// </summary>
    public void Init()
    {
        mDefPosition = transform.position;
    }

    /// <summary>
    /// Points come from shopCashPointList filtered to Coin entries, gems from shopCashGemList
    /// filtered to Gem entries. Each loop stops once its buttons run out.
    /// </summary>
    public void UpdateCoinInfo()
    {
        int arrPos = 0;
        int coinPos = 0;
        ShopCashItem data = null;

        // 포인트 정보 업뎃
        for (arrPos = 0; arrPos < BRIVONOR.Singleton<NetworkData>.Instance.shopCashPointList.Count; arrPos++)
        {
            if (m_CoinBtn.Length <= coinPos)
                break;

            data = (ShopCashItem)BRIVONOR.Singleton<NetworkData>.Instance.shopCashPointList[arrPos];
            if (data.type == ShopCashItemType.Coin)
            {
                m_CoinBtn[coinPos].gameObject.SetActiveRecursively(true);
                m_CoinBtn[coinPos].UpdateInfo(data.product_id, data.price, data.data, data.event_data);
                ++coinPos;
            }
        }

        // 버튼이 남는 경우 숨김
        if (m_CoinBtn.Length > coinPos)
        {
            for (; coinPos < m_CoinBtn.Length; coinPos++)
            {
                m_CoinBtn[coinPos].gameObject.SetActiveRecursively(false);
            }
        }

        int gemPos = 0;

        coinPos = 0;

        // 젬 정보 업뎃
        for (arrPos = 0; arrPos < BRIVONOR.Singleton<NetworkData>.Instance.shopCashGemList.Count; arrPos++)
        {
            if (m_GemBtn.Length <= gemPos)
                break;

            data = (ShopCashItem)BRIVONOR.Singleton<NetworkData>.Instance.shopCashGemList[arrPos];
            if (data.type == ShopCashItemType.Gem)
            {
                m_GemBtn[gemPos].UpdateInfo(data.product_id, data.price, data.data, data.event_data);
                ++gemPos;
            }
        }

        // 버튼이 남는 경우 숨김
        if (m_GemBtn.Length > gemPos)
        {
            for (; gemPos < m_GemBtn.Length; gemPos++)
            {
                m_GemBtn[gemPos].gameObject.SetActiveRecursively(false);
            }
        }

        // The panel is left inactive once its buttons are filled.
        gameObject.SetActiveRecursively(false);
    }

    public void close()
    {

    }

    /// <summary>
    /// In this overload only the point root moves. Sliding out hides both roots first. The distance
    /// is one CONTENT_SIZE.
    /// </summary>
    public void ScreenInOut(bool screenIn, bool bLeft, delegateAnimationEnd animEndHandler)
    {
        mOnAnimEndHandler = animEndHandler;

        EZAnimation.CompletionDelegate onAnimEnd = null;

        if (screenIn)
        {
            m_pointRootObject.SetActiveRecursively(true);
            m_gemRootObject.SetActiveRecursively(false);

            onAnimEnd = OnActiveAnimEnd;
        }
        else
        {
            m_pointRootObject.SetActiveRecursively(false);
            m_gemRootObject.SetActiveRecursively(false);

            onAnimEnd = OnDeactiveAnimEnd;
        }

        // In portrait the slide runs along the first direction argument, in landscape along the
        // second. bLeft picks -1 or 1.
        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
        {
            AnimateScreenInOut.Do(m_pointRootObject, bLeft ? -1f : 1f, 0, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.QuintInOut), 0.3f, 0f, null, onAnimEnd);
        }
        else
        {
            AnimateScreenInOut.Do(m_pointRootObject, 0, bLeft ? -1f : 1f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.QuintInOut), 0.3f, 0f, null, onAnimEnd);
        }
    }

    /// <summary>
    /// Picks the root by submenu: STOREPOINTGEM_Point slides the point root, and any other value
    /// slides the gem root, hiding the other. The distance is twice CONTENT_SIZE.
    /// </summary>
    public void ScreenInOut(bool screenIn, bool bLeft, GlobalEnum.SubMenus eSubMenu)
    {
        EZAnimation.CompletionDelegate onAnimEnd = null;
        if (screenIn == true)
        {
            onAnimEnd = OnActiveAnimEnd;

            // Recaptured on each slide-in, so the current place becomes the rest position.
            mDefPosition = transform.position;
        }
        else
        {
            onAnimEnd = OnDeactiveAnimEnd;
        }

        GameObject rootObject = null;
        if (eSubMenu == GlobalEnum.SubMenus.STOREPOINTGEM_Point)
        {
            rootObject = m_pointRootObject;
            m_gemRootObject.SetActiveRecursively(false);
        }
        else
        {
            rootObject = m_gemRootObject;
            m_pointRootObject.SetActiveRecursively(false);
        }

        rootObject.SetActiveRecursively(screenIn);

        if (GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
        {
            AnimateScreenInOut.Do(rootObject, bLeft ? -1f : 1f, 0, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE*2, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.QuintInOut), 0.3f, 0f, null, onAnimEnd);
        }
        else
        {
            AnimateScreenInOut.Do(rootObject, 0, bLeft ? -1f : 1f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE*2, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.QuintInOut), 0.3f, 0f, null, onAnimEnd);
        }
    }

    void OnActiveAnimEnd(EZAnimation anim)
    {
    }

    /// <summary>
    /// Puts the panel back at the saved rest position for the next slide-in.
    /// </summary>
    void OnDeactiveAnimEnd(EZAnimation anim)
    {
        transform.position = mDefPosition;
    }
}

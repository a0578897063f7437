/*
 * Fills the cash store's buttons from the shared shop list and hides the buttons left over.
 */
using UnityEngine;

public class StoreCash : ContentsPanelBase {

    public StoreButton[] m_CashBtn;

    public void UpdateCashInfo() 
    {
        // 캐시 정보 업뎃
        int arrPos = 0;
        int cashPos = 0;

        // Walks the whole list in order, taking only Cash entries. For example, five entries with
        // three Cash and four buttons fill buttons 0–2, and the loop below hides button 3.
        for (arrPos = 0; arrPos < BRIVONOR.Singleton<NetworkData>.Instance.shopCashPointList.Count; arrPos++)
        {
            if (m_CashBtn.Length <= cashPos)
                break;

            ShopCashItem data = BRIVONOR.Singleton<NetworkData>.Instance.shopCashPointList[arrPos];

            if (data.type == ShopCashItemType.Cash)
            {
                m_CashBtn[cashPos].gameObject.SetActiveRecursively(true);
                m_CashBtn[cashPos].UpdateInfo(data.product_id, data.price, data.data, data.event_data);
                ++cashPos;
            }
        }

        // 버튼이 남는 경우 숨김
        if (m_CashBtn.Length > cashPos)
        {
            for (; cashPos < m_CashBtn.Length; cashPos++)
            {
                Debug.Log("k - " + cashPos);
                m_CashBtn[cashPos].gameObject.SetActiveRecursively(false);
            }
        }

    }

    public void Close() { }
}

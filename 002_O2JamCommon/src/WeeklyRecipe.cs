/*
 * Manages a scrolling list of recipe entries that slides on and off the screen. Init loads the
 * entry prefab, finds the scroll list and records the resting position once; it must run before
 * AddItem. ScreenInOut starts a spring slide. Sliding out ends by deactivating the object,
 * returning it to the resting position and emptying the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeeklyRecipe : UnityBehaviour
{
	#region 
	/// <summary>
	/// Folder prefix placed before m_itemPrefabName when the entry prefab is loaded.
	/// </summary>
	public static readonly string		PREFABS_RESOURCE_PATH = "_Prefabs";
	#endregion

	public string			m_itemPrefabName	= string.Empty;
	public ItemSelect		m_select			= null;

    private UIScrollList    m_list      = null;

    private bool            mDefPosInit = false;
    private Vector3         mDefPosition = Vector3.zero;

    private GameObject      m_prefab    = null;     // PackedSprite-Music_FilterItemFrame

    protected override void DoOnDisable()
	{
		base.DoOnDisable();
	}

	protected override void DoOnEnable()
	{
		base.DoOnEnable();
	}

	protected override void DoOnDestroy()
	{
		base.DoOnDestroy();

		m_prefab = null;
	}

	public void Init()
	{
		// The prefab is loaded once and reused on later Init calls until the object is destroyed.
		if (m_prefab == null)
		{
			m_prefab = LocalizeManager.PrefabLoad(PREFABS_RESOURCE_PATH + "/" + m_itemPrefabName);
		}
        m_list = this.gameObject.GetComponent<UIScrollList>();
        // Captured only on the first Init, so an Init made while a slide has moved the list still
        // keeps the original resting spot.
        if(mDefPosInit == false)
        {
            mDefPosInit = true;
            mDefPosition = this.transform.position;
        }
	}

	public void Close()
	{
	}

    //	슬라이드 인 아웃 효과
    public void ScreenInOut(bool screenIn, bool bLeft)
    {
        Debug.Log("ScreenInOut - "+ screenIn + " - " + bLeft);

        EZAnimation.CompletionDelegate ActiveAnimEnd = null;

        if (screenIn)
        {
            gameObject.active = true;
            // On slide-in, the linked selection object is hidden along with its children.
            m_select.gameObject.SetActiveRecursively(false);
            ActiveAnimEnd = OnActiveAnimEnd;
        }
        else
        {
            ActiveAnimEnd = OnDeactiveAnimEnd;
        }

        
        // The direction (-1 for left, 1 for right) goes in the first direction argument in
        // portrait and in the second otherwise; the slide lasts 0.3 s with spring easing.
        if(GlobalData.Instance.CurrentDisplay == ScreenOrientation.Portrait)
        { 
            AnimateScreenInOut.Do(gameObject, (bLeft == true ? -1.0f : 1.0f), 0.0f, screenIn, mDefPosition, ContentsControl.CONTENT_SIZE, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Spring), 0.3f, 0, null, ActiveAnimEnd);
        }
        else
        {
            Debug.Log("bLeft - " + bLeft);
            AnimateScreenInOut.Do(gameObject, 0.0f, (bLeft == true ? -1.0f : 1.0f), screenIn, mDefPosition, ContentsControl.CONTENT_SIZE, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Spring), 0.3f, 0, null, ActiveAnimEnd);
        }
    }

	void OnActiveAnimEnd(EZAnimation anim)
	{
	}

	void OnDeactiveAnimEnd(EZAnimation anim)
    {
        gameObject.SetActiveRecursively(false);
        // Returns to the resting position so the next slide-in starts from the same place.
        gameObject.transform.position = mDefPosition;

        Clear();
    }

	public void AddItem(RecipeData data)
	{
        GameObject newItem = (GameObject)UnityEngine.Object.Instantiate(m_prefab);
        // New entries start at the list's position.
        newItem.transform.position = transform.position;

        // Rescale
        List<GameObject> guiList = new List<GameObject>();
        EZCamera.GetAllGUIObject(newItem.gameObject, ref guiList, false);
        // GUI objects in the new entry are rescaled before CalcSize measures it, and it is
        // measured before the list adds it.
        EZCamera.Rescale(ref guiList);

        UIListItem listItem = newItem.GetComponent<UIListItem>();
        listItem.CalcSize();

        m_list.AddItem(newItem);

		RecipeItem recipe = listItem.GetComponent<RecipeItem>();
		// Every entry shares this list's selection object, and clicks go to OnItemClick.
		recipe.m_select = m_select;
		recipe.Init(data, OnItemClick);
	}

    public void Clear()
	{
		m_list.ClearList(true);
	}

	void OnItemClick(GameObject obj)
	{
	}
}

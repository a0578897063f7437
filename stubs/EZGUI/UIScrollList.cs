// Stands in for the UI sprite library (EZ GUI): UIScrollList, a list that keeps its items in
// order, lays them out one after another (itemSpacing apart along its orientation) and scrolls
// through them: ScrollPosition runs from 0 (first item at the start) to 1 (last item at the end).
// A drag over an item scrolls the list; a tap selects the item, then tells the value-changed
// delegate and scriptWithMethodToInvoke.methodToInvoke (by SendMessage).
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : UnityBehaviour, IUIObject, IUIScrollBase
{
	public enum ORIENTATION
	{
		HORIZONTAL,
		VERTICAL,
	}

	public ORIENTATION orientation = ORIENTATION.VERTICAL;
	public Vector2 viewableArea;
	public float itemSpacing;
	public float dragThreshold = float.NaN;
	/// Method sent to scriptWithMethodToInvoke when an item is tapped.
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	[SerializeField] protected bool m_controlIsEnabled = true;
	protected readonly List<IUIListObject> items = new List<IUIListObject>();
	protected IUIListObject selectedItem;
	protected float scrollPos;
	protected float contentExtent;
	protected IUIContainer container;
	protected EZInputDelegate inputDelegate;
	protected EZValueChangedDelegate changeDelegate;
	protected Vector3 dragStart;
	protected float dragStartPos;
	protected bool dragging;

	public int Count { get { return items.Count; } }

	public IUIListObject SelectedItem { get { return selectedItem; } }

	public float ScrollPosition
	{
		get { return scrollPos; }
		set { ScrollListTo(value); }
	}

	public bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set
		{
			m_controlIsEnabled = value;
			foreach (IUIListObject item in items) item.controlIsEnabled = value;
		}
	}

	public IUIContainer Container { get { return container; } set { container = value; } }
	public float DragThreshold { get { return float.IsNaN(dragThreshold) ? UIManager.instance.dragThreshold : dragThreshold; } }

	public IUIListObject GetItem(int index) { return index >= 0 && index < items.Count ? items[index] : null; }

	/// Adds the list item on the object at the end.
	public void AddItem(GameObject obj)
	{
		IUIListObject item = obj == null ? null : (IUIListObject)obj.GetComponent<UIListItem>() ?? obj.GetComponent<UIListItemContainer>();
		if (item != null) InsertItem(item, items.Count);
	}

	public void InsertItem(IUIListObject item, int index)
	{
		index = Mathf.Clamp(index, 0, items.Count);
		item.SetList(this);
		item.transform.parent = transform;
		item.transform.localRotation = Quaternion.identity;
		item.controlIsEnabled = m_controlIsEnabled;
		items.Insert(index, item);
		RepositionItems();
	}

	/// Instantiates the prefab, adds its list item at the end (or at index) and returns it.
	public IUIListObject CreateItem(GameObject prefab) { return CreateItem(prefab, items.Count); }

	public IUIListObject CreateItem(GameObject prefab, int index)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		IUIListObject item = (IUIListObject)go.GetComponent<UIListItem>() ?? go.GetComponent<UIListItemContainer>();
		if (item == null) { Destroy(go); return null; }
		InsertItem(item, index);
		return item;
	}

	public void RemoveItem(int index, bool destroy)
	{
		if (index < 0 || index >= items.Count) return;
		IUIListObject item = items[index];
		items.RemoveAt(index);
		if (item == selectedItem) selectedItem = null;
		item.SetList(null);
		if (destroy) Destroy(item.gameObject);
		RepositionItems();
	}

	public void ClearList(bool destroy)
	{
		for (int i = items.Count - 1; i >= 0; i--) RemoveItem(i, destroy);
		scrollPos = 0f;
	}

	public void SetSelectedItem(int index)
	{
		selectedItem = GetItem(index);
	}

	// Size of an item along the list's orientation.
	float ItemExtent(IUIListObject item)
	{
		SpriteRoot s = item.gameObject.GetComponent<SpriteRoot>();
		if (s != null) return orientation == ORIENTATION.HORIZONTAL ? s.width : s.height;
		if (item is UIListItemContainer c)
			return orientation == ORIENTATION.HORIZONTAL ? c.BottomRightEdge.x - c.TopLeftEdge.x : c.TopLeftEdge.y - c.BottomRightEdge.y;
		return 0f;
	}

	/// Places the items one after another from the start of the viewable area, moved by the
	/// scroll position.
	public void PositionItems()
	{
		float view = orientation == ORIENTATION.HORIZONTAL ? viewableArea.x : viewableArea.y;
		float overflow = Mathf.Max(0f, contentExtent - view);
		float pos = -view * 0.5f - scrollPos * overflow;
		for (int i = 0; i < items.Count; i++)
		{
			float ext = ItemExtent(items[i]);
			float center = pos + ext * 0.5f;
			items[i].transform.localPosition = orientation == ORIENTATION.HORIZONTAL ? new Vector3(center, 0f, 0f) : new Vector3(0f, -center, 0f);
			pos += ext + itemSpacing;
		}
	}

	public void RepositionItems()
	{
		contentExtent = 0f;
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] is UIListItem li) li.Index = i;
			else if (items[i] is UIListItemContainer c) c.Index = i;
			contentExtent += ItemExtent(items[i]) + (i > 0 ? itemSpacing : 0f);
		}
		PositionItems();
	}

	public void ScrollListTo(float pos)
	{
		scrollPos = Mathf.Clamp01(pos);
		PositionItems();
	}

	/// Scrolls so that the item at index comes to the start of the view.
	public void ScrollToItem(int index, float scrollTime)
	{
		if (items.Count == 0) return;
		index = Mathf.Clamp(index, 0, items.Count - 1);
		float before = 0f;
		for (int i = 0; i < index; i++) before += ItemExtent(items[i]) + itemSpacing;
		float view = orientation == ORIENTATION.HORIZONTAL ? viewableArea.x : viewableArea.y;
		float overflow = contentExtent - view;
		ScrollListTo(overflow > 0f ? before / overflow : 0f);
	}

	// --- input ---

	public void ListDragged(POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled) return;
		if (!dragging)
		{
			dragging = true;
			dragStart = ptr.origPos;
			dragStartPos = scrollPos;
		}
		float view = orientation == ORIENTATION.HORIZONTAL ? viewableArea.x : viewableArea.y;
		float overflow = contentExtent - view;
		if (overflow <= 0f) return;
		Vector3 d = ptr.devicePos - dragStart;
		float moved = orientation == ORIENTATION.HORIZONTAL ? -d.x : d.y;
		ScrollListTo(dragStartPos + moved / overflow);
	}

	public void PointerReleased(POINTER_INFO ptr) { dragging = false; }

	public void ScrollWheel(float amt) { ScrollListTo(scrollPos - amt); }

	public void DidSelect(IUIListObject item)
	{
		selectedItem = item;
	}

	public void DidClick(IUIObject item)
	{
		changeDelegate?.Invoke(this);
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.SendMessage(methodToInvoke, SendMessageOptions.DontRequireReceiver);
	}

	public void OnInput(POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled) return;
		inputDelegate?.Invoke(ref ptr);
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.DRAG: ListDragged(ptr); break;
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			case POINTER_INFO.INPUT_EVENT.TAP: PointerReleased(ptr); break;
		}
	}

	public bool RequestContainership(IUIContainer cont) { return false; }
}

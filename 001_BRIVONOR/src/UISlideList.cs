/*
 * Shows list items one at a time on a sliding strip, driven by a float scrollPosition counted in
 * items: item i sits (i - scrollPosition) item pitches from the centre (a looping list moves it a
 * whole count along, so the first item follows the last). OnInput sends pointer
 * events onward: PRESS records a start point, DRAG goes to ListDragged, which moves scrollPosition
 * directly, and TAP or RELEASE choose a target and a scrollSpeed. DoUpdate then eases
 * scrollPosition each frame, while no pointer is down, toward that target or the nearest whole
 * index until bMoveFinished is set. Every move ends in UpdateSelectedIndex and then
 * UpdateScrollObjects, which place the items, activate only the visible ones and reapply clipping.
 * Initialize must run before input, since it sizes the area and adopts sceneObjects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Addon component for UIButton, UIPanel, or UIPanelSprites. Turns any of them into a selectable list.
/// </summary>
[AddComponentMenu("EZ GUI/Addon/UISlideList")]
public class UISlideList : UnityBehaviour, IUIScrollBase, IUIObject {
	/// <summary>
	/// Orientation for the List to scroll on.
	/// </summary>
	public enum ORIENTATION {
		HORIZONTAL,
		VERTICAL
	}

	/// <summary>
	/// Delegate used for when the selected index changes.
	/// </summary>
	/// <param name="oldIndex">The old selected index.</param>
	/// <param name="index">The new selected index.</param>
	public delegate void _OnChangeSelected(int oldIndex, int index);

	/// <summary>
	/// Delegate used for when the List is scrolled around. Can be use to call SetTargetIndex if wanted.
	/// </summary>
	/// <param name="scrollPosition">The scroll position indicator.</param>
	public delegate void _OnScroll(float scrollPosition);

	/// <summary>
	/// Small hidden BoxCollider offset from the controls the List uses.<br>
	/// </summary>
	protected const float backgroundColliderOffset = .01f;

	/// <summary>
	/// Detargets the popup when disabled. This keeps the popup from staying targeted when
	/// other popups are open (only works with popupLists) Default false.
	/// </summary>
	public bool detargetOnDisable;
	/// <summary>
	/// Orientation to use for the List. Default ORIENTATION.HORIZONTAL.
	/// </summary>
	public ORIENTATION orientation;
	/// <summary>
	/// Size for the area the List will scoll the items inside of. (overidden when this is a popupList)
	/// </summary>
	public Vector2 viewableArea;
	/// <summary>
	/// Increment in world units that the items are spaced from each other. (overidden when this is a popupList or visualized with other lists)
	/// </summary>
	public float itemSpacing;
	/// <summary>
	/// If true, the List will loop in both directions. (not supported when list items do not fill some wrapping direction)
	/// </summary>
	[HideInInspector]
	public bool loopCycle;
	/// <summary>
	/// Bias to offset throwing left or right when mouse is dragging.<br>
	/// If throw length is 0.5 then the mouse must have a drag distance of 0.5 world units 
	/// before it starts to bias a gravitation move towards an item.<br>
	/// </summary>
	public float throwLength;
	/// <summary>
	/// Camera to render this tab list inside of. If null, the tab list tries to find a camera attached to itself.
	/// </summary>
	public Camera renderCamera;
	/// <summary>
	/// Indicates that the List should clipWhenMoving
	/// </summary>
	public bool clipWhenMoving;
	/// <summary>
	/// If true, this list will always be the orientation set
	/// </summary>
	public bool LockOrientation;
	/// <summary>
	/// The orientation to lock the list to
	/// </summary>
	public ORIENTATION LockedOrientation;

	/// <summary>
	/// If true, items will scroll in the opposite direction of drag actions
	/// </summary>
	[HideInInspector]
	public bool ReverseDirection;

	/// <summary>
	/// Internal container variable
	/// </summary>
	protected IUIContainer container;

	/// <summary>
	/// Viewable area scaled by the camera in SetupCameraAndSizes; layout, tap mapping and the
	/// collider use it rather than the inspector value.
	/// </summary>
	protected Vector2 viewableAreaActual;
	protected float itemSpacingActual;
	protected EZInputDelegate inputDelegate;
	protected EZValueChangedDelegate changeDelegate;
	protected bool mInitialize;
	/// <summary>
	/// TAP clamps its item offset to within plus or minus this value; no code here assigns it, so
	/// at its default of 0 a tap resolves to the item already centred.
	/// </summary>
	protected int showCountRange;
	/// <summary>
	/// Every wrap check and Mathf.Repeat call reads this, not loopCycle.
	/// </summary>
	protected bool loopCycleActual;
	protected int loopIndexActual;
	/// <summary>
	/// World-space clip rectangle built in CalcClippingRect from the transform at Initialize;
	/// ClipItems gives it to every active item.
	/// </summary>
	protected Rect3D clientClippingRect;
	protected Vector3 cachedPos;
	protected Quaternion cachedRot;
	protected Vector3 cachedScale;

	/// <summary>
	/// Distance the pointer may move before a press is no longer treated as a tap.
	/// </summary>
	public float dragThreshold = float.NaN;

	/// <summary>
	/// Indicates whether this list's control state is enabled or disabled.
	/// </summary>
	protected bool m_controlIsEnabled = true;

	/// <summary>
	/// Gets or sets whether this list's control state is enabled. If disabled, 
	/// input events are received but the events are not acted upon.
	/// </summary>
	public bool controlIsEnabled {
		get {
			return m_controlIsEnabled;
		}
		set {
			// Pushes the state to every item, so the items also ignore input while the list is
			// disabled.
			m_controlIsEnabled = value;
			for (int i = 0; i < m_Items.Count; ++i)
				m_Items[i].controlIsEnabled = value;
		}
	}

	/// <summary>
	/// Internal control variable
	/// </summary>
	/// <value>The detarget on disable.</value>
	/// <returns><c>true</c>, if detarget on disable was doesed, <c>false</c> otherwise.</returns>
	public bool DetargetOnDisable { get { return detargetOnDisable; } set { detargetOnDisable = value; } }

	/// <summary>
	/// Gets or sets the container.
	/// </summary>
	/// <value>The container.</value>
	public IUIContainer Container {
		get {
			return container;
		}
		set {
			container = value;
		}
	}

	/// <summary>
	/// Call to see if the object wants to be a container for a control.
	/// </summary>
	/// <returns>True if it wants to be the control's container, false otherwise.</returns>
	public bool RequestContainership(IUIContainer cont) {
		// Always refuses, so no control adopts this list as its container.
		return false;
	}

	/// <summary>
	/// Informs the object that it is not allowed to be a container.
	/// </summary>
	/// <returns>True if it full fills the request, false if it rejects it.</returns>
	public bool GotFocus() {
		return false;
	}

	/// <summary>
	/// Indicates that the control has detected a touch or mouse input event.<br>
	/// Called before the inputDelegate has been called.<br>
	/// This call should not be used to receive events, just to be notified of them.
	/// </summary>
	/// <param name="ptr">Information about the pointer event(s).</param>
	public void OnInput(POINTER_INFO ptr) {
		// When disabled, the event still reaches the container, so an enclosing control keeps
		// getting input while the list stays still.
		if(!m_controlIsEnabled) {
			if(Container != null) {
				ptr.callerIsControl = true;
				Container.OnInput(ptr);
			}
			return;
		}

		// Pointer travel beyond dragThreshold turns a TAP into a RELEASE, so a short drag snaps
		// like a release instead of selecting by position.
		if(Vector3.SqrMagnitude(ptr.origPos - ptr.devicePos) > dragThreshold * dragThreshold){
			ptr.isTap = false;
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
				ptr.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
		}
		else {
			ptr.isTap = true;
		}
		// call input delegate
		if(inputDelegate != null) {
			// The delegate gets ptr by reference and may rewrite evt before the switch below acts
			// on it.
			inputDelegate(ref ptr);
		}
		
		switch(ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.PRESS: {
			// Stores the press point and the scroll position at that moment; ListDragged measures
			// every drag against this pair.
			startMousePosition = GetClampedMousePosition(ptr.origPos);
			moveStartScrollPosition = scrollPosition;
			// While bMoving is true, DoUpdate leaves the position to the pointer.
			bMoving = true;
			bMoveFinished = false;
			bMoveTarget = false;
			break;
		}
		case POINTER_INFO.INPUT_EVENT.DRAG: {
			ListDragged(ptr);
			break;
		}
		case POINTER_INFO.INPUT_EVENT.TAP: {
			bMoving = false;
			if(orientation == ORIENTATION.HORIZONTAL) {
				// Converts the tap's screen offset from the list centre into an item offset,
				// clamps it to showCountRange and adds the rounded scroll position. Example: with
				// a pitch of 100, a tap 160 to the right rounds to 2; with showCountRange 1 this
				// becomes 1, so at scrollPosition 3 the target is item 4.
				targetSelectedIndex = Mathf.Clamp(Mathf.RoundToInt((startMousePosition.x - renderCamera.WorldToScreenPoint(transform.position).x) / (viewableAreaActual.x + itemSpacingActual)),
					-showCountRange, showCountRange) + Mathf.RoundToInt(scrollPosition);
			}
			else {
				targetSelectedIndex = Mathf.Clamp(Mathf.RoundToInt((startMousePosition.y - renderCamera.WorldToScreenPoint(transform.position).y) / (viewableAreaActual.y + itemSpacingActual)),
					-showCountRange, showCountRange) + Mathf.RoundToInt(scrollPosition);
			}
			// A real change within range eases toward the target; any other tap settles back to
			// the nearest whole index, as a release does.
			if(targetSelectedIndex != selectedIndex && (loopCycleActual || (targetSelectedIndex >= 0 && targetSelectedIndex < m_Items.Count))) {
				if(targetSelectInTime) {
					// With targetSelectInTime the whole trip takes scrollTime whatever the
					// distance; otherwise the speed is one item per scrollTime. Example: from 2.0
					// to 5 with scrollTime 0.2 gives 15 items per second.
					scrollSpeed = Mathf.Abs(targetSelectedIndex - scrollPosition) / scrollTime;
				}
				else {
					scrollSpeed = 1f / scrollTime;
				}
				bMoveTarget = true;
			}
			else {
				bMoveFinished = false;
				// The speed makes the remaining fraction to the nearest index take scrollTime;
				// past either end without wrapping, the overshoot is used instead, so the list
				// springs back to the first or last item.
				scrollSpeed = Mathf.Abs(Mathf.Round(scrollPosition) - scrollPosition) / scrollTime;
				if(!loopCycleActual) {
					if(scrollPosition < 0f) {
						scrollSpeed = -scrollPosition / scrollTime;
					}
					else if(scrollPosition > m_Items.Count - 1) {
						scrollSpeed = (scrollPosition-(m_Items.Count-1)) / scrollTime;
					}
				}
			}
			break;
		}
		case POINTER_INFO.INPUT_EVENT.RELEASE: {
			PointerReleased(ptr);
			break;
		}
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF: {
			PointerReleased(ptr);
			break;
		}
		}	// switch

		// pass the event on to the container
		if(Container != null) {
			// Marks the event as coming from a child control before the container handles it.
			ptr.callerIsControl = true;
			Container.OnInput(ptr);
		} //if
	}

	/// <summary>
	/// Sets a delegate to be notified when an input event is detected.
	/// </summary>
	/// <param name="del">The delegate to set.</param>
	public void SetInputDelegate(EZInputDelegate del) {
		inputDelegate = del;
	}
	/// <summary>
	/// Adds a delegate to be notified when an input event is detected.
	/// </summary>
	/// <param name="del">The delegate to add.</param>
	public void AddInputDelegate(EZInputDelegate del) {
		inputDelegate += del;
	}
	/// <summary>
	/// Removes a delegate to be notified when an input event is detected.
	/// </summary>
	/// <param name="del">The delegate to remove.</param>
	public void RemoveInputDelegate(EZInputDelegate del) {
		inputDelegate -= del;
	}
	/// <summary>
	/// Sets a delegate to be notified when the Value is changed via script.
	/// </summary>
	/// <param name="del">The delegate to set.</param>
	public void SetValueChangedDelegate(EZValueChangedDelegate del) {
		changeDelegate = del;
	}
	/// <summary>
	/// Adds a delegate to be notified when the Value is changed via script.
	/// </summary>
	/// <param name="del">The delegate to add.</param>
	public void AddValueChangedDelegate(EZValueChangedDelegate del) {
		changeDelegate += del;
	}
	/// <summary>
	/// Removes a delegate to be notified when the Value is changed via script.
	/// </summary>
	/// <param name="del">The delegate to remove.</param>
	public void RemoveValueChangedDelegate(EZValueChangedDelegate del) {
		changeDelegate -= del;
	}

	/// <summary>
	/// Drag threshold required to keep from triggering a C_RELEASE on this button.
	/// </summary>
	/// <value>The drag threshold.</value>
	public float DragThreshold {
		get { return dragThreshold; }
	}

	/// <summary>
	/// Called when a drag occures on a lsit control
	/// </summary>
	public void ListDragged(POINTER_INFO ptr) {
		if(!controlIsEnabled)
			return;

		// A drag can arrive without a PRESS on this list, so the start point is taken from the
		// drag's original position.
		if(!bMoving) {
			startMousePosition = GetClampedMousePosition(ptr.origPos);
			moveStartScrollPosition = scrollPosition;
			bMoving = true;
			bMoveFinished = false;
			bMoveTarget = false;
		}

		// compensate for times the user drags his mouse off screen.
		lastMousePosition = GetClampedMousePosition(ptr.devicePos);

		// Pointer travel divided by the item pitch gives the items moved. Example: a drag 150 to
		// the left with a pitch of 100 adds 1.5 to the starting position.
		Vector3 diff = startMousePosition - lastMousePosition;
		if(orientation == ORIENTATION.HORIZONTAL) {
			scrollPosition = diff.x / (viewableAreaActual.x + itemSpacingActual) + moveStartScrollPosition;
		}
		else {
			scrollPosition = diff.y / (viewableAreaActual.y + itemSpacingActual) + moveStartScrollPosition;
		}	

		// Wrapping keeps the position in [0, count); otherwise travel beyond either end is halved
		// as resistance. Example: with 5 items, a raw 5 becomes 4.5 and -1 becomes -0.5.
		if(loopCycleActual) {
			scrollPosition = Mathf.Repeat(scrollPosition, m_Items.Count);
		}
		else if(scrollPosition < 0) {
			scrollPosition /= 2;
		}
		else if(scrollPosition > m_Items.Count - 1) {
			scrollPosition = m_Items.Count - 1 + (scrollPosition - (m_Items.Count - 1)) / 2f;
		}

		// UpdateSelectedIndex(false) returns early while bMoveFinished is false, so the selection
		// holds during the drag; UpdateScrollObjects(true) keeps the neighbour on the drag side
		// active.
		UpdateSelectedIndex(false);
		UpdateScrollObjects(true);
	}

	/// <summary>
	/// Called when the mouse was released of a list control
	/// </summary>
	public void PointerReleased(POINTER_INFO ptr) {
		// Releases without a press or drag on this list are ignored, so they start no snap.
		if(!bMoving || !controlIsEnabled)
			return;
		bMoving = false;

		// The throw is the travel since the last drag event, not since the press, so only the
		// final flick counts.
		Vector3 newMousePosition = GetClampedMousePosition(ptr.devicePos);
		float throw_ = 0f;
		if(orientation == ORIENTATION.HORIZONTAL) {
			throw_ = newMousePosition.x - lastMousePosition.x;
		}
		else {
			throw_ = newMousePosition.y - lastMousePosition.y;
		}
		if(Mathf.Abs(throw_) > throwLength) {
			// A flick advances only when it agrees with the side the position already leans to.
			// Example: at 2.3 after a leftward throw, diff is -0.3 and the target becomes
			// selectedIndex + 1.
			float diff = Mathf.Round(scrollPosition) - scrollPosition;
			if(diff < 0 && throw_ < 0) {
				if(loopCycleActual || selectedIndex < m_Items.Count - 1) {
					targetSelectedIndex = selectedIndex + 1;
					// The distance is clamped between backgroundColliderOffset and 1 before
					// dividing by scrollTime, so the speed stays positive right at the target and
					// never exceeds one item per scrollTime.
					scrollSpeed = Mathf.Clamp(targetSelectedIndex - scrollPosition, backgroundColliderOffset, 1f) / scrollTime;
					bMoveTarget = true;
				}
			}
			else if(diff > 0 && throw_ > 0) {
				if(loopCycleActual || selectedIndex > 0) {
					// A drag right from the first item has already wrapped the position to the
					// end, so when looping the target is taken from the position.
					targetSelectedIndex = (loopCycleActual ? Mathf.RoundToInt(scrollPosition) : selectedIndex) - 1;
					scrollSpeed = Mathf.Clamp(scrollPosition - targetSelectedIndex, backgroundColliderOffset, 1f) / scrollTime;
					bMoveTarget = true;
				}
			}
		}

		// With no accepted flick, the list snaps to the nearest index, or back inside the ends
		// when not wrapping, over scrollTime.
		if(!bMoveTarget) {
			scrollSpeed = Mathf.Abs(Mathf.Round(scrollPosition) - scrollPosition) / scrollTime;
			if(!loopCycleActual) {
				if(scrollPosition < 0f) {
					scrollSpeed = -scrollPosition / scrollTime;
				}
				else if(scrollPosition > m_Items.Count - 1) {
					scrollSpeed = (scrollPosition - (m_Items.Count - 1)) / scrollTime;
				}
			}
		}
	}

	/// <summary>
	/// Implements the IUIListScrollable interface to the tab list.
	/// </summary>
	public void ScrollWheel(float amt) {
	}

	/// <summary>
	/// Not used by this list.
	/// </summary>
	public void PositionItems() {
	}

	/// <summary>
	/// Not used by this list.
	/// </summary>
	/// <param name="item">Item.</param>
	public void DidSelect(IUIListObject item) {
	}

	/// <summary>
	/// Not used by this list.
	/// </summary>
	/// <param name="item">Item.</param>
	public void DidClick(IUIObject item) {
	}

	protected override void DoStart()
	{
		base.DoStart();
		
		// Initialises only in play mode, so edit-mode starts do not reparent or deactivate
		// sceneObjects.
		if(UnityEngine.Application.isPlaying)
			Initialize();
	}

	protected override void DoOnEnable()
	{
		// Reapplies clipping each time the list is enabled; ClipItems returns early while there
		// are no items.
		ClipItems();
	}

	/// <summary>
	/// Configures the camera and items sizes.
	/// </summary>
	public void SetupCameraAndSizes() {
		// Falls back to the first UI camera of UIManager, then to Camera.main.
		if(renderCamera == null) {
			if(UIManager.Exists() && UIManager.instance.uiCameras[0].camera != null)
				renderCamera = UIManager.instance.uiCameras[0].camera;
			else
				renderCamera = Camera.main;
		}
		
		// Scales sizes by the camera and the perspective scale at this depth. Example:
		// viewableArea (2, 1) at a scale of 1.5 gives (3, 1.5).
		float camScale = EZCamera.CameraScale * EZCamera.GetPerspectiveScale(transform.position.z);
		viewableAreaActual = new Vector2(viewableArea.x, viewableArea.y) * camScale;
		itemSpacingActual = itemSpacing * camScale;
	}

	public void Initialize() {
		// Repeat calls do nothing.
		if(mInitialize)
			return;
		mInitialize = true;

		// NaN marks an unset threshold, which is then taken from UIManager.instance.
		if(float.IsNaN(dragThreshold))
			dragThreshold = UIManager.instance.dragThreshold;

		SetupCameraAndSizes();
		
		// The clip rect is computed only here, in world space, so it does not follow later moves
		// of the list.
		cachedPos = transform.position;
		cachedRot = transform.rotation;
		cachedScale = transform.lossyScale;
		CalcClippingRect();
		
		// AddItem skips sceneObjects that have neither a UIListItem nor a UIListItemContainer.
		for(int i = 0; i < sceneObjects.Length; i++) {
			AddItem(sceneObjects[i]);
		}

		AddCollider();

		gameObject.active = true;

		loopCycleActual = loopCycle;
		if(loopCycle && m_Items.Count <= showCountRange * 2 + 1)
			loopCycleActual = false;

		// Starts the list at item 0.
		ReInit(0);
	}

	/// <summary>
	/// ReInitialize the list.
	/// </summary>
	/// <param name="index">Index.</param>
	public void ReInit(int index) {
		// With no items there is nothing to select or place, so the call does nothing.
		if(m_Items.Count <= 0) return;

		scrollPosition = index;
		// The forced update sets selectedIndex at once and skips OnChangeSelected.
		UpdateSelectedIndex(true);
		UpdateScrollObjects(false);
	}

	/// <summary>
	/// Initialize s the items.
	/// </summary>
	/// <returns><c>true</c>, if add item was done, <c>false</c> otherwise.</returns>
	/// <param name="obj">Object.</param>
	public bool AddItem(GameObject obj) {
		if(obj == null)
			return false;

		// Tries UIListItem first, then UIListItemContainer; objects with neither are rejected
		// untouched.
		IUIListObject item = obj.GetComponent<UIListItem>();
		if(item == null)
			item = obj.GetComponent<UIListItemContainer>();
		if(item == null) {
			return false;
		}

		// Items start inactive at the list origin, and UpdateScrollObjects positions and activates
		// them later; objectActives gets a matching entry so the two lists stay index-aligned.
		obj.active = false;
		item.SetList(this);
		m_Items.Add(item);
		objectActives.Add(false);

		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		
		SetObjectActive(item, false);

		return true;
	}
	
	/// <summary>
	/// returns if we contain the item
	/// </summary>
	/// <returns><c>true</c>, if the index is within the list, <c>false</c> otherwise.</returns>
	/// <param name="index">Index.</param>
	public bool ItemExists(int index) {
		if(index >= 0 && index < m_Items.Count)
			return true;
		return false;
	}

	/// <summary>
	/// Clears the list items out of this list.
	/// </summary>
	public void Clear() {
		for(int i = 0; i < m_Items.Count; i++) {
			// Destroys the item objects, not just the references; selectedIndex and scrollPosition
			// are left unchanged, so call ReInit after adding new items.
			Destroy(m_Items[i].gameObject);
		}
		m_Items.Clear();
		objectActives.Clear();
	}

	/// <summary>
	/// Adds the collider.
	/// </summary>
	private void AddCollider() {
		// Only without an existing collider: adds a trigger box the size of the viewable area,
		// pushed backgroundColliderOffset along local forward, behind items placed at z 0.
		if(collider == null) {
			BoxCollider col = (BoxCollider)gameObject.AddComponent(typeof(BoxCollider));
			col.size = new Vector3(viewableAreaActual.x, viewableAreaActual.y, 0.001f);
			col.center = Vector3.forward * backgroundColliderOffset;
			col.isTrigger = true;
		}
	}

	/// <summary>
	/// Calculates the clipping rect.
	/// </summary>
	protected void CalcClippingRect() {
		// Three corners (top-left, top-right, bottom-left) of the area centred on the list, then
		// moved into world space.
		clientClippingRect.FromPoints(
			new Vector3(-viewableAreaActual.x * 0.5f, viewableAreaActual.y * 0.5f),
			new Vector3(viewableAreaActual.x * 0.5f, viewableAreaActual.y * 0.5f),
			new Vector3(-viewableAreaActual.x * 0.5f, -viewableAreaActual.y * 0.5f)
		);
		clientClippingRect.MultFast(transform.localToWorldMatrix);
	}

	/// <summary>
	/// Gets the index of the selected.
	/// </summary>
	/// <returns>The selected index.</returns>
	public int GetSelectedIndex() { return selectedIndex; }

	/// <summary>
	/// Updates the index of the selected.
	/// </summary>
	private void UpdateSelectedIndex(bool bForce) {
		// Unforced calls act only once a move has finished, so the selection and OnChangeSelected
		// change at the end of a snap, not mid-drag.
		if(!bForce && !bMoveFinished)
			return;

		// Rounds to the nearest index, then wraps or clamps it into range. Example: 4.6 with 5
		// items rounds to 5, which clamps to 4, or wraps to 0 when looping.
		int clampedPosition = Mathf.RoundToInt(scrollPosition);
		if(loopCycleActual)
			clampedPosition = (int)Mathf.Repeat(clampedPosition, m_Items.Count);
		else
			clampedPosition = Mathf.Clamp(clampedPosition, 0, m_Items.Count - 1);

		if(bForce || (clampedPosition != selectedIndex && (!loopCycleActual || (clampedPosition >= 0 && clampedPosition < m_Items.Count)))) {
			int oldIndex = selectedIndex;
			selectedIndex = clampedPosition;
			// Forced updates from ReInit do not notify.
			if(OnChangeSelected != null && !bForce)
				OnChangeSelected(oldIndex, selectedIndex);
		}
	}

	/// <summary>
	/// Update Positionings
	/// </summary>
	public void UpdateScrollObjects(bool bMove) {
		for(int i = 0; i < objectActives.Count; i++) {
			objectActives[i] = false;
		}
		// At rest only the selected item is active; while moving, the item nearest the position
		// and one neighbour on the side the position leans to are active, as the selection is
		// kept until the move ends. Example: 2.4 shows items 2 and 3, and 1.7 shows 1 and 2.
		int startIndex = Mathf.RoundToInt(scrollPosition);
		int endIndex = startIndex;
		if(bMove) {
			if(scrollPosition > startIndex) {
				endIndex++;
			}
			else {
				startIndex--;
			}
		}

		for(int i = 0; i < m_Items.Count; i++) {
			// When looping, item i takes its place a whole count away when that is in the active
			// range, so the first item follows the last. Example: 3 items at 2.7 put item 0 at 3.
			int place = loopCycleActual ? startIndex + (int)Mathf.Repeat(i - startIndex, m_Items.Count) : i;
			if((bMove && place >= startIndex && place <= endIndex) || (!bMove && i == selectedIndex)) {
				objectActives[i] = true;
			}
			else {
				objectActives[i] = false;
			}

			// LockOrientation overrides only the layout axis; input still reads orientation.
			// Example: at scrollPosition 2.5 with a pitch of 3, item 2 sits at -1.5 and item 3 at
			// 1.5.
			ORIENTATION curOrientation = LockOrientation ? LockedOrientation : orientation;
			// position item
			if(curOrientation == ORIENTATION.HORIZONTAL)
				m_Items[i].transform.localPosition = new Vector3((place - scrollPosition) * (viewableAreaActual.x + itemSpacingActual), 0, 0);
			else
				m_Items[i].transform.localPosition = new Vector3(0, (place - scrollPosition) * (viewableAreaActual.y + itemSpacingActual), 0);
		}

		// now turn on, turn on off those changed
		for(int i = 0; i < objectActives.Count; i++) {
			// Only items whose state changed are toggled, which avoids a recursive activation pass
			// every frame.
			if(objectActives[i] != m_Items[i].gameObject.active)
				SetObjectActive(m_Items[i], objectActives[i]);
		}

		// OnScroll fires only when the position changed since the last call.
		if(OnScroll != null && lastScrollPosition != scrollPosition)
			OnScroll(scrollPosition);
		lastScrollPosition = scrollPosition;

		ClipItems();
	}

	/// <summary>
	/// Clips the items.
	/// </summary>
	protected void ClipItems() {
		// Skips the work when the list is empty, inactive or has clipContents off; otherwise every
		// active item gets the shared world clip rect.
		if(m_Items.Count <= 0 || !gameObject.active || !clipContents)
			return;

		// setup clipping rect for custom clipping
		int actives = 0;
		foreach(IUIListObject item in m_Items) {
			if(item.gameObject.active) {
				item.ClippingRect = clientClippingRect;
				actives++;
			}
		}
	}

	protected void Update() {
		// Exceptions in the per-frame step go to HandleException instead of leaving Update.
		try { DoUpdate(); } catch(Exception ex) { HandleException(ex); }
	}

	protected override void DoUpdate()
	{
		// Animates only between a release or SetTargetIndex and the end of the snap; a drag or a
		// finished move leaves the position alone.
		if(!bMoving && !bMoveFinished) {
			if(bMoveTarget) {
				// Per-frame step in items, clamped between backgroundColliderOffset and 1, so it
				// never stalls and never jumps more than one item.
				float speedModify = Mathf.Clamp(Time.deltaTime * scrollSpeed, backgroundColliderOffset, 1f);
				if(targetSelectedIndex > scrollPosition) {
					// An overshoot lands exactly on the target, wrapped into [0, count). Example:
					// target 5 with 5 items lands at 0.
					if(scrollPosition + speedModify > targetSelectedIndex) {
						scrollPosition = (int)Mathf.Repeat(targetSelectedIndex, m_Items.Count);
						bMoveFinished = true;
					}
					else {
						scrollPosition += speedModify;
					}
				}
				else {
					if(scrollPosition - speedModify < targetSelectedIndex) {
						scrollPosition = (int)Mathf.Repeat(targetSelectedIndex, m_Items.Count);
						bMoveFinished = true;
					}
					else {
						scrollPosition -= speedModify;
					}
				}
				UpdateSelectedIndex(false);
				UpdateScrollObjects(!bMoveFinished);
			}
			else {
				// Without a target, diff is the signed offset from the nearest index, or from the
				// end of the range when outside it, and the position steps toward it by mod each
				// frame until within one step. Example: at 2.3, diff 0.3 shrinks toward 2.
				float mod = Time.deltaTime * scrollSpeed;
				float diff = scrollPosition - Mathf.Round(scrollPosition);

				if(!loopCycleActual) {
					if(scrollPosition < 0) {
						diff = scrollPosition;
					}
					else if(scrollPosition >= m_Items.Count - 1) {
						diff = scrollPosition - (m_Items.Count - 1);
					}
				}

				if(Mathf.Abs(diff) <= Mathf.Abs(mod)) {
					// Mathf.Repeat brings the final index into [0, count).
					scrollPosition = Mathf.Repeat(Mathf.Round(scrollPosition), m_Items.Count);
					bMoveFinished = true;
				}
				else if(diff > 0) {
					scrollPosition -= mod;
				}
				else {
					scrollPosition += mod;
				}
				UpdateSelectedIndex(false);
				// Once the move has finished, UpdateSelectedIndex commits the index and
				// UpdateScrollObjects(false) leaves only the selected item active.
				UpdateScrollObjects(!bMoveFinished);
			}
		}
	}

	/// <summary>
	/// Sets the active state of an item and all of its children.
	/// </summary>
	/// <param name="obj">The item.</param>
	/// <param name="bActive">The active state to set.</param>
	private void SetObjectActive(IUIListObject obj, bool bActive) {
		// Also changes the active state of every child of the item.
		obj.gameObject.SetActiveRecursively(bActive);
	}

	/// <summary>
	/// Gets the clamped mouse position.
	/// </summary>
	/// <returns>The clamped mouse position.</returns>
	/// <param name="pos">Mouse position.</param>
	private Vector3 GetClampedMousePosition(Vector3 pos) {
		// Clamping to the screen stops a pointer that leaves it from adding travel;
		// ReverseDirection negates the whole vector, which flips every difference taken from it.
		Vector3 mouse = pos;
		mouse.x = Mathf.Clamp(mouse.x, 0, Screen.width);
		mouse.y = Mathf.Clamp(mouse.y, 0, Screen.height);
		return mouse * ((ReverseDirection) ? -1f : 1f);
	}

	/// <summary>
	/// Starts an eased move to index and ends any drag; an unchanged index, or one out of range
	/// when not wrapping, starts no move.
	/// </summary>
	public void SetTargetIndex(int index) {
		bMoving = false;
		targetSelectedIndex = index;
		if(targetSelectedIndex != selectedIndex && (loopCycleActual || (targetSelectedIndex >= 0 && targetSelectedIndex < m_Items.Count))) {
			if(targetSelectInTime) {
				scrollSpeed = Mathf.Abs(targetSelectedIndex - scrollPosition) / scrollTime;
			}
			else {
				scrollSpeed = 1f / scrollTime;
			}
			bMoveTarget = true;
			bMoveFinished = false;
		}
	}

	/// <summary>
	/// Draws the viewable area in magenta, scaled by the lossy scale of the transform, while the
	/// object is selected in the editor.
	/// </summary>
	private void OnDrawGizmosSelected() {
		if(!enabled)
			return;

		Vector3 TL, BL, BR, TR;
		TL = transform.position - transform.TransformDirection(Vector3.right * viewableAreaActual.x * .5f * transform.lossyScale.x) + transform.TransformDirection(Vector3.up * viewableAreaActual.y * .5f * transform.lossyScale.y);
		BL = transform.position - transform.TransformDirection(Vector3.right * viewableAreaActual.x * .5f * transform.lossyScale.x) - transform.TransformDirection(Vector3.up * viewableAreaActual.y * .5f * transform.lossyScale.y);
		BR = transform.position + transform.TransformDirection(Vector3.right * viewableAreaActual.x * .5f * transform.lossyScale.x) - transform.TransformDirection(Vector3.up * viewableAreaActual.y * .5f * transform.lossyScale.y);
		TR = transform.position + transform.TransformDirection(Vector3.right * viewableAreaActual.x * .5f * transform.lossyScale.x) + transform.TransformDirection(Vector3.up * viewableAreaActual.y * .5f * transform.lossyScale.y);

		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(TL, BL);
		Gizmos.DrawLine(BL, BR);
		Gizmos.DrawLine(BR, TR);
		Gizmos.DrawLine(TR, TL);
	}

	GameObject IUIObject.gameObject { get { return gameObject; } }
	Transform IUIObject.transform { get { return transform; } }

	// Public:
	public GameObject[] sceneObjects = new GameObject[0];
	/// <summary>
	/// Seconds a snap or targeted move takes; every scrollSpeed divides by it.
	/// </summary>
	public float scrollTime = .2f;
	public bool targetSelectInTime = true;
	public bool clipContents = true;
	/// <summary>
	/// Raised only when a move settles on a new index.
	/// </summary>
	public _OnChangeSelected OnChangeSelected;
	public _OnScroll OnScroll;

	// Private:
	protected List<IUIListObject> m_Items = new List<IUIListObject>();
	/// <summary>
	/// Wanted active state per item, index-aligned with m_Items.
	/// </summary>
	List<bool> objectActives = new List<bool>();
	Vector3 startMousePosition;
	int selectedIndex;
	int targetSelectedIndex;
	/// <summary>
	/// Fractional item index at the list centre; whole numbers are rest positions.
	/// </summary>
	float scrollPosition;
	float moveStartScrollPosition;
	float lastScrollPosition;
	/// <summary>
	/// bMoving means the pointer is down; bMoveTarget eases toward targetSelectedIndex instead of
	/// the nearest index; bMoveFinished starts true, so nothing animates before input.
	/// </summary>
	bool bMoving;
	bool bMoveTarget;
	bool bMoveFinished = true;
	Vector3 lastMousePosition;
	float scrollSpeed;
}

// Stands in for the UI sprite library (EZ GUI): pointer input (POINTER_INFO), the control
// interfaces and the controls (AutoSpriteControlBase, ControlBase, UIButton, UIRadioBtn,
// UIStateToggleBtn, UIListItem, UIListItemContainer). Headless: no ray is cast; a tap or drag
// comes in through a control's OnInput(POINTER_INFO), which changes its state and reaches its
// input delegate, its value-changed delegate and scriptWithMethodToInvoke.methodToInvoke (by
// SendMessage, so private methods are found too).
using System.Collections.Generic;
using UnityEngine;

/// One pointer event as a control receives it.
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		MOVE,
		DRAG,
		RELEASE_OFF,
	}

	public INPUT_EVENT evt;
	/// Screen position where the pointer went down, and where it is now.
	public Vector3 origPos;
	public Vector3 devicePos;
	/// True while the pointer has not moved beyond the drag threshold.
	public bool isTap;
	/// Set when a control passes the event on to its container.
	public bool callerIsControl;
}

public interface IKeyFocusable
{
}

/// What every control offers (UISlideList implements it as well).
public interface IUIObject
{
	bool controlIsEnabled { get; set; }
	IUIContainer Container { get; set; }
	bool RequestContainership(IUIContainer cont);
	void OnInput(POINTER_INFO ptr);
	GameObject gameObject { get; }
	Transform transform { get; }
}

/// An item a list can hold.
public interface IUIListObject : IUIObject
{
	void SetList(IUIScrollBase list);
	Rect3D ClippingRect { get; set; }
}

/// A control drawn by an animated sprite: one animation per state.
public abstract class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	/// Method sent to scriptWithMethodToInvoke when whenToInvoke comes, after delay seconds.
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public float delay;
	public EZTransitionList[] transitions = new EZTransitionList[0];

	[SerializeField] protected bool m_controlIsEnabled = true;
	protected bool deleted;
	protected IUIContainer container;
	protected EZInputDelegate inputDelegate;
	protected EZValueChangedDelegate changeDelegate;

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	public virtual IUIContainer Container
	{
		get { return container; }
		set { container = value; }
	}

	public virtual EZTransitionList[] Transitions
	{
		get { return transitions; }
		set { transitions = value; }
	}

	public virtual EZTransitionList GetTransitions(int index)
	{
		return index >= 0 && index < transitions.Length ? transitions[index] : null;
	}

	public bool RequestContainership(IUIContainer cont)
	{
		container = cont;
		return true;
	}

	public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }
	public void SetValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate = del; }
	public void RemoveValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate -= del; }

	public void OnInput(POINTER_INFO ptr) { OnInput(ref ptr); }

	/// Handles a pointer event: the input delegate first, then the control's own reaction, then
	/// the container.
	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted) return;
		if (m_controlIsEnabled && !IsHidden())
		{
			inputDelegate?.Invoke(ref ptr);
			HandleInput(ref ptr);
		}
		if (container != null)
		{
			ptr.callerIsControl = true;
			container.OnInput(ptr);
		}
	}

	/// The control's own reaction to an event it accepted.
	protected virtual void HandleInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == whenToInvoke) Invoked();
	}

	/// Tells the value-changed delegate and the script's method.
	protected void Invoked()
	{
		changeDelegate?.Invoke(this);
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
		{
			if (delay > 0f) scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
			else scriptWithMethodToInvoke.SendMessage(methodToInvoke, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// Adds a box collider the size of the control, when it has none.
	protected void AddCollider()
	{
		if (GetComponent<Collider>() != null) return;
		BoxCollider box = gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, 0.001f);
		box.isTrigger = true;
	}

	public override void Copy(SpriteRoot s) { Copy(s, ControlCopyFlags.All); }

	public virtual void Copy(SpriteRoot s, ControlCopyFlags flags)
	{
		if ((flags & ControlCopyFlags.Appearance) == ControlCopyFlags.Appearance) base.Copy(s);
		var src = s as AutoSpriteControlBase;
		if (src == null) return;
		if ((flags & ControlCopyFlags.Invocation) == ControlCopyFlags.Invocation)
		{
			scriptWithMethodToInvoke = src.scriptWithMethodToInvoke;
			methodToInvoke = src.methodToInvoke;
			whenToInvoke = src.whenToInvoke;
			delay = src.delay;
		}
		if ((flags & ControlCopyFlags.State) == ControlCopyFlags.State) m_controlIsEnabled = src.m_controlIsEnabled;
	}

	protected override void DoOnDestroy()
	{
		deleted = true;
		base.DoOnDestroy();
	}
}

/// A control without a sprite of its own.
public class ControlBase : UnityBehaviour
{
	public string text = "";
	public float textOffsetZ;
	public SpriteText spriteText;

	public virtual string Text
	{
		get { return text; }
		set
		{
			text = value;
			if (spriteText != null) spriteText.Text = value;
		}
	}
}

/// A push button: NORMAL, ACTIVE (pressed, also DOWN) and DISABLED, each shown by the
/// animation of the same index.
public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		ACTIVE,
		DOWN = ACTIVE,
		DISABLED,
	}

	/// Whether holding the button repeats its action (UIActionBtn).
	public bool repeat;
	public TextureAnim[] states = { new TextureAnim("Normal"), new TextureAnim("Active"), new TextureAnim("Disabled") };

	[SerializeField] protected CONTROL_STATE m_ctrlState = CONTROL_STATE.NORMAL;

	public CONTROL_STATE controlState { get { return m_ctrlState; } }

	public override TextureAnim[] States
	{
		get { return states; }
		set { states = value; }
	}

	public override bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set
		{
			m_controlIsEnabled = value;
			SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED);
		}
	}

	protected override void DoStart()
	{
		base.DoStart();
		if (curAnimIndex < 0) SetState((int)m_ctrlState);
	}

	/// Sets the state and shows its animation; DISABLED also turns input off, any other turns it on.
	public void SetControlState(CONTROL_STATE s)
	{
		m_ctrlState = s;
		m_controlIsEnabled = s != CONTROL_STATE.DISABLED;
		SetState((int)s);
	}

	protected override void HandleInput(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
			case POINTER_INFO.INPUT_EVENT.DRAG:
				if (m_ctrlState != CONTROL_STATE.ACTIVE) SetControlState(CONTROL_STATE.ACTIVE);
				break;
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
				SetControlState(CONTROL_STATE.NORMAL);
				break;
		}
		base.HandleInput(ref ptr);
	}

	public override void Copy(SpriteRoot s, ControlCopyFlags flags)
	{
		base.Copy(s, flags);
		if (s is UIButton b && (flags & ControlCopyFlags.Settings) == ControlCopyFlags.Settings) repeat = b.repeat;
	}
}

/// A radio button: setting it on turns off the others of its group (the same radioGroup under
/// the same parent).
public class UIRadioBtn : AutoSpriteControlBase, IRadioButton
{
	public int radioGroup;
	[SerializeField] protected bool btnValue;
	public TextureAnim[] states = { new TextureAnim("True"), new TextureAnim("False"), new TextureAnim("Disabled") };

	public override TextureAnim[] States
	{
		get { return states; }
		set { states = value; }
	}

	public bool Value
	{
		get { return btnValue; }
		set
		{
			bool changed = btnValue != value;
			btnValue = value;
			if (value) foreach (UIRadioBtn other in Group()) if (other != this && other.btnValue) other.Value = false;
			SetState(value ? 0 : 1);
			if (changed) changeDelegate?.Invoke(this);
		}
	}

	IEnumerable<UIRadioBtn> Group()
	{
		Transform parent = transform.parent;
		UIRadioBtn[] all = parent != null ? parent.GetComponentsInChildren<UIRadioBtn>(true) : FindObjectsOfType<UIRadioBtn>();
		foreach (UIRadioBtn b in all) if (b.radioGroup == radioGroup) yield return b;
	}

	protected override void DoStart()
	{
		base.DoStart();
		SetState(m_controlIsEnabled ? (btnValue ? 0 : 1) : 2);
	}

	protected override void HandleInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == whenToInvoke)
		{
			if (!btnValue) Value = true;
			if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
				scriptWithMethodToInvoke.SendMessage(methodToInvoke, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// A button that steps through named states on each tap.
public class UIStateToggleBtn : AutoSpriteControlBase
{
	public TextureAnim[] states = { new TextureAnim("Unnamed"), new TextureAnim("Disabled") };
	[SerializeField] protected int curStateIndex;
	/// Input is accepted only while this is set; the state stays as it is.
	public bool EnableInput = true;

	public override TextureAnim[] States
	{
		get { return states; }
		set { states = value; }
	}

	public string StateName { get { return curStateIndex < states.Length ? states[curStateIndex].name : ""; } }

	protected override void DoStart()
	{
		base.DoStart();
		SetState(curStateIndex);
	}

	public void SetToggleState(int s)
	{
		curStateIndex = Mathf.Clamp(s, 0, Mathf.Max(0, states.Length - 1));
		SetState(curStateIndex);
	}

	public void SetToggleState(string stateName)
	{
		for (int i = 0; i < states.Length; i++)
			if (states[i].name == stateName)
			{
				SetToggleState(i);
				return;
			}
	}

	/// Moves to the next state (the last one, Disabled, is skipped) and tells the delegates.
	public void ToggleState()
	{
		int count = Mathf.Max(1, states.Length - 1);
		SetToggleState((curStateIndex + 1) % count);
		Invoked();
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (!EnableInput) return;
		base.OnInput(ref ptr);
	}

	protected override void HandleInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == whenToInvoke) ToggleState();
	}
}

/// A button that sits in a list: a tap selects it in the list, a drag over it scrolls the list.
public class UIListItem : UIButton, IUIListObject
{
	/// Sprites drawn over the item.
	public SpriteRoot[] layers = new SpriteRoot[0];
	/// Any value the game keeps with the item.
	public object data;

	protected IUIScrollBase list;
	protected Rect3D clippingRect;
	protected int index;

	public object Data { get { return data; } set { data = value; } }
	public int Index { get { return index; } set { index = value; } }
	public Rect3D ClippingRect { get { return clippingRect; } set { clippingRect = value; } }

	public void SetList(IUIScrollBase l) { list = l; }

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted) return;
		if (list != null && m_controlIsEnabled)
		{
			switch (ptr.evt)
			{
				case POINTER_INFO.INPUT_EVENT.DRAG:
					if (!ptr.isTap) list.ListDragged(ptr);
					break;
				case POINTER_INFO.INPUT_EVENT.RELEASE:
				case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
					list.PointerReleased(ptr);
					break;
			}
		}
		base.OnInput(ref ptr);
		if (list != null && m_controlIsEnabled && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			list.DidSelect(this);
			list.DidClick(this);
		}
	}

	public override void Copy(SpriteRoot s, ControlCopyFlags flags)
	{
		base.Copy(s, flags);
		if (s is UIListItem li && (flags & ControlCopyFlags.Data) == ControlCopyFlags.Data) data = li.data;
	}
}

/// A list item made of several controls: they take it as their container, and a drag or release
/// over any of them goes on to the list.
public class UIListItemContainer : UnityBehaviour, IUIListObject, IUIContainer
{
	[SerializeField] protected bool m_controlIsEnabled = true;
	protected IUIScrollBase list;
	protected IUIContainer container;
	protected Rect3D clippingRect;
	protected int index;
	protected EZInputDelegate inputDelegate;
	protected readonly List<GameObject> children = new List<GameObject>();
	protected readonly List<GameObject> subjects = new List<GameObject>();
	protected Vector3 topLeftEdge, bottomRightEdge;

	public bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set
		{
			m_controlIsEnabled = value;
			foreach (GameObject go in children)
				if (go != null)
					foreach (Component c in go.GetComponents<Component>())
						if (c is IUIObject o && !ReferenceEquals(o, this)) o.controlIsEnabled = value;
		}
	}

	public IUIContainer Container { get { return container; } set { container = value; } }
	public int Index { get { return index; } set { index = value; } }
	public Vector3 TopLeftEdge { get { return topLeftEdge; } }
	public Vector3 BottomRightEdge { get { return bottomRightEdge; } }

	public Rect3D ClippingRect
	{
		get { return clippingRect; }
		set { clippingRect = value; }
	}

	public void SetList(IUIScrollBase l) { list = l; }

	public bool RequestContainership(IUIContainer cont)
	{
		container = cont;
		return true;
	}

	public void OnInput(POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled) return;
		inputDelegate?.Invoke(ref ptr);
		if (list != null)
		{
			switch (ptr.evt)
			{
				case POINTER_INFO.INPUT_EVENT.DRAG:
					if (!ptr.isTap) list.ListDragged(ptr);
					break;
				case POINTER_INFO.INPUT_EVENT.RELEASE:
				case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
					list.PointerReleased(ptr);
					break;
				case POINTER_INFO.INPUT_EVENT.TAP:
					list.DidClick(this);
					break;
			}
		}
		if (container != null)
		{
			ptr.callerIsControl = true;
			container.OnInput(ptr);
		}
	}

	public void AddChild(GameObject go)
	{
		if (go == null || children.Contains(go)) return;
		children.Add(go);
		// A child takes the container's control state, as it does when that state is set.
		foreach (Component c in go.GetComponents<Component>())
			if (c is IUIObject o && !ReferenceEquals(o, this)) { o.RequestContainership(this); o.controlIsEnabled = m_controlIsEnabled; }
	}

	public void RemoveChild(GameObject go)
	{
		children.Remove(go);
		foreach (Component c in go.GetComponents<Component>())
			if (c is IUIObject o && ReferenceEquals(o.Container, this)) o.Container = null;
	}

	public void AddSubject(GameObject go) { if (!subjects.Contains(go)) subjects.Add(go); }
	public void RemoveSubject(GameObject go) { subjects.Remove(go); }

	/// Takes every control under this object as a child.
	public void ScanChildren()
	{
		foreach (Component c in GetComponentsInChildren<Component>(true))
			if (c is IUIObject o && !ReferenceEquals(o, this) && c.gameObject != gameObject)
				AddChild(c.gameObject);
	}

	/// Forgets the children.
	public void Clear()
	{
		foreach (GameObject go in children.ToArray())
			if (go != null) RemoveChild(go);
		children.Clear();
		subjects.Clear();
	}

	/// Finds the corners (local to this object) that enclose the sprites under it.
	public void FindOuterEdges()
	{
		bool any = false;
		Vector3 tl = Vector3.zero, br = Vector3.zero;
		foreach (SpriteRoot s in GetComponentsInChildren<SpriteRoot>(true))
		{
			Vector3 a = transform.InverseTransformPoint(s.transform.TransformPoint(s.UnclippedTopLeft));
			Vector3 b = transform.InverseTransformPoint(s.transform.TransformPoint(s.UnclippedBottomRight));
			if (!any) { tl = a; br = b; any = true; continue; }
			tl.x = Mathf.Min(tl.x, a.x); tl.y = Mathf.Max(tl.y, a.y);
			br.x = Mathf.Max(br.x, b.x); br.y = Mathf.Min(br.y, b.y);
		}
		topLeftEdge = tl;
		bottomRightEdge = br;
	}
}

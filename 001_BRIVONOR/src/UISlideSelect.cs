/*
 * Runs a horizontal carousel: a row of GameObjects is laid out around a selected index and driven
 * by a fractional scroll position. Pointer input from OnInput either moves that position directly
 * while dragging, or, on tap or release, sets a scroll speed and possibly a target index. DoUpdate
 * then steps the position each frame until it reaches the target or the nearest whole index. After
 * every change, UpdateSelectedIndex rounds the position into selectedIndex, and
 * UpdateScrollObjects shows the neighbours within showCountRange, spaces them objectMargin apart
 * and blends their pose between Animation presets. Initialize allocates objectActives and the
 * optional navigation dots that the other methods index, so it must run first.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("EZ GUI/Controls/SlideSelect")]
public class UISlideSelect : AutoSpriteControlBase, IUIScrollBase
{
	/// <summary>
	/// One pose preset: the position is added as an offset to an item's slot, while rotation
	/// (Euler), scale and color replace the current values on the item and every renderer beneath
	/// it.
	/// </summary>
	[System.Serializable]
	public class Animation
	{
		public Vector3 position = Vector3.zero;
		public Vector3 rotation = Vector3.zero;
		public Vector3 scale    = Vector3.one;
		public Color color      = Color.gray;
	};

	public delegate void _OnChangeSelected( int oldIndex, int index );
	public delegate void _OnScroll( float scrollPosition );

	public enum FadeType {
		Near,
		Far
	};
	
	/// <summary>
	/// NaN means "use UIManager's drag threshold"; DoStart replaces it.
	/// </summary>
	public float dragThreshold	= float.NaN;
	public GameObject[]	objects	= new GameObject[0];
	public float objectMargin	= 100.0f;
	/// <summary>
	/// Neighbours shown on each side of the selection. Looping needs more than 2*showCountRange+1
	/// objects, so with a range of 1 Initialize turns loopCycle off for 3 or fewer objects.
	/// </summary>
	public int showCountRange	= 1;
	/// <summary>
	/// When true, a tap or SetTargetIndex move takes scrollTime whatever the distance; when false,
	/// it moves one item per scrollTime.
	/// </summary>
	public bool targetSelectInTime = true;
	public float scrollTime		= 0.2f;
	/// <summary>
	/// Divides the step fraction for the edge items' fade. Lerp clamps to 1, so 0.5 finishes the
	/// fade halfway through a step.
	/// </summary>
	public float fadeTime		= 0.5f;
	public Animation leftFadeAnim, leftAnim, selectedAnim, rightAnim, rightFadeAnim;
	/// <summary>
	/// Marks the objects placed in the current layout pass so that the rest can be deactivated.
	/// </summary>
	private bool[] objectActives;
	public bool loopCycle = false;

	public FadeType fadeType	= FadeType.Near;
	/// <summary>
	/// Minimum horizontal pointer movement between the last drag event and release for it to count
	/// as a throw to the next item.
	/// </summary>
	public float throwLength	= 0;

	public float naviDotMargin	= 15.0f;
	public float naviDotOffet	= 0;
	public Color naviDotColor	= new Color( 0.2f, 0.2f, 0.2f );
	public Color naviDotActiveColor = new Color( 0.5f, 0.5f, 0.5f );

	/// <summary>
	/// False while DoUpdate still has to animate the scroll after the pointer is released.
	/// </summary>
	private bool bMoveFinished = true;
	public GameObject naviDotPrefab;

	public _OnChangeSelected OnChangeSelected;
	public _OnScroll OnScroll;

	public float DragThreshold
	{
		get{ return dragThreshold; }
	}

	public override TextureAnim[] States
	{
		get{ return states; }
		set{ states = value; }
	}
	
	public override EZTransitionList GetTransitions( int index ){
		return null;
	}
	
	public override EZTransitionList[] Transitions{
		get{ return null; }
		set{}
	}
	
	/// <summary>
	/// The first three entries are named control parts; each entry from index 3 on becomes a
	/// generated item when objects is empty at start.
	/// </summary>
	public TextureAnim[] states = new TextureAnim[]{
		new TextureAnim( "Background" ),
		new TextureAnim( "ItemBackground" ),
		new TextureAnim( "ItemForeground" )
	};
	
	/// <summary>
	/// Builds a child AutoSprite with this control's size, anchor, layer and camera, using the
	/// given state's frames as its only animation, and registers it with the container.
	/// </summary>
	private AutoSprite CreateObject( int stateIndex ){
		GameObject go = new GameObject();
		go.name = states[stateIndex].name + "(Temp)";
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = gameObject.layer;
		
		AutoSprite sprite = (AutoSprite)go.AddComponent( typeof( AutoSprite ) );
		sprite.pixelPerfect = true;
		sprite.autoResize = true;
		sprite.persistent = persistent;
		sprite.renderCamera = renderCamera;
		
		// Unmanaged sprites share this control's material; managed ones join the same
		// SpriteManager and draw layer.
		if( !managed ){
			sprite.renderer.sharedMaterial = renderer.sharedMaterial;
		}
		else if( manager != null ){
			sprite.Managed = managed;
			
			manager.AddSprite( sprite );
			sprite.SetDrawLayer( drawLayer );
		}
		else{
			Debug.LogError( "Sprite on object \"" + name + "\" not assigned to a SpriteManager!" );
		}
		
		sprite.SetAnchor( anchor );
		sprite.Setup( width, height, m_spriteMesh.material );
		
		if( states[stateIndex].spriteFrames.Length != 0 ){
			sprite.animations = new UVAnimation[1];
			sprite.animations[0] = new UVAnimation();
			sprite.animations[0].SetAnim( states[stateIndex], 1 );
		}
		
		if( container != null ) container.AddChild( sprite.gameObject );

		sprite.PlayAnim( 0 );
		
		return sprite;
	}

	protected override void DoStart()
	{
		base.DoStart();

		if( float.IsNaN(dragThreshold) ){
			dragThreshold = UIManager.instance.dragThreshold;
		}

		if( Application.isPlaying ){
			// ensure that the objects are there, created if necessary
			if( objects.Length == 0 ){
				// For example, 5 states give 2 items built from states 3 and 4. With 3 or fewer
				// states there are no items, so the control hides itself.
				if( states.Length > 3 ){
					objects = new GameObject[states.Length - 3];
					for( int i = 3; i < states.Length; i++ ) objects[i-3] = CreateObject(i).gameObject;
				}
				else{
					gameObject.active = false;
					return;
				}
			}
			
			Initialize( 0 );
		}
	}
	
	/// <summary>
	/// Resets the layout with scrollPosition set to selectedIndex. The field is zeroed first, so
	/// the forced update recolors dot 0 before highlighting the new dot.
	/// </summary>
	public void Initialize( int selectedIndex ){
		if( objects.Length > 0 ) gameObject.active = true;
		else{
			gameObject.active = false;
			return;
		}

		objectActives = new bool[objects.Length];
		if( loopCycle && objects.Length <= showCountRange * 2 + 1 )
			loopCycle = false;

		foreach( GameObject obj in objects ){
			// Every object starts inactive; UpdateScrollObjects reactivates only the visible ones.
			obj.active = false;

			IUIListObject item = obj.GetComponent<UIListItem>();
			if( item == null )
				item = obj.GetComponent<UIListItemContainer>();
			if( item != null )
				item.SetList( this );
		}

		// Old dots are destroyed so that repeated calls don't stack them.
		if( naviDotPrefab != null ){
			if( naviDots != null && naviDots.Count > 0 ){
				foreach( GameObject dot in naviDots ){
					if( dot != null )
						Destroy( dot );
				}
				naviDots.Clear();
				naviDots = null;
			}

			naviDots = new List<GameObject>();
			for( int i = 0; i < objects.Length; ++i ){
				GameObject dot = (GameObject)Instantiate( naviDotPrefab );
				dot.transform.parent = transform;
				// Dots are centred on the control: 3 objects with a margin of 15 sit at -15, 0 and
				// 15.
				dot.transform.localPosition = new Vector3(
					GetFitImagePoint( i * naviDotMargin - (objects.Length - 1) * naviDotMargin * 0.5f ), naviDotOffet, 0 );
				dot.renderer.material.color = naviDotColor;
				naviDots.Add( dot );
			}
		}

		this.selectedIndex = 0;
		scrollPosition = selectedIndex;
		UpdateSelectedIndex( true );
		UpdateScrollObjects( false );

		// A collider is needed for pointer input to reach OnInput.
		if( collider == null )
			AddCollider();
	}

	public int GetSelectedIndex(){
		return selectedIndex;
	}

	/// <summary>
	/// Rounds scrollPosition, then wraps it when looping or clamps it otherwise. With 5 looping
	/// objects, 4.6 rounds to 5 and wraps to 0; without looping, -0.4 becomes 0. bForce recolors
	/// the dots even when the index is unchanged.
	/// </summary>
	private void UpdateSelectedIndex( bool bForce ){
		int newIndex = Mathf.RoundToInt( scrollPosition );
		if( loopCycle )
			newIndex = (int)Mathf.Repeat( newIndex, objects.Length );
		else
			newIndex = Mathf.Clamp( newIndex, 0, objects.Length - 1 );

		if( bForce || (newIndex != selectedIndex && (!loopCycle || (0 <= newIndex && newIndex < objects.Length))) ){
			if( naviDotPrefab != null ){
				naviDots[selectedIndex].renderer.material.color = naviDotColor;
				naviDots[newIndex].renderer.material.color = naviDotActiveColor;
			}
			int prevIndex = selectedIndex;
			selectedIndex = newIndex;
			// Forced updates (Initialize, SetSelectIndex) don't raise the callback.
			if(OnChangeSelected != null && !bForce)
				OnChangeSelected(prevIndex, selectedIndex);
		}
	}

	/// <summary>
	/// Lays out visible items. fracPos is the nearest index minus the position, and scroll is the
	/// fraction past the floor. At 2.3 with item 2 selected, fracPos is -0.3 and scroll is 0.3, so
	/// offsetIndexP becomes 1. With a range of 1, slots -1..2 are placed at (i-0.3)*objectMargin
	/// and slot 2 fades in.
	/// </summary>
	public void UpdateScrollObjects( bool bMove ){
		// frac value between current's -0.5~0.5
		float fracPos = 0;
		// frac value between scroll's -1.0~1.0
		float scroll = 0;
		
		// offset.
		int offsetIndex = 0;
		int offsetIndexP = 0;
		bool bFadeObject = false;
		// Without bMove, fracPos stays 0 and nothing fades, so items sit exactly on their slots.
		if( bMove ){
			bFadeObject = true;
			
			// calculate offset index
			float pos = scrollPosition;
			if (!loopCycle) {
				pos = Mathf.Clamp( pos, 0.0f, (float)objects.Length - 1 );
			}

			fracPos = Mathf.Round( pos ) - scrollPosition;
			scroll = scrollPosition - Mathf.Floor( scrollPosition ); //0 ~ 1
			if( fracPos > 0 )
				offsetIndex = -1;
			else
				offsetIndexP = +1;
			
			if (!loopCycle) {
				// check check loop.
				if (scrollPosition < 0.0f) {
					offsetIndexP = -selectedIndex;
					bFadeObject = false;
				} else if (scrollPosition > objects.Length - 1) {
					offsetIndex = objects.Length - 1 - selectedIndex;
					bFadeObject = false;
				}
			}
		}
		
		// for fade effect.
		float scaleFracPos = 0;
		float scaleScrollPos = 0;
		// Near fades the leading edge by scroll/fadeTime; Far swaps the two curves. With scroll
		// 0.3 and fadeTime 0.5, Near gives 0.6 on the left and -0.4 (clamped to 0) on the right.
		if( fadeType == FadeType.Near ){
			scaleFracPos = scroll / fadeTime;
			scaleScrollPos = 1 - (1 - scroll) / fadeTime;
		}
		else{
			scaleFracPos = 1 - (1 - scroll) / fadeTime;
			scaleScrollPos = scroll / fadeTime;
		}

		for( int i = 0; i < objectActives.Length; ++i ){
			objectActives[i] = false;
		}

		// set active/inactive and position of the objects.
		int beginOffsetIndex = -showCountRange + offsetIndex;
		int endOffsetIndex = showCountRange + offsetIndexP;
		// i is the slot offset from selectedIndex; prevIndex is the object index, wrapped when
		// looping.
		for( int i = beginOffsetIndex; i <= endOffsetIndex; ++i ){
			int prevIndex = i + selectedIndex;
			if( !loopCycle && (prevIndex < 0 || prevIndex >= objects.Length) )
				continue;
			prevIndex = (int)Mathf.Repeat( prevIndex, objects.Length );

			if( !objects[prevIndex].active )
				SetObjectActive( objects[prevIndex], true );
			objectActives[prevIndex] = true;
			// The slot position is set first, because SetAnim adds the preset offset to it; the
			// sum is then rounded below.
			objects[prevIndex].transform.localPosition = new Vector3( (i + fracPos) * objectMargin, 0, 0);
			// set transform/color value.
			if(bFadeObject && i == beginOffsetIndex){ // 셀렉티드 전단계.
					SetAnim( objects[prevIndex], leftAnim, leftFadeAnim, scaleFracPos);
			}else if(i < 0){ // 셀렉티드 전.
	 			SetAnim( objects[prevIndex], leftAnim, leftAnim, 1);
			}else if(i == 0){ // 셀렉티드!
				// fracPos lies in -0.5..0.5, so doubling it makes the selected item reach the
				// neighbouring pose exactly at the half step, where the selection switches.
				if(fracPos < 0)
					SetAnim( objects[prevIndex], selectedAnim, leftAnim, (-fracPos)*2);
				else
					SetAnim( objects[prevIndex], rightAnim, selectedAnim, 1-(fracPos * 2));
			}else if(bFadeObject && i == endOffsetIndex){ //셀렉트 후단계.
					SetAnim( objects[prevIndex], rightFadeAnim, rightAnim, scaleScrollPos);
			}else if(i > 0){	//셀렉트 후!
					SetAnim( objects[prevIndex], rightAnim, rightAnim, 1 );
			}
			else {
				Debug.Log("Error");
			}

			objects[prevIndex].transform.localPosition = GetFitImagePosition(
				objects[prevIndex].transform.localPosition );
		}

		// Objects that fell out of range in this pass are hidden.
		for( int i = 0; i < objectActives.Length; ++i ){
			if( !objectActives[i] && objects[i].active ){
				SetObjectActive( objects[i], false );
			}
		}

		// OnScroll fires only when the position differs from the previous pass.
		if( OnScroll != null && lastScrollPosition != scrollPosition )
			OnScroll( scrollPosition );
		lastScrollPosition = scrollPosition;
	}

	/// <summary>
	/// Exceptions from the frame update go to UnityBehaviour.HandleException instead of
	/// propagating.
	/// </summary>
	protected void Update()
	{
		try {
			DoUpdate();
		}
		catch( System.Exception e ) {
			UnityBehaviour.HandleException( e );
		}
	}

	protected override void DoUpdate()
	{
		// Animates only after release (bMoving false) and until the move finishes.
		if( bMoving == false && bMoveFinished == false ){
			if( bMoveTarget ){
				// Each frame's step is capped at one item. On overshoot, the position snaps to the
				// target wrapped into range: with 5 objects, a target of 5 becomes 0.
				float moveForce = Mathf.Clamp( Time.deltaTime * scrollSpeed, 0, 1.0f );
				if( targetSelectedIndex > scrollPosition ){
					if( scrollPosition + moveForce > targetSelectedIndex ){
						scrollPosition = (int)Mathf.Repeat( targetSelectedIndex, objects.Length );
						bMoveFinished = true;
					}
					else{
						scrollPosition += moveForce;
					}
				}
				else{
					if( scrollPosition - moveForce < targetSelectedIndex ){
						scrollPosition = (int)Mathf.Repeat( targetSelectedIndex, objects.Length );
						bMoveFinished = true;
					}
					else{
						scrollPosition -= moveForce;
					}
				}

				UpdateSelectedIndex( false );
				UpdateScrollObjects( !bMoveFinished );
			}
			else{
				float tDelta = Time.deltaTime * scrollSpeed;

				// Distance to the nearest whole index, or past the end when overscrolled without
				// looping.
				float dScroll = scrollPosition - Mathf.Round( scrollPosition );
				if( !loopCycle ){
					if( scrollPosition < 0 ){
						dScroll = scrollPosition;
					}else if( scrollPosition >= objects.Length - 1 ){
						dScroll = scrollPosition - (objects.Length - 1);
					}
				}

				// For example, at 2.3 with a step of 0.1 the position falls 2.2, 2.1, and then
				// snaps to 2 once the remainder is within one step.
				if( Mathf.Abs( dScroll ) <= Mathf.Abs( tDelta ) ){
					scrollPosition = Mathf.Repeat( Mathf.Round( scrollPosition ), (float)objects.Length );
					bMoveFinished = true;
				}else if( dScroll > 0 )
					scrollPosition -= tDelta;
				else
					scrollPosition += tDelta;

				UpdateSelectedIndex( false );
				UpdateScrollObjects( !bMoveFinished );
			}
		}
	}

	private void SetObjectActive( GameObject obj, bool bActive )
	{
		obj.SetActiveRecursively( bActive );
	}

	private void SetAnim( GameObject obj, Animation anim1, Animation anim2, float progress )
	{
		// Position accumulates the offset; the other properties are overwritten. Lerp clamps
		// progress to 0..1.
		obj.transform.localPosition += Vector3.Lerp( anim1.position, anim2.position, progress );
		obj.transform.localRotation = Quaternion.Euler( Vector3.Lerp( anim1.rotation, anim2.rotation, progress ) );
		obj.transform.localScale = Vector3.Lerp( anim1.scale, anim2.scale, progress );
		SetMaterialColorRecursively( obj, Color.Lerp( anim1.color, anim2.color, progress ) );
	}

	private void SetMaterialColorRecursively( GameObject obj, Color color )
	{
		// Unity's renderer.material gives each renderer its own material instance, so items are
		// tinted independently.
		if( obj.renderer != null )
			obj.renderer.material.color = color;
		for( int i = 0; i < obj.transform.GetChildCount(); ++i ){
			SetMaterialColorRecursively( obj.transform.GetChild( i ).gameObject, color );
		}
	}
	
	/// <summary>
	/// Rounds to whole units; GetFitImagePosition leaves z as it is.
	/// </summary>
	public static float GetFitImagePoint( float point )
	{
		return Mathf.Round( point );
	}
	
	public static void FitImagePoint( ref float point )
	{
		point = GetFitImagePoint( point );
	}

	public static Vector3 GetFitImagePosition( Vector3 position )
	{
		return new Vector3( GetFitImagePoint( position.x ),
			GetFitImagePoint( position.y ), position.z );
	}
	
	public static void FitImagePosition( ref Vector3 position )
	{
		position = GetFitImagePosition( position );
	}

	private Vector3 GetClampedMousePosition( Vector3 pos )
	{
		Vector3 newPos = pos;
		// Clamping to the screen keeps pointer positions off the screen from extending a drag.
		newPos.x = Mathf.Clamp( newPos.x, 0, Screen.width );
		newPos.y = Mathf.Clamp( newPos.y, 0, Screen.height );
		return newPos;
	}
	
	/// <summary>
	/// Maps horizontal pointer travel to scroll: one objectMargin equals one item, and dragging
	/// left increases the position. With a margin of 100, a drag 150 left from 1 gives 2.5. Without
	/// looping, overscroll is halved: -0.6 becomes -0.3, and 4.6 with 5 objects becomes 4.3.
	/// </summary>
	public void ListDragged( POINTER_INFO ptr )
	{
		if( !controlIsEnabled )
			return;

		if( bMoving == false ){
			startMousePosition = GetClampedMousePosition( ptr.origPos );
			moveStartScrollPosition = scrollPosition;
			bMoving = true;
			bMoveFinished = false;
			bMoveTarget = false;
		}
		lastMousePosition = GetClampedMousePosition( ptr.devicePos );

		Vector3 dis = startMousePosition - lastMousePosition;
		scrollPosition = dis.x / objectMargin + moveStartScrollPosition;

		if( loopCycle ){
			// go through.
			scrollPosition = Mathf.Repeat( scrollPosition, (float)objects.Length );
		}
		else if( scrollPosition < 0.0f ){
			scrollPosition /= 2.0f;
		}else if( scrollPosition > objects.Length - 1 ){
			scrollPosition = objects.Length - 1 + (scrollPosition - (objects.Length - 1)) / 2.0f;
		}
		
		UpdateSelectedIndex( false );
		UpdateScrollObjects( true );
	}
	
	/// <summary>
	/// A throw advances one item only if the position is already past the nearest index in the
	/// throw's direction. The speed makes the remaining distance (at most 1) take scrollTime.
	/// Otherwise the speed is set so the snap back to the nearest index takes scrollTime.
	/// </summary>
	public void PointerReleased( POINTER_INFO ptr )
	{
		if( bMoving == false || !controlIsEnabled )
			return;

		bMoving = false;
		// move to near snap point.
		Vector3 lastMousePos = GetClampedMousePosition( ptr.devicePos );
		
		float throwLen = lastMousePos.x - lastMousePosition.x;
		if( Mathf.Abs( throwLen ) > throwLength ){
			float fracPos = Mathf.Round( scrollPosition ) - scrollPosition;
			
			if( fracPos < 0.0f && throwLen < 0.0f ){ // go right.
				if( loopCycle || selectedIndex < objects.Length - 1 ){
					targetSelectedIndex = selectedIndex + 1;
					scrollSpeed = Mathf.Clamp( targetSelectedIndex - scrollPosition, 0, 1) / scrollTime;
					bMoveTarget = true;
				}
			}else if( fracPos > 0.0f && throwLen > 0.0f ){ // go left.
				if( loopCycle || selectedIndex > 0 ){
					targetSelectedIndex = (loopCycle ? Mathf.RoundToInt( scrollPosition ) : selectedIndex) - 1;
					scrollSpeed = Mathf.Clamp( scrollPosition - targetSelectedIndex, 0, 1) / scrollTime;
					bMoveTarget = true;
				}
			}
		}
		
		if( bMoveTarget == false ){
			scrollSpeed = Mathf.Abs( Mathf.Round( scrollPosition ) - scrollPosition ) / scrollTime;
			if( !loopCycle ){
				if( scrollPosition < 0 ){
					scrollSpeed = -scrollPosition / scrollTime;
				}else if( scrollPosition > objects.Length - 1 ){
					scrollSpeed = (scrollPosition - (objects.Length - 1)) / scrollTime;
				}
			}
		}
	}

	/// <summary>
	/// When disabled, input only goes to the container. Movement beyond dragThreshold cancels the
	/// tap, and a TAP event is treated as RELEASE.
	/// </summary>
	public override void OnInput( ref POINTER_INFO ptr )
	{
		if(m_controlIsEnabled == false)
		{
			if(Container != null){
				// tell the container that its child (we) are calling the input function
                ptr.callerIsControl = true;
				Container.OnInput(ptr);
			}
			return;
		}

		if( Vector3.SqrMagnitude( ptr.origPos - ptr.devicePos ) > dragThreshold * dragThreshold ){
			ptr.isTap = false;
			if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP )
				ptr.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
		}else
			ptr.isTap = true;

		if( inputDelegate != null )
			inputDelegate( ref ptr );

		switch( ptr.evt ){
		case POINTER_INFO.INPUT_EVENT.PRESS:
			startMousePosition = GetClampedMousePosition( ptr.origPos );
			moveStartScrollPosition = scrollPosition;
			bMoving = true;
			bMoveFinished = false;
			bMoveTarget = false;
			break;
		case POINTER_INFO.INPUT_EVENT.DRAG:
			ListDragged( ptr );
			break;
		case POINTER_INFO.INPUT_EVENT.TAP:
			bMoving = false;
			// The press's screen offset from the control's centre, in margins, is clamped to the
			// visible range and added to the rounded position. A press 210 right of centre with a
			// margin of 100 and a range of 1 at position 3 targets 4.
			targetSelectedIndex = Mathf.Clamp( Mathf.RoundToInt( (startMousePosition.x -
				renderCamera.WorldToScreenPoint(transform.position).x) / objectMargin ),
					   -showCountRange, showCountRange ) + Mathf.RoundToInt( scrollPosition );
			if( targetSelectedIndex != selectedIndex &&
				(loopCycle || (0 <= targetSelectedIndex && targetSelectedIndex < objects.Length)) ){
				if( targetSelectInTime ){
					scrollSpeed = Mathf.Abs( targetSelectedIndex - scrollPosition ) / scrollTime;
				}
				else{
					scrollSpeed = 1.0f / scrollTime;
				}
				bMoveTarget = true;
			}
			else{
				// A tap on the current item or outside the range only snaps back to a whole index.
				bMoveFinished = false;
				scrollSpeed = Mathf.Abs( Mathf.Round( scrollPosition ) - scrollPosition ) / scrollTime;
				if( !loopCycle ){
					if( scrollPosition < 0 ){
						scrollSpeed = -scrollPosition / scrollTime;
					}else if( scrollPosition > objects.Length - 1 ){
						scrollSpeed = (scrollPosition - (objects.Length - 1)) / scrollTime;
					}
				}
			}
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			PointerReleased( ptr );
			break;
		}

		// The container receives every event after this control has handled it.
		if(Container != null){
			// tell the container that its child (we) are calling the input function
			ptr.callerIsControl = true;
			Container.OnInput(ptr);
		}
	}
	
	private Vector3 startMousePosition;

	private int selectedIndex, targetSelectedIndex;
	private float scrollPosition, moveStartScrollPosition, lastScrollPosition;
	private bool bMoving = false, bMoveTarget = false;

	private Vector3 lastMousePosition;
	private float scrollSpeed;
	private List<GameObject> naviDots;


	/// <summary>
	/// Starts an animated move to index. Out-of-range indexes are ignored unless looping, and
	/// clearing bMoveFinished lets DoUpdate run it.
	/// </summary>
	public void SetTargetIndex( int index )
	{
		bMoving = false;
		targetSelectedIndex = index;
		if( targetSelectedIndex != selectedIndex ){
			if( loopCycle || (0 <= targetSelectedIndex && targetSelectedIndex < objects.Length) ){
				if( targetSelectInTime ){
					scrollSpeed = Mathf.Abs( targetSelectedIndex - scrollPosition ) / scrollTime;
				}
				else{
					scrollSpeed = 1.0f / scrollTime;
				}
				bMoveTarget = true;
				bMoveFinished = false;
			}
		}
	}

	#region IUIScrollBase inherits objects
	/// <summary>
	/// Members required by IUIScrollBase that do nothing here.
	/// </summary>
	public void AddChild( GameObject go )	{}	
	public void RemoveChild( GameObject go ) {}	
	
	/// <summary>
	/// Jumps at once without animation and without raising OnChangeSelected.
	/// </summary>
	public void SetSelectIndex( int index )
	{
		scrollPosition = index;
		UpdateSelectedIndex( true );
		UpdateScrollObjects( false );
	}	
	
	public void AddSubject( GameObject go ) {}
	public void RemoveSubject( GameObject go ) {}
	
	public void PositionItems() {}	
	public void ScrollWheel( float amt ) {}

	public void DidSelect( IUIListObject item ) {}
	public void DidClick( IUIObject item ) {}
	#endregion
}

/*
 * Runs a staged show and hide sequence for a screen's list of child objects. Activation turns the
 * listed objects on, places them for the current orientation and plays their per-orientation
 * transitions. Deactivation plays the hide transitions and then destroys the whole object. Each
 * run sets a counter to the number of entries, and entries lower it when they finish: at once,
 * from a transition end delegate, or from a nested GUIBehaviour's completion callback. When the
 * counter reaches zero the stored handler fires. Nested GUIBehaviour children are driven
 * recursively, so a parent finishes only after its subtree does.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("PlatformBase/GUI Behaviour")]
public class GUIBehaviour : UnityBehaviour {

	/// <summary>
	/// Invoked with no arguments when an Activation run's counter reaches zero.
	/// </summary>
	public delegate void delegateActiveComplete();
	/// <summary>
	/// Receives the nextActiveGUI and showSplash values that were given to Deactivation, passed on
	/// unchanged when it finishes; nested children are deactivated with 0 and false.
	/// </summary>
	public delegate void delegateDeactiveComplete(int nextActiveGUI, bool showSplash);


	/// <summary>
	/// Settings for one entry: the GameObject to show or hide, how to place it in each orientation,
	/// and which transitions to play. The NonSerialized fields below are not saved with the scene.
	/// </summary>
	[System.Serializable]
	public class GUIObjectData
	{		
		public GameObject GameObj = null;

		/// <summary>
		/// When true the entry keeps its portrait frame in landscape: relative layout does not swap
		/// width and height, and fixed layout counter-rotates the object by the orientation angle.
		/// </summary>
		public bool LandscapeDisable = false;
		/// <summary>
		/// Only applies together with LandscapeDisable; the orientation angle is then added back
		/// onto z after positioning.
		/// </summary>
		public bool SelfRotation = false;
		public bool UseRelativePosition = false;
		/// <summary>
		/// When false, only the object itself is set active, not its children.
		/// </summary>
		public bool ActiveRecursively = true;

		/// <summary>
		/// If this object has a SpriteRoot, that sprite's width, height and local position replace
		/// the screen as the anchoring rectangle.
		/// </summary>
		public GameObject RelativeTarget = null;
        /// <summary>
        /// Anchor directions and pixel offset; used only when UseRelativePosition is true.
        /// </summary>
        public RelativePosition m_RelativePosition = new RelativePosition();

		/// <summary>
		/// Fixed pixel coordinates used when UseRelativePosition is false; they are scaled by
		/// EZCamera.CameraScale and rounded.
		/// </summary>
		public Vector2 PortraitPosition = Vector2.zero;
		public Vector2 LandscapePosition = Vector2.zero;

		
		/// <summary>
		/// Chosen by GetTransition according to orientation; a transition whose animationTypes is
		/// empty counts as absent.
		/// </summary>
		public EZTransition ActiveTransitionPortrait = null;
		public EZTransition DeactiveTranstionPortrait = null;

		public EZTransition ActiveTransitionLandscape = null;
		public EZTransition DeactiveTranstionLandscape = null;

		[System.NonSerialized]
		private bool mActiveAnimFold = true;

		[System.NonSerialized]
		private bool mDeactiveAnimFold = true;

		[System.NonSerialized]
        private RelativePosition mOldRelativePosition = new RelativePosition();

		[System.NonSerialized]
		public ScreenOrientation mCurrentDisplay = ScreenOrientation.Portrait;
		
		[System.NonSerialized]
		public bool mActivePasteReset = true;

		[System.NonSerialized]
		public bool mDeactivePasteReset = true;
		
		[System.NonSerialized]
		private int mActiveAnimIndex = -1;

		[System.NonSerialized]
		private int mDeactiveAnimIndex = -1;
		
		[System.NonSerialized]
		private Vector2 mOldPortraitPos;
		
		[System.NonSerialized]
		private Vector2 mOldLandscapePos;
		
		[System.NonSerialized]
		private bool mOldLandscapeDisable = false;
		
		[System.NonSerialized]
		private bool mOldSelfRotation = false;

        [System.NonSerialized]
        public bool mIsActiveTransitionCopy = false;
	
		[System.NonSerialized]
		public bool mIsDeactiveTransitionCopy = false;

		/// <summary>
		/// Returns the show or hide transition for the given orientation. It returns null when that
		/// transition is unset or has no animation types, and also for orientation values other
		/// than Portrait and Landscape, so callers then treat the entry as having no animation.
		/// </summary>
		public EZTransition GetTransition(bool activation, ScreenOrientation display)
		{
			if ( activation )
			{
				if ( display == ScreenOrientation.Portrait )
				{
					if ( ActiveTransitionPortrait != null && ActiveTransitionPortrait.animationTypes.Length > 0 ) return ActiveTransitionPortrait;
				}
				else if ( display == ScreenOrientation.Landscape )
				{
					if ( ActiveTransitionLandscape != null && ActiveTransitionLandscape.animationTypes.Length > 0 ) return ActiveTransitionLandscape;
				}
			}
			else
			{
				if ( display == ScreenOrientation.Portrait )
				{
					if ( DeactiveTranstionPortrait != null && DeactiveTranstionPortrait.animationTypes.Length > 0) return DeactiveTranstionPortrait;
				}
				else if ( display == ScreenOrientation.Landscape )
				{
					if ( DeactiveTranstionLandscape != null && DeactiveTranstionLandscape.animationTypes.Length > 0 ) return DeactiveTranstionLandscape;
				}
			}
			
			return null;
		}
	
		public void Repositioning(ScreenOrientation display)
		{
			if( GameObj == null ) return;

			Vector3 pos = GameObj.transform.localPosition;
			// The rounded pixel position is multiplied by the factor EZCamera.GetPerspectiveScale
			// returns for the object's world z.
			float distanceRatio = EZCamera.GetPerspectiveScale(GameObj.transform.position.z);

			if(UseRelativePosition)
			{
				// Outside play mode a fixed 640x960 portrait frame stands in for the screen size.
				float width = Application.isPlaying ? Screen.width : 640.0f;
				float height = Application.isPlaying ? Screen.height : 960.0f;
				
				Vector2 center = Vector2.zero;
				
				// In landscape the frame's sides swap, so 640x960 becomes 960x640, unless
				// LandscapeDisable keeps the portrait frame.
				if(display == ScreenOrientation.Landscape && LandscapeDisable == false)
				{
					width = Application.isPlaying ? Screen.height : 960.0f;
					height= Application.isPlaying ? Screen.width : 640.0f;
				}
				
				// 참조 스프라이트가 있을 경우 참조 스프라이트의 width,height를 위칙 좌표로 사용.
				if(RelativeTarget != null)
				{
					SpriteRoot target = RelativeTarget.GetComponent<SpriteRoot>();
					if(target != null)
					{
						width = target.width;
						height= target.height;
						center.x = target.transform.localPosition.x;
						center.y = target.transform.localPosition.y;
					}					
				}
				
				// Edges of the anchoring rectangle around its center. With no target and a 640x960
				// frame this gives left -320, right 320, top 480 and bottom -480.
				float left = center.x - width * 0.5f;
				float right = center.x + width * 0.5f;
				float top = center.y + height * 0.5f;
				float bottom = center.y - height * 0.5f;

                // Offsets are measured inward from the chosen edge. Example: Right with offset x
                // 20 and CameraScale 1 gives Round(320 - 20) = 300, which is then multiplied by
                // distanceRatio. A direction outside these cases leaves pos.x unchanged.
                switch(m_RelativePosition.m_HDir)
                {
				case RelativePosition.HDir.Center :
                    pos.x = Mathf.Round(center.x + m_RelativePosition.m_Position.x * EZCamera.CameraScale) * distanceRatio;
					break;
				case RelativePosition.HDir.Left :
                    pos.x = Mathf.Round(left   + m_RelativePosition.m_Position.x * EZCamera.CameraScale) * distanceRatio;
					break;
				case RelativePosition.HDir.Right :
                    pos.x = Mathf.Round(right  - m_RelativePosition.m_Position.x * EZCamera.CameraScale) * distanceRatio;
					break;
				}
				
				// Top subtracts and Bottom adds the y offset, so a positive offset always moves
				// the object toward the inside of the rectangle.
				switch(m_RelativePosition.m_VDir)
				{
				case RelativePosition.VDir.Center :
                    pos.y = Mathf.Round(center.y + m_RelativePosition.m_Position.y * EZCamera.CameraScale) * distanceRatio;
					break;
				case RelativePosition.VDir.Top :
                    pos.y = Mathf.Round(top 	  - m_RelativePosition.m_Position.y * EZCamera.CameraScale) * distanceRatio;
					break;
				case RelativePosition.VDir.Bottom :
                    pos.y = Mathf.Round(bottom   + m_RelativePosition.m_Position.y * EZCamera.CameraScale) * distanceRatio;
					break;
				}
			

			}
			else
			{
				// Fixed layout: an orientation other than Portrait or Landscape leaves the
				// position as it was.
				if ( display == ScreenOrientation.Portrait )
				{
					pos.x = Mathf.Round(PortraitPosition.x * EZCamera.CameraScale) * distanceRatio;
					pos.y = Mathf.Round(PortraitPosition.y * EZCamera.CameraScale) * distanceRatio;
					
					// Under LandscapeDisable the z rotation is cleared in portrait; in landscape
					// it is set to the negated orientation angle.
					if( LandscapeDisable )
					{
						Vector3 euler = GameObj.transform.localEulerAngles;
						euler.z = 0.0f;
						GameObj.transform.localEulerAngles = euler;				
					}
				}
				else if ( display == ScreenOrientation.Landscape )
				{
					pos.x = Mathf.Round(LandscapePosition.x * EZCamera.CameraScale) * distanceRatio;
					pos.y = Mathf.Round(LandscapePosition.y * EZCamera.CameraScale) * distanceRatio;	
					if( LandscapeDisable )
					{
						Vector3 euler = GameObj.transform.localEulerAngles;
						euler.z = GlobalData.Instance.GetOrientationAngle(display) * -1.0f;
						GameObj.transform.localEulerAngles = euler;
					}
				}
			}
			
			// This adds the orientation angle back; in landscape fixed layout it cancels the
			// negated angle set above.
			if( LandscapeDisable && SelfRotation )
			{
				
				Vector3 euler = GameObj.transform.localEulerAngles;
				euler.z += GlobalData.Instance.GetOrientationAngle(display);
				GameObj.transform.localEulerAngles = euler;
			}
			
			GameObj.transform.localPosition = pos;
			
			// A GameObj that carries its own GUIBehaviour also repositions its own entries, so
			// layout cascades through nested screens.
			GUIBehaviour subGUIBehaviour = GameObj.GetComponent<GUIBehaviour>();
			if(subGUIBehaviour != null)
			{
				subGUIBehaviour.Repositioning(display);
			}
		}
	}


	/////////////////////////////////////////////////////////////////////////////////
	/// VARIABLES SECTION
	/////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// The m_ GU ID objects
	/// </summary>
	[HideInInspector()]
	public GUIObjectData[] m_GUIObjects = new GUIObjectData[0];

	/// <summary>
	/// view mode가 변경되어 다시 하우스될때 부모로부터 호출된경우 객체가 anim 효과가 무시 됩니다.
	/// 이를 대비하여 SubGUIBehaviour의 affect의 강제 처리 지원 여부.
	/// </summary>
	[HideInInspector()]
	public bool IsSubGUIBehaviour = false;
	
	/// <summary>
	/// The m_ current display
	/// </summary>
	[HideInInspector()]
	public ScreenOrientation m_CurrentDisplay = ScreenOrientation.Portrait;
	
	/// <summary>
	/// The manual activation.
	/// </summary>
	[HideInInspector()]
	public bool ManualActivation = false;
	
	[HideInInspector()]
	public bool mDrawGizmo = false;
	
	/// <summary>
	/// Camera를 회전 시키는 시점에 rotation을 워천 봉쇄.
	/// </summary>
	public bool DoNotRotation = false;
	
	/// <summary>
	/// The m_del helper complete.
	/// </summary>
	protected delegateDeactiveComplete mDeactiveCompleteHandler = null;
	
	/// <summary>
	/// The m_del activate complete.
	/// </summary>
	protected delegateActiveComplete mActiveCompleteHandler = null;

	/// <summary>
	/// The m_n activate count.
	/// </summary>
	int mActiveCount = 0;
	
	/// <summary>
	/// The m_n deactivate count.
	/// </summary>
	int mDeactiveCount = 0;
	
	/// <summary>
	/// Arguments from the latest Deactivation call, kept until DeactiveComplete passes them to the
	/// handler and resets them to 0 and false.
	/// </summary>
	int mTempNextActiveGUI = 0;
	bool mTempShowSplash = false;

	/// <summary>
	/// Suffix for the zero-duration variant played when the animation option is off; for example, a
	/// transition named Fade becomes Fade_Immediate.
	/// </summary>
	readonly string IMMEDIATE_ANIM_NAME = "_Immediate";
	
	/// <summary>
	/// The activate animation.
	/// </summary>
	public static readonly string ACTIVE_ANIM_NAME = "_GUIBehaviour_Activation";
	
	/// <summary>
	/// The deactivate animation.
	/// </summary>
	public static readonly string DEACTIVE_ANIM_NAME = "_GUIBehaviour_Deactivation";

	/////////////////////////////////////////////////////////////////////////////////
	/// FUNCTIONS SECTION
	/////////////////////////////////////////////////////////////////////////////////


	/// <summary>
	/// Dos the init.
	/// </summary>
	public virtual void DoInit() {}


	// Use this for initialization
	protected override void DoAwake () 
	{
		// Starts with zero local rotation so that Rotation sets z from a clean state.
		base.transform.localEulerAngles = Vector3.zero;
	}
	
	/// <summary>
	/// Repositioning the specified display.
	/// </summary>
	/// <param name='display'>
	/// Display.
	/// </param>
	void Repositioning(ScreenOrientation display)
	{
		// Array elements must be non-null; a null GameObj inside an element is skipped by
		// GUIObjectData.Repositioning.
		for(int i = 0; i < m_GUIObjects.Length; ++i)
		{
			m_GUIObjects[i].Repositioning(display);
		}
	}
	
	/// <summary>
	/// Rotation the specified display.
	/// </summary>
	/// <param name='display'>
	/// Display.
	/// </param>
	public void Rotation(ScreenOrientation display)
	{
		// Only z is changed. It takes the angle GlobalData gives for the orientation, or 0 when
		// DoNotRotation is set.
		Vector3 euler = base.transform.localEulerAngles;
		if (DoNotRotation)
		{
		    euler.z = 0.0f;
		}
		else
		{
			euler.z = GlobalData.Instance.GetOrientationAngle(display);
		}
		base.transform.localEulerAngles = euler;
	}
	/// <summary>
	/// Subclass hooks: PreActivation runs before any entry starts, and PostActivation runs after
	/// the completion handler.
	/// </summary>
	protected virtual void PreActivation(){}
	protected virtual void PostActivation(){}
	
	public virtual int GetGUIType() { return 0; }
		
	/////////////////////////////////////////////////////////////////////////////////
	/// ACTIVATE SECTION
	/////////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Activations with the specified handler.
	/// </summary>
	/// <param name='handler'>
	/// Handler.
	/// </param>
	public void Activation(delegateActiveComplete handler)
	{
		// The root is switched on first. The handler, counter and display are then stored, so
		// entries that finish synchronously inside the loop below already see them.
		base.gameObject.active = true;
		
		PreActivation();
		
		mActiveCompleteHandler = handler;
		// The counter starts at the full entry count; the run completes when it reaches zero.
		mActiveCount = m_GUIObjects.Length;

		m_CurrentDisplay = GlobalData.Instance.CurrentDisplay;
		
		// A nested GUIBehaviour does not rotate itself and keeps its parent's rotation.
		if(IsSubGUIBehaviour == false)
		Rotation(m_CurrentDisplay);
		
		Repositioning(m_CurrentDisplay);
		
		// With no entries, the handler fires at once.
		if(mActiveCount <= 0)
		{
			ActiveComplete();
			return;
		}
		
		for(int index = 0; index < m_GUIObjects.Length; ++index)
		{
			GUIObjectData objData = m_GUIObjects[index];
            GameObject obj = objData.GameObj;
			
			// An entry without a GameObj counts as already finished.
			if(obj == null)
			{
				--mActiveCount;
				if(mActiveCount <= 0)
				{
					ActiveComplete();
				}
				continue;
			}
			
			GUIBehaviour subGUIBehaviour = obj.GetComponent<GUIBehaviour>();
			if( subGUIBehaviour != null )
			{
				// A child marked ManualActivation is not activated here and is counted as finished
				// at once.
				if( subGUIBehaviour.ManualActivation )
				{
					OnActiveFinish(null);
				}
				else
				{
					// Recurses into the child. Its completion returns through
					// OnSubGUIActivateComplete, so this entry finishes only when the child's whole
					// subtree has.
					subGUIBehaviour.Activation( new delegateActiveComplete(OnSubGUIActivateComplete) );
				}		
			}
			else
			{
				// 객체 on
				if( objData.ActiveRecursively )
				{
					obj.SetActiveRecursively(true);
				}
				else
				{
					obj.active = true;
				}
				
				// activation anim
				EZTransition transition = objData.GetTransition(true, m_CurrentDisplay);
				if( transition != null )
				{
					// An EZAnimate is added on demand, and a freshly added one is started with
					// ForceStart before any transition is added.
					EZAnimate anim = obj.GetComponent<EZAnimate>();
					if(anim == null)
					{
						anim = obj.AddComponent<EZAnimate>();
						anim.ForceStart();
					}
					// The transition is registered with the EZAnimate only once, looked up by
					// name.
					if(anim.GetIndex(transition.name) == -1) anim.AddTransition(transition);
					// The entry finishes when the transition ends; OnActiveFinish then unregisters
					// itself, so repeated runs do not stack handlers.
					transition.AddTransitionEndDelegate(OnActiveFinish);
					if( GlobalData.Instance.OptionAnimation )
					{
						anim.PlayAnim(transition.name);
					}
					else
					{
                        // With the animation option off, only EZTransitionSeq transitions are
                        // played, at zero duration and with no easing. Other transition types
                        // finish the entry at once.
                        if (transition.animationTypes[0] == EZAnimation.ANIM_TYPE.EZTransitionSeq)
                        {
						    // If nothing is registered under the suffixed name, the transition is
						    // renamed to it, its params are set to zero duration with no easing,
						    // and it is added; that name is then played.
						    string tempName = transition.name + IMMEDIATE_ANIM_NAME;
						    Debug.Log("!!!!!!!!!!!!!!" + transition.name);
						    if(anim.GetIndex(tempName) == -1)
						    {
							    EZTransition copy = transition;
							    transition.name = tempName;
							    foreach(AnimParams anim_param in transition.animParams)
							    {
								    anim_param.easing = EZAnimation.EASING_TYPE.None;
								    anim_param.duration = 0.0f;
							    }
							    anim.AddTransition(copy);
						    }
						    anim.PlayAnim(tempName);
                        }
                        else
                        {
                            OnActiveFinish(null);
                        }
					}
				}
				else
				{
					OnActiveFinish(null);
				}
			}
		}
	}
	
	void OnSubGUIActivateComplete()
	{
		OnActiveFinish(null);
	}
	
	/// <summary>
	/// Called once per finished entry, with the ended transition or with null.
	/// </summary>
	void OnActiveFinish(EZTransition transition)
	{
		if(transition != null)
		{
			transition.RemoveTransitionEndDelegate(OnActiveFinish);
		}
		mActiveCount--;

		if(mActiveCount <= 0)
			ActiveComplete();
	}
	
	/// <summary>
	/// The handler is cleared after it fires so it cannot be invoked again by this run;
	/// PostActivation runs last.
	/// </summary>
	protected void ActiveComplete()
	{
		if(mActiveCompleteHandler != null)
		mActiveCompleteHandler();
		mActiveCompleteHandler = null;
		PostActivation();
	}


	/////////////////////////////////////////////////////////////////////////////////
	/// DEACTIVATE SECTION
	/////////////////////////////////////////////////////////////////////////////////
	

	protected virtual void PreDeactivation(){}
	protected virtual void PostDeactivation(){}

	/// <summary>
	/// Deactivations with the specified handler.
	/// </summary>
	/// <param name='handler'>
	/// Handler.
	/// </param>
	/// <param name='nextActiveGUI'>
	/// Next active GUI.
	/// </param>
	/// <param name='showSplash'>
	/// Show splash.
	/// </param>
	public virtual void Deactivation(delegateDeactiveComplete handler, int nextActiveGUI, bool showSplash)
	{
		// The gameObject is not activated here. Transitions are chosen with m_CurrentDisplay as
		// stored by the last Activation.
		PreDeactivation();
		
		mDeactiveCompleteHandler = handler;
		mDeactiveCount = m_GUIObjects.Length;
		mTempNextActiveGUI = nextActiveGUI;
		mTempShowSplash = showSplash;

		if(mDeactiveCount <= 0)
		{
			DeactiveComplete();
			return;
		}
		
		for(int index = 0; index < m_GUIObjects.Length; ++index)
		{
			GUIObjectData objData = m_GUIObjects[index];
			GameObject obj = objData.GameObj;
				
			if(obj == null)
			{
				--mDeactiveCount;
				if(mDeactiveCount <= 0)
				{
					DeactiveComplete();
				}
				continue;
			}
			
			// SubGUIBehaviour check
			GUIBehaviour subGUIBehaviour = obj.GetComponent<GUIBehaviour>();
			if( subGUIBehaviour != null )
			{
				if( subGUIBehaviour.ManualActivation )
				{
					OnDeactiveFinish(null);
				}
				else
				{
					// Children are deactivated with 0 and false. Their completion reaches
					// OnSubGUIDeactiveComplete, which ignores these arguments.
					subGUIBehaviour.Deactivation( new delegateDeactiveComplete(OnSubGUIDeactiveComplete), 0, false);
				}
			}
			else
			{
				// deactivation anim
				// anim 있는지 검토하여 처리			
				EZTransition transition = objData.GetTransition(false, m_CurrentDisplay);
				// Without a transition, the object is hidden recursively at once.
				if( transition != null )
				{
					EZAnimate anim = obj.GetComponent<EZAnimate>();
					if(anim == null)
					{
						anim = obj.AddComponent<EZAnimate>();
						anim.ForceStart();
					}
					
					if(anim.GetIndex(transition.name) == -1) anim.AddTransition(transition);
					// When the transition ends, OnDeactiveFinish hides the transition's
					// MainSubject.
					transition.AddTransitionEndDelegate(OnDeactiveFinish);
					if( GlobalData.Instance.OptionAnimation )
					{
						anim.PlayAnim(transition.name);
					}
					else
					{
						// The zero-duration variant also sets floatVal to 1 and floatVal2 to 0 on
						// each param before it is added and played.
						string tempName = transition.name + IMMEDIATE_ANIM_NAME;
						Debug.Log("!!!!!!!!!!!!!!" + transition.name);
						if(anim.GetIndex(tempName) == -1)
						{
							EZTransition copy = transition;
							copy.name = tempName;
							foreach(AnimParams anim_param in copy.animParams)
							{
								anim_param.easing = EZAnimation.EASING_TYPE.None;
								anim_param.duration = 0.0f;
								anim_param.floatVal = 1.0f;
								anim_param.floatVal2 = 0.0f;
							}
							anim.AddTransition(copy);
						}
						anim.PlayAnim(tempName);
					}
				}
				else
				{
					// Hidden before the entry is counted as finished.
					obj.SetActiveRecursively(false);
					OnDeactiveFinish(null);
				}
			}
		}
	}
	
	void OnSubGUIDeactiveComplete(int nextActiveGUI, bool showSplash)
	{
		OnDeactiveFinish(null);
	}
	
	/// <summary>
	/// Unregisters itself from an ended transition and hides that transition's MainSubject
	/// recursively.
	/// </summary>
	void OnDeactiveFinish(EZTransition transition)
	{
		if(transition != null)
		{
			transition.RemoveTransitionEndDelegate(OnDeactiveFinish);
			if(transition.MainSubject != null)
			{
				transition.MainSubject.SetActiveRecursively(false);
			}
		}

		mDeactiveCount--;
		if(mDeactiveCount <= 0)
		{
            // Unity cannot start a coroutine on an inactive object. An active root therefore waits
            // for the end of the frame through WaitFrame, while an inactive root completes at
            // once.
            if (base.gameObject.active)
            {
                // delete가 서두루게 되면서 오류가 나는 것을 막아줌.
                StartCoroutine(WaitFrame());
            }
            else
            {
                DeactiveComplete();
            }
		}
	}

    System.Collections.IEnumerator WaitFrame()
    {
        yield return new WaitForEndOfFrame();
        DeactiveComplete();
    }
	
	/// <summary>
	/// Invokes the handler with the stored values, resets them, then hides and destroys the root.
	/// Unity defers Destroy until after the current frame's update, so PostDeactivation still runs
	/// on this instance.
	/// </summary>
	protected void DeactiveComplete()
	{
		if(mDeactiveCompleteHandler != null)
		mDeactiveCompleteHandler(mTempNextActiveGUI, mTempShowSplash);
		mTempNextActiveGUI = 0;
		mTempShowSplash = false;
		mDeactiveCompleteHandler = null;
		
		gameObject.SetActiveRecursively(false);
		GameObject.Destroy(gameObject);

		
		PostDeactivation();
	}

	/// <summary>
	/// Removes the object.
	/// </summary>
	/// <returns>
	/// The object.
	/// </returns>
	/// <param name='index'>
	/// Index.
	/// </param>
	public int RemoveObject(int index)
	{
		// Shifts later entries down by one, shrinks the array and returns index capped at the new
		// length. Example: removing index 2 of 3 entries returns 2, which now equals the length.
		for(int i = index; i < m_GUIObjects.Length - 1; ++i)
		{
			m_GUIObjects[i] = m_GUIObjects[i+1];
		}
		System.Array.Resize<GUIObjectData>(ref m_GUIObjects, m_GUIObjects.Length - 1);
		return Mathf.Min(index, m_GUIObjects.Length);
	}	
}

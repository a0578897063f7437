/*
 * Shows a banner message that slides in, stays three seconds, then slides out. Show first drops
 * any message still up and sizes and places the bar for the current orientation. It then shows the
 * prebuilt text registered under the given key, or the default text set to the string. The end of
 * the slide-in starts the timer coroutine, which calls Hide(false); the end of the slide-out
 * deactivates the object. mIsShow tracks whether a message is up, and mPosition, set by
 * Repositioning, is the position both slide animations use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent (typeof(EZAnimate))]
public class ResultNavigation : GUIBehaviour
{
	/// <summary>
	/// Maps a message key to a prebuilt text object, so known messages use their own material
	/// instead of the default text.
	/// </summary>
	[System.Serializable]
	public class UseStaticMaterialTextInfo
	{
		public string strKey;
		public FT_Text txtValue;
	}

	public FT_Text m_UseDefaultMaterialText;
	public GameObject m_TextObject;
	public List<UseStaticMaterialTextInfo> m_lstUseStaticMaterialTextInfo = new List<UseStaticMaterialTextInfo>();

	private FT_Text m_PrevText;
	private Dictionary<string, FT_Text> m_dctUseStaticMaterialTextInfo = new Dictionary<string, FT_Text>();

	readonly float	TIMEOUT		= 3f;
	bool			mIsShow		= false;

	static bool bOnce = true;
	ScreenOrientation		mLastOrientation;

	Vector3					mPosition;

	protected override void DoAwake()
	{
		base.DoAwake();
		foreach( UseStaticMaterialTextInfo info in m_lstUseStaticMaterialTextInfo )
		{
			// With duplicate keys the first entry wins. Every registered text starts inactive
			// until Show selects it.
			if( !m_dctUseStaticMaterialTextInfo.ContainsKey( info.strKey ) )
			{
				m_dctUseStaticMaterialTextInfo.Add( info.strKey, info.txtValue );
				info.txtValue.gameObject.active = false;
			}
		}
		m_UseDefaultMaterialText.gameObject.active = false;
	}

	protected override void DoStart()
	{
		Repositioning( GlobalData.Instance.CurrentDisplay );
	}

	/// <summary>
	/// sideBand is the screen side across the bar: the short side in portrait, the long side in
	/// landscape. bgHeight is the other side. Each padding is half the gap between that screen side
	/// and the camera base size times CameraScale. For a 1080x2160 portrait screen with a scaled
	/// base of 1080x1920, padding1 is 0 and padding2 is (2160-1920)/2 = 120.
	/// </summary>
	public void Repositioning( ScreenOrientation orientation )
	{
		mLastOrientation	= orientation;
		bool isPortrait		= orientation == ScreenOrientation.Portrait;

		SpriteRoot sr = this.gameObject.GetComponent<SpriteRoot>();

		float perspectiveScale = EZCamera.GetPerspectiveScale( transform.position.z );

		float sideBand	= (isPortrait ? Mathf.Min( Screen.width, Screen.height ) : Mathf.Max( Screen.width, Screen.height )); //측면밴드

		float bgHeight	= (isPortrait ? Mathf.Max( Screen.width, Screen.height ) : Mathf.Min( Screen.width, Screen.height )); //전체화이트배경높이(가로스크롤 처리)


		float padding1, padding2;

			Debug.Log("********* EZCamera.StaticBaseSize.y : " + EZCamera.StaticBaseSize.y);
			padding1 = (isPortrait ? Mathf.Min( EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x ) : Mathf.Max( EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x )) * EZCamera.CameraScale;
			padding1 = (sideBand - padding1) * 0.5f;

			padding2 = (isPortrait ? Mathf.Max( EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x ) : Mathf.Min( EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x )) * EZCamera.CameraScale;
			padding2 = (bgHeight - padding2) * 0.5f;

			// The width follows the screen band multiplied by perspectiveScale, while the height
			// divides the sprite's current height by it.
			int iWidth = Mathf.RoundToInt( sideBand * perspectiveScale );
			int iHeight = Mathf.RoundToInt( sr.height / perspectiveScale );

			//bgHeight 높이를 절반해서 -, + 방향값으로 구분(Portrait, Landscape)
			float baseOffsetY = (isPortrait ? 0.5f : -0.5f) * bgHeight;

			// The sprite is re-measured only when its width actually changes.
			if( sr.width != iWidth ) 
			{
				sr.width = iWidth;
				sr.CalcSize();
			}

			Vector3 vPos = this.transform.position;
			Vector3 vInfoTextPos = m_TextObject.transform.localPosition;

			// Portrait puts the bar at the positive-y edge of the background, inset by padding2.
			// Landscape puts it at the negative-x edge, inset the same way. In both cases the text
			// starts 10 units plus padding1 from the bar's left end.
			if( isPortrait ) 
			{
				vPos.x = 0f;
				vPos.y = (baseOffsetY - iHeight * 0.5f) * perspectiveScale;
				vPos.y -= padding2 * perspectiveScale;

				vInfoTextPos.x = iWidth * -0.5f + (10f + padding1) * EZCamera.GetPerspectiveScale(m_TextObject.transform.position.z);
			} 
			else 
			{
				vPos.x = (baseOffsetY + iHeight * 0.5f) * perspectiveScale;
				vPos.x += padding2 * perspectiveScale;

				vInfoTextPos.x = iWidth * -0.5f + 10f * EZCamera.GetPerspectiveScale(m_TextObject.transform.position.z);
				vInfoTextPos.x += padding1 * perspectiveScale;

				vPos.y = 0f;
			}

		Debug.Log("********* perspectiveScale : " + perspectiveScale + " isPortrait : " + isPortrait + " Screen.height : " + Screen.height);
		Debug.Log("********* vPos.x : " + vPos.x);

			//계산한 움직일 포지션 설정
			this.transform.position = vPos;
			mPosition = vPos;

			m_TextObject.transform.localPosition = vInfoTextPos;

		// The z rotation follows the angle GlobalData reports for the current orientation.
		Vector3 vAngles = this.transform.localEulerAngles;
		vAngles.z = GlobalData.Instance.GetOrientationAngle();
		this.transform.localEulerAngles = vAngles;
	}

	/// <summary>
	/// Here the paddings are the full scaled base sizes rather than half gaps, so the scale is
	/// screen size over base size on each axis, with the axes swapped in landscape. For example, a
	/// 2160x1080 landscape screen with a scaled base of 1920x1080 gives x = 1080/1080 = 1 and y =
	/// 2160/1920 = 1.125.
	/// </summary>
	void Resize( ScreenOrientation orientation ) 
	{
		bool isPortrait = orientation == ScreenOrientation.Portrait;
		float sideBand = (isPortrait ? Mathf.Min( Screen.width, Screen.height ) : Mathf.Max( Screen.width, Screen.height ));
		float bgHeight = (isPortrait ? Mathf.Max( Screen.width, Screen.height ) : Mathf.Min( Screen.width, Screen.height ));

		float padding1 = (isPortrait ? Mathf.Min( EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x ) : Mathf.Max( EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x )) * EZCamera.CameraScale;
		float padding2 = (isPortrait ? Mathf.Max( EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x ) : Mathf.Min( EZCamera.StaticBaseSize.y, EZCamera.StaticBaseSize.x )) * EZCamera.CameraScale;

		Vector3 vScale;
		vScale.x = (isPortrait ? sideBand / padding1 : bgHeight / padding2);
		vScale.y = (isPortrait ? bgHeight / padding2 : sideBand / padding1);
		vScale.z = 1;

		this.gameObject.transform.localScale = vScale;
	}

	/// <summary>
	/// A message still showing is cut off at once instead of sliding out.
	/// </summary>
	public void Show(string text)
	{
		if( mIsShow )
		{
			HideForce();
		}
		mIsShow = true;

		Repositioning( GlobalData.Instance.CurrentDisplay );
		Resize( GlobalData.Instance.CurrentDisplay );

		this.gameObject.active = true;

		// Turns off the static text chosen by the previous call, so only one text is visible.
		if( m_PrevText != null )
			m_PrevText.gameObject.active = false;

		m_UseDefaultMaterialText.gameObject.active = false;
		if( m_dctUseStaticMaterialTextInfo.ContainsKey( text ) )
		{
			Debug.Log("*** Used StaticMaterial Text ** ");
			FT_Text txtObject = m_dctUseStaticMaterialTextInfo[text];
			txtObject.gameObject.active = true;
			// The chosen text takes the position Repositioning just computed for m_TextObject.
			txtObject.transform.localPosition = m_TextObject.transform.localPosition;
			m_PrevText = txtObject;
		}
		else
		{
			Debug.Log("*** Used DefaultMaterial Text ** ");
			m_UseDefaultMaterialText.gameObject.active = true;
			m_UseDefaultMaterialText.SetText( text );
			m_UseDefaultMaterialText.transform.localPosition = m_TextObject.transform.localPosition;
		}

		// Animation 
		PlayShowAnim();
	}


	/// <summary>
	/// Both branches run a 0.2 s linear slide from mPosition. They differ only in the two direction
	/// values passed for portrait and landscape. PlayHideAnim mirrors this with the in flag set to
	/// false.
	/// </summary>
	private void PlayShowAnim()
	{
		if (mLastOrientation == ScreenOrientation.Portrait)
		{
			AnimateScreenInOut.Do(
				gameObject,
				0,1,
				// in
				true,
				mPosition, Vector3.zero,
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				0.2f,
				0,
				null,
				new EZAnimation.CompletionDelegate( OnShowAnimEnd )
				);
		}
		else
		{
			AnimateScreenInOut.Do(
				gameObject,
				-1,0,
				// in
				true,
				mPosition, Vector3.zero,
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				0.2f,
				0,
				null,
				new EZAnimation.CompletionDelegate( OnShowAnimEnd )
				);
		}


	}

	private void OnShowAnimEnd( EZAnimation anim )
	{
		// The timeout starts only if the message is still up and active, so a message hidden
		// during the slide-in never gets a timer.
		if( mIsShow && this.gameObject.active == true )
		{
			StartCoroutine( WaitSeconds( TIMEOUT ) );
		}
	}

	private IEnumerator WaitSeconds( float sec )
	{
		yield return new WaitForSeconds( sec );
		Hide( false );
	}

	/// <summary>
	/// With bForce the object is deactivated at once. mIsShow is then false, so the method returns
	/// before any out animation. Without force, only a visible message animates out.
	/// </summary>
	public void Hide(bool bForce)
	{
		if( bForce == true )
		{
			HideForce();
		}


		if( mIsShow == false )
			return;

		mIsShow = false;

		// Animation 
		PlayHideAnim();
	}

	/// <summary>
	/// The EZAnimate component is guaranteed by the RequireComponent attribute on the class.
	/// </summary>
	private void HideForce()
	{
		mIsShow = false;
		EZAnimate anim = this.gameObject.GetComponent<EZAnimate>();
		anim.StopAnim();

		// 강제로 숨길시 오브젝트를 비활성화시킴
		this.gameObject.SetActiveRecursively( false );
	}


	private void PlayHideAnim()
	{
		if (mLastOrientation == ScreenOrientation.Portrait)
		{
			AnimateScreenInOut.Do(
				gameObject,
				0,1,
				// out
				false,
				mPosition, Vector3.zero,
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				0.2f,
				0,
				null,
				new EZAnimation.CompletionDelegate( OnHideAnimEnd )
				);
		}
		else
		{
			AnimateScreenInOut.Do(
				gameObject,
				-1,0,
				// out
				false,
				mPosition, Vector3.zero,
				EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
				0.2f,
				0,
				null,
				new EZAnimation.CompletionDelegate( OnHideAnimEnd )
				);
		}
	}
	
	private void OnHideAnimEnd( EZAnimation anim ) 
	{
		this.gameObject.SetActiveRecursively( false );
	}
}

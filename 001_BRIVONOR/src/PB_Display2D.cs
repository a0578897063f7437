using UnityEngine;
using System.Collections;

//============================================================
//File Name : PB_Display2D.cs
//Create Date : 2011년 1월 26일
//Update Date : 2011년 1월 28일

//Description : 우리는 보이는 화면의 픽셀좌표계와 게임내의 월드좌표계에서 2D 게임을 진행한다.

//History	: 	PB_Display.cs가 2011년 6월 24일을 마지막으로 더이상 업데이트되지 않을 것을 대비해 새로 생성
//============================================================

/// <summary>
/// Display2D.
/// </summary>
public class PB_Display2D : UnityBehaviour
{
	/// <summary>
	/// EOverScreen.
	/// </summary>
	public enum EOverScreen
	{
		/// <summary>
		/// Bit flags, so IsInScreen can OR several sides together; a corner position reports both a
		/// horizontal and a vertical side.
		/// </summary>
		None = 0,
		OVER_LEFT = 1, //1	= 0001
		OVER_RIGHT  = 2, //2	= 0010
		OVER_TOP	 = 4, //4	= 0100
		OVER_BOTTOM	  = 8, //8	= 1000
	}
	
	/// <summary>
	/// EShakeDir.
	/// </summary>
	public enum EShakeDir
	{
		None = 0,
		/// <summary>
		/// Both equals X | Y, so BeginShake tests X and Y independently and Both enables each axis.
		/// </summary>
		X = 1,
		Y = 2,
		Both = 3,
	}
	
	/// <summary>
	/// Display Init Flag.
	/// </summary>
	public static bool DisplayInit = false;
	
	private static PB_Display2D	_Self					= null;
	
	private static Camera		_MainCamera			= null;
	private static int			_ScreenPixelW		= 0;		//보이는 화면상의 픽셀수
	private static int			_ScreenPixelH		= 0;		//보이는 화면상의 픽셀수
	private static float		_WorldLeft			= 0.0f;	//게임 world 좌표계상의 x축 왼쪽 값
	private static float		_WorldRight			= 0.0f;	//게임 world 좌표계상의 x축 오른쪽 값
	private static float		_WorldTop			= 0.0f;	//게임 world 좌표계상의 y축 위쪽 값
	private static float		_WorldBottom		= 0.0f;	//게임 world 좌표계상의 y축 아래쪽 값
	private static float 		_WorldWidth			= 0.0f;		//게임 world 좌표에서의 폭길이
	private static float 		_WorldHeight		= 0.0f;		//게임 world 좌표에서의 높이
	private static float		_WorldUnitsPerScreenPixel	= 0.0f;		//한 픽셀에 대항하는 게임상의 unit 값
	
	/// <summary>
	/// Persistent.
	/// </summary>
	public bool Persistent = false;
	/// <summary>
	/// M_s the seperate I pad aspect.
	/// </summary>
	public bool	m_SeperateIPadAspect = false;
	
	/// <summary>
	/// Gets the cam.
	/// </summary>
	/// <value>
	/// The cam.
	/// </value>
	public static Camera	Cam {		  
		get { 
			return _MainCamera;	  
		}
		
	}
	/// <summary>
	/// Dos the start.
	/// </summary>
	protected override void DoStart()
	{
		if (Persistent) {
			DontDestroyOnLoad(this);
			DisplayInit = true;
		}
	}
	/// <summary>
	/// Dos the awake.
	/// </summary>
	protected override void DoAwake()
	{
		_MainCamera = Camera.mainCamera;
		_Self = this;
	}

	/// <summary>
	/// Ratio of the current screen to a 960x640 layout (640x960 in portrait), taking the smaller
	/// axis so the layout fits without cropping.
	/// </summary>
	public static float cameraScale = 1f;

	public static void Init()
	{
		if(_Self == null){
			return;
		}
		// Orientation is applied first because Camera2DSetup reads Screen.orientation to choose
		// which screen side counts as width.
		OrientationInit();
		_Self.Camera2DSetup();
		// A non-persistent display object is switched off once setup has filled the static fields,
		// which keep their values after it is disabled.
		if(!_Self.Persistent){
			_Self.gameObject.SetActiveRecursively(false);
		}
	}

	static ScreenOrientation m_displayOrientation = ScreenOrientation.LandscapeLeft;
	private static void OrientationInit()
	{
		m_displayOrientation = (ScreenOrientation)PlayerPrefs.GetInt("CurrentDisplay", (int) ScreenOrientation.LandscapeLeft);
		PBN_System_Helper.Instance.SetOrientation( m_displayOrientation );
	}

	public static void UnInit()
	{
	}
	
	/// <summary>
	/// Camera2s the d_ rect.
	/// </summary>
	private void Camera2DSetup()
	{	
		// Width and height are picked by orientation rather than read directly, so a screen that
		// has not rotated yet still gives landscape as long x short.
		int sW = Screen.orientation == ScreenOrientation.Portrait? Mathf.Min(Screen.width, Screen.height):Mathf.Max(Screen.width, Screen.height);
		int sH = Screen.orientation == ScreenOrientation.Portrait? Mathf.Max(Screen.width, Screen.height):Mathf.Min(Screen.width, Screen.height);

        Debug.Log (string.Format ("PB_Display2D setup Size : {0}, {1}", sW, sH));
        Debug.Log ("**************** PB_Display2D Screen.orientation : " + Screen.orientation);
        if (Screen.orientation == ScreenOrientation.Portrait) {
			// For example, a 2048x1536 landscape screen gives min(1536/640, 2048/960) = min(2.4,
			// 2.13) = 2.13.
			cameraScale = Mathf.Min(sH/960f, sW/640f);
		} else {
			cameraScale = Mathf.Min(sH/640f, sW/960f);
		}
		EZCamera.m_CameraScale = cameraScale;
		
		_MainCamera.orthographic = true;	
		// Half the pixel height makes one world unit equal one screen pixel vertically.
		_MainCamera.orthographicSize = (sH * 0.5f);
		
		Debug.Log ("-- ortho:" + _MainCamera.orthographicSize + " scale:" + cameraScale);
		
		if( cameraScale != 1.0f )
		{
			Debug.Log(string.Format("PB_Display2D Need Resizing components:{0}", cameraScale));
		}
		
		_ScreenPixelW = sW;
		_ScreenPixelH = sH;
		
		// With orthographicSize at sH/2 this comes to exactly cameraScale, for example 2.13 on a
		// 2048x1536 screen.
		_WorldUnitsPerScreenPixel = ( _MainCamera.orthographicSize * 2.0f ) / _ScreenPixelH * cameraScale;
		
		// The world bounds come from the camera, so they shift with its position; the camera must
		// be in place before Init runs.
		Vector3 pos1 = ScreenToWorld(new Vector3(0,0,0));
		Vector3 pos2 = ScreenToWorld(new Vector3(_ScreenPixelW,_ScreenPixelH,0));
		
		_WorldWidth		= pos2.x - pos1.x;
		_WorldHeight	= pos2.y - pos1.y;
		
		_WorldLeft	= pos1.x;
		_WorldRight	= pos2.x;
		_WorldBottom	= pos1.y;
		_WorldTop	= pos2.y;
	}
	
	
	/// <summary>
	/// Gets the width of the screen.
	/// </summary>
	/// <value>
	/// The width of the screen.
	/// </value>
	public static int	ScreenWidth
	{
		get
		{
			return _ScreenPixelW;	
		}
	}	
	
	/// <summary>
	/// Gets the height of the screen.
	/// </summary>
	/// <value>
	/// The height of the screen.
	/// </value>
	public static int	ScreenHeight
	{
		get
		{
			return _ScreenPixelH;	
		}
	}
	
	/// <summary>
	/// Screens to world.
	/// </summary>
	/// <returns>
	/// The to world.
	/// </returns>
	/// <param name='_point'>
	/// _point.
	/// </param>
	public static Vector3 ScreenToWorld(Vector3 _point)
	{
		if(null != _MainCamera)
			return _MainCamera.ScreenToWorldPoint(_point);
		return Vector3.zero;
	}
	
	/// <summary>
	/// Worlds to screen.
	/// </summary>
	/// <returns>
	/// The to screen.
	/// </returns>
	/// <param name='_point'>
	/// _point.
	/// </param>
	public static Vector3 WorldToScreen(Vector3 _point)
	{
		if(null != _MainCamera)
			return _MainCamera.WorldToScreenPoint(_point);
		return Vector3.zero;
	}
	
	/// <summary>
	/// Converts from point to native point.
	/// </summary>
	/// <returns>
	/// The from point.
	/// </returns>
	/// <param name='_point'>
	/// _point.
	/// </param>
	public static Vector2	PointToNativePoint(Vector3 _point)
	{
		// Takes a world point measured from the screen centre and returns GUI coordinates with y
		// flipped so the origin is top left. For example, on 960x640 at scale 1, (0,0) maps to
		// (480,320).
		float x =  (ScreenWidth * 0.5f) + (_point.x * cameraScale);
		float y = (ScreenHeight * 0.5f) + (_point.y * cameraScale);
		
		return new Vector2 ( x, ScreenHeight - y );
	}
	
	/// <summary>
	/// Converts from rect to native rect.
	/// </summary>
	/// <returns>
	/// The from rect.
	/// </returns>
	/// <param name='_point'>
	/// _point.
	/// </param>
	public static Rect	PointToNativeRect(Vector3 _point, float width, float height)
	{
		Vector2 v2	= PointToNativePoint(_point);
		// The rectangle's top-left corner is the converted point and its size is scaled, so the
		// point is a corner, not a centre.
		return new Rect (v2.x, v2.y
					, width  * cameraScale
					, height * cameraScale);
	}
	
	
	/// <summary>
	/// Converts from rect to native rect.
	/// </summary>
	/// <returns>
	/// The from rect.
	/// </returns>
	/// <param name='_center'>
	/// _center.
	/// </param>
	public static Rect	CenterToNativeRect(Vector3 _center, float width, float height)
	{
		Vector2 v2	= PointToNativePoint(_center);
		width *= cameraScale;
		height *= cameraScale;
		return new Rect (v2.x-(width*0.5f), v2.y-(height*0.5f)
						, width
						, height);
	}
	
	/// <summary>
	/// Converts from size to native rect.
	/// </summary>
	/// <returns>
	/// The from size.
	/// </returns>
	/// <param name='_point'>
	/// _point.
	/// </param>
	public static Rect		SizeToNativeRect(float width, float height )
	{
		return new Rect(0, 0, width*cameraScale, height*cameraScale );
	}
	
	
	/// <summary>
	/// Converts from value to native.
	/// </summary>
	/// <returns>
	/// The from value.
	/// </returns>
	/// <param name='_point'>
	/// _point.
	/// </param>
	public static float		ToNative(float val )
	{
		return ( val * cameraScale );
	}
	
	/// <summary>
	/// Gets the width of the world.
	/// </summary>
	/// <value>
	/// The width of the world.
	/// </value>
	public static float		WorldWidth
	{
		get
		{
			return _WorldWidth;
		}
	}	
	
	/// <summary>
	/// Gets the height of the world.
	/// </summary>
	/// <value>
	/// The height of the world.
	/// </value>
	public static float		WorldHeight
	{
		get
		{
			return _WorldHeight;
		}
	}
	
	/// <summary>
	/// Gets the left position.
	/// </summary>
	/// <value>
	/// The left position.
	/// </value>
	public static float		LeftPosition
	{
		get
		{
			return _WorldLeft;
		}
	}
	
	/// <summary>
	/// Gets the right position.
	/// </summary>
	/// <value>
	/// The right position.
	/// </value>
	public static float		RightPosition
	{
		get
		{
			return _WorldRight;
		}
	}
	
	/// <summary>
	/// Gets the top position.
	/// </summary>
	/// <value>
	/// The top position.
	/// </value>
	public static float		TopPosition
	{
		get
		{
			return _WorldTop;
		}
	}
	
	/// <summary>
	/// Gets the bottom position.
	/// </summary>
	/// <value>
	/// The bottom position.
	/// </value>
	public static float		BottomPosition
	{
		get
		{
			return _WorldBottom;
		}
	}	
	
	/// <summary>
	/// Gets the world units per screen pixel.
	/// </summary>
	/// <value>
	/// The world units per screen pixel.
	/// </value>
	public static float		WorldUnitsPerScreenPixel
	{
		get
		{
			return _WorldUnitsPerScreenPixel;
		}
	}
	
	/// <summary>
	/// Returns on which sides the position lies outside the screen.
	/// </summary>
	/// <returns>
	/// The sides that are exceeded, or None.
	/// </returns>
	/// <param name='_position'>
	/// _position.
	/// </param>
	public static EOverScreen	IsInScreen(Vector3 _position)
	{
		// A position exactly on an edge counts as inside; only strict overshoot sets a flag.
		Vector3 pos = WorldToScreen(_position);	
		
		EOverScreen _overScreen = EOverScreen.None;
		if(pos.x < 0) //left
		{
			_overScreen |= EOverScreen.OVER_LEFT;
		}
		if(pos.x > _ScreenPixelW ) //right
		{
			_overScreen |= EOverScreen.OVER_RIGHT;
		}
		if(pos.y < 0) //bottom
		{
			_overScreen |= EOverScreen.OVER_BOTTOM;
		}
		if(pos.y > _ScreenPixelH) //top
		{
			_overScreen |= EOverScreen.OVER_TOP;
		}
		
		
		return _overScreen;
	}
	
	
	/// <summary>
	/// Shakes the camera.
	/// </summary>
	/// <param name='dir'>
	/// Dir.
	/// </param>
	/// <param name='duration'>
	/// Duration.
	/// </param>
	public static void ShakeCamera(EShakeDir dir, float duration)
	{
		if(EShakeDir.None == dir)
			return;
		
		// A zero or negative duration would divide by zero or run backwards in BeginShake, so both
		// are refused here.
		if( 0.0f >= duration )
			return;
		
		// Needs Init to have run with an awake instance; _Self is null before that. Overlapping
		// shakes each restore their own start position when they end.
		if(!_Self.gameObject.active)
			_Self.gameObject.SetActiveRecursively(true);
		_Self.StartCoroutine( _Self.BeginShake(dir, duration) );
	}
	
	/// <summary>
	/// Begins the shake.
	/// </summary>
	/// <returns>
	/// The shake.
	/// </returns>
	/// <param name='dir'>
	/// Dir.
	/// </param>
	/// <param name='duration'>
	/// Duration.
	/// </param>
	private IEnumerator BeginShake(EShakeDir dir, float duration)
	{
		float beginTime			= Time.time;
		float endTime				= beginTime + duration;
		float elapsedTime		= 0.0f;
		
		float interval				= Mathf.Abs(duration);
		
		float PIx2					= 2.0f * Mathf.PI;
		
		Vector3	magnitude		= Vector3.zero;  
		Vector3 oscillations	= Vector3.zero;  
	    
		float factor					= 0.0f;
		float invFactor_magnitude	= 0.0f;
		
		// The shake moves this component's transform, not the main camera directly, and ends by
		// putting it back here.
		Vector3 start_position	= transform.position;
		Vector3 temp_position	= start_position;
		
		if( (EShakeDir.X == dir) || (EShakeDir.Both == dir) )
		{
			magnitude.x		= 10.0f;
			oscillations.x	= 10.0f;
		}
		
		if( (EShakeDir.Y == dir) || (EShakeDir.Both == dir) )
		{
			magnitude.y		= 10.0f;
			oscillations.y	= 10.0f;
		}
		
		while(Time.time < endTime)
		{
			elapsedTime 			= Time.time - beginTime;  
			factor					= elapsedTime / interval;  
			invFactor_magnitude		= (1.0f - factor);  
			// Ten oscillations over the duration, with the amplitude fading linearly from 10 units
			// at the start to 0 at the end.
			factor *= PIx2;  
			
			temp_position.x		= start_position.x + ( Mathf.Sin (factor * oscillations.x ) * magnitude.x * invFactor_magnitude );  
	        temp_position.y		= start_position.y + ( Mathf.Sin (factor * oscillations.y ) * magnitude.y * invFactor_magnitude );  
	        transform.position	= temp_position;
	        
			yield return null; 
		}
		
		transform.position = start_position;
	}
}

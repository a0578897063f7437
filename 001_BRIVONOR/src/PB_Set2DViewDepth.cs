using UnityEngine;

//============================================================
//File Name : PB_Set2DViewDepth.cs
//Create Date : 2011년 5월 9일
//Update Date : 2011년 5월 9일

//Description : 2D 에서 카메라와 같은 위치에 서있는 객체들의 깊이값을 타이핑하자.
//를 위해 만들어진 클래스는 특별히 다른 조건 없이 2D 게임에서 검사할 필요 없이 Camera가 바라보는 Z위치여부만 검사해서 리턴해준다.
//============================================================

/// <summary>
/// Display2 d_ set view depth.
/// </summary>
public class PB_Set2DViewDepth : UnityBehaviour {

	public float ZDepthFromCamera;
	
	/// <summary>
	/// Dos the awake.
	/// </summary>
	protected override void DoAwake()
	{
		// Runs in Awake, so it depends on PB_Display2D having already run its own Awake and set
		// Cam; otherwise the position is left unchanged.
		if( null != PB_Display2D.Cam)
		{		
			Vector3 v = PB_Display2D.Cam.transform.position;
			v.z += ZDepthFromCamera;
			transform.position = v;
		}
		
	}
}

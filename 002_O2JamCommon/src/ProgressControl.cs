/*
 * Drives a gauge sprite by truncating its right edge to a fraction read from OnProgressData.
 * Manual types refresh only when StartTimer is called. Auto types also start a coroutine that
 * refreshes every m_UpdateCycleSeconds until the object is disabled. OnProgressUpdate is called on
 * each refresh so callers can react.
 */
using UnityEngine;
using System.Collections;

public class ProgressControl : UnityBehaviour
{
	public delegate float ProgressDataDelegate();
	public delegate void ProgressUpdateDelegate();

	public GlobalEnum.ProgressType type;
	
	public int m_UpdateCycleSeconds;
	float m_Percent;
	
	public PackedSprite m_Gauge;
	public ProgressDataDelegate OnProgressData;
	public ProgressUpdateDelegate OnProgressUpdate;


	/// <summary>
	/// Every type other than the two decrease types counts as increasing.
	/// </summary>
	public bool isIncrease()
	{
		if( type == GlobalEnum.ProgressType.AUTO_DECREASE || 
			type == GlobalEnum.ProgressType.MANUAL_DECREASE )
		{
			return false;
		}
		
		return true;
	}
	
	protected override void DoOnEnable()
	{

		if( this.m_Gauge == null ) return;
		
		// The gauge is emptied first; MANUAL_DECREASE returns with it left that way, while
		// AUTO_DECREASE is then filled.
		this.m_Gauge.TruncateRight(0.0f);

		
		if( type == GlobalEnum.ProgressType.MANUAL_DECREASE || 
			type == GlobalEnum.ProgressType.MANUAL_DECREASE )
		{
			return;
		}
		
		switch( type )
		{
			case GlobalEnum.ProgressType.AUTO_DECREASE		: 
			case GlobalEnum.ProgressType.MANUAL_DECREASE	: 
				m_Gauge.TruncateRight(1.0f);
				break;
				
			case GlobalEnum.ProgressType.AUTO_INCREASE :
				m_Gauge.TruncateRight(0.0f);
				break;
				
			case GlobalEnum.ProgressType.MANUAL_INCREASE :
				m_Gauge.TruncateRight(0.0f);
				break;	
		}
		
	}
	
	protected override void DoOnDisable()
	{

		// Manual types never start the coroutine, so there is nothing to stop.
		if( type == GlobalEnum.ProgressType.MANUAL_INCREASE || 
			type == GlobalEnum.ProgressType.MANUAL_DECREASE )
		{
			return;
		}
		
		StopTimer();
	}
	
	#region 수동으로 진행하는 프로그레스 바 제어하는 메서드
	/// <summary>
	/// Starts the timer.
	/// 자동으로 진행되는 프로그레스바의 진행을 시작하는 메서드 
	/// 또는 프로그래스바를 갱신 시킨다.
	/// </summary>
	public void StartTimer()
	{
		// OnProgressUpdate runs here and again inside _Update, so a start fires it twice.
		if( OnProgressUpdate != null) OnProgressUpdate();
		
		_Update();
		
		if( type == GlobalEnum.ProgressType.MANUAL_DECREASE || 
			type == GlobalEnum.ProgressType.MANUAL_INCREASE )
		{
			return;
		}
		
		// The coroutine is started by name so StopTimer can stop it by the same name.
		StartCoroutine("_UpdateProgress");

	}
	
	/// <summary>
	/// Stops the timer.
	/// 자동으로 진행되는 프로그레스바의 진행을 멈추는 메서드 
	/// </summary>
	private void StopTimer()
	{
		StopCoroutine("_UpdateProgress");
	}
	
	private void _Update()
	{
		if( m_Gauge != null && OnProgressData != null )
		{
			this.m_Gauge.TruncateRight(OnProgressData());			
		}
		
		if( OnProgressUpdate != null) OnProgressUpdate();
	}
	#endregion
	
	#region 자동으로 진행하는 프로그레스 바 제어하는 메서드

	private IEnumerator _UpdateProgress() 
	{	
		while(true)
		{
			yield return new WaitForSeconds(m_UpdateCycleSeconds);
			_Update();
		}
	
	}	
	#endregion
}

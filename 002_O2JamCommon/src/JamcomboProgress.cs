using UnityEngine;

public class JamcomboProgress : UnityBehaviour 
{
	public	Animation							m_jamEffect;
	public	Transform							m_startPos;
	public  SpriteRoot							m_left;
	public  SpriteRoot							m_right;
	public SpriteRoot							m_center;

	public	Color								m_gageColor;

	/// <summary>
	/// Static scratch vector, shared by every instance, used to set positions without allocating.
	/// </summary>
	private										static	Vector3	vec3		= Vector3.zero;

	private float								m_sideWidth;
	private float								m_value;
	private float								fMaxWidth;
	private bool								m_bUpdate;

	/// <summary>
	/// Subtracted from the cap and center widths and added to the right cap's x.
	/// </summary>
	private float								m_fErrorValue = -1f;

	private float								fValue;

	protected override void DoStart()
	{
		// Example: a left width of 10 and a center width of 100 give a side width of 9 and a
		// maximum width of 109.
		m_sideWidth = m_left.width + m_fErrorValue;
		fMaxWidth = m_center.width + m_sideWidth;

		m_left.transform.localPosition = new Vector3( m_startPos.localPosition.x, m_startPos.localPosition.y, m_startPos.localPosition.z );
		m_left.Hide( true );
		m_right.transform.localPosition = new Vector3( m_startPos.localPosition.x, m_startPos.localPosition.y, m_startPos.localPosition.z );
		m_right.Hide( true );
		m_center.transform.localPosition = new Vector3( m_startPos.localPosition.x + m_sideWidth, m_startPos.localPosition.y, m_startPos.localPosition.z );
		m_center.Hide( true );

		if(m_jamEffect != null){
			m_jamEffect.renderer.enabled = false;
		}
	}

	private void Update()
	{
		if ( m_bUpdate == false )
			return;

		// Clearing the flag makes Update redraw only after the next Value set.
		m_bUpdate = false;

		m_value = Mathf.Clamp01( m_value );

		UpdateProgress();
	}

	public void ShowDisableImg(bool bShow)
	{
		if(bShow == true){
			// Redraws at full straight away instead of waiting for Update.
			m_value = 1;
			UpdateProgress();

			m_left.SetColor(m_gageColor);
			m_right.SetColor(m_gageColor);
			m_center.SetColor(m_gageColor);
		}
		else{
			m_left.SetColor(Color.white);
			m_right.SetColor(Color.white);
			m_center.SetColor(Color.white);

			m_left.Hide( true );
			m_right.Hide( true );
			m_center.Hide( true );
		}
	}

	private void UpdateProgress()
	{
		fValue = fMaxWidth * m_value;

		vec3.Set( m_startPos.localPosition.x + fValue + m_fErrorValue, m_startPos.localPosition.y, m_startPos.localPosition.z );
		m_right.transform.localPosition = vec3;
		// The parts appear only when the filled width is wider than both caps together. Example: a
		// value of 0.1 gives 10.9, which is less than 18, so all three are hidden.
		if ( m_sideWidth * 2 < fValue )
		{
			m_right.Hide( false );

			vec3.Set( m_startPos.localPosition.x, m_startPos.localPosition.y, m_startPos.localPosition.z );
			m_left.transform.localPosition = vec3;
			m_left.Hide( false );

			m_center.Hide( false );

			fValue = fValue - m_sideWidth;
			// Gives the center's fill fraction. Example: a value of 0.5 gives 54.5, minus 9 is
			// 45.5, divided by 99 is about 0.46.
			fValue = fValue / ( m_center.width + m_fErrorValue );

			m_center.TruncateRightNoUVUpdate( fValue );
		}
		else
		{
			m_right.Hide( true );
			m_left.Hide( true );
			m_center.Hide( true );
		}
	}

	public void PlayJamEffect()
	{
		m_jamEffect.Play();
	}

	public float Value
	{
		set
		{
			m_value = value;
			m_bUpdate = true;
		}

		get
		{
			return m_value;
		}
	}
}

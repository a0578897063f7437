/*
 * Shows a single tappable tooltip above or below a UI object, sizes its button to the text's line
 * count, and calls back once when tapped. One instance is found in the scene and cached. Init must
 * run once before Show to capture the texts' rest positions and the button's base size. Show, a
 * tap and Close each first hide both variants, so only one is ever visible.
 */
using UnityEngine;

public class TouchTip : UnityBehaviour
{
	private const float m_fExtendWidth = 400.0f;

	public UIButton 	m_btnTipLower = null;
	public FT_Text 		m_txtTipLower = null;

	public UIButton 	m_btnTipUpper = null;
	public FT_Text 		m_txtTipUpper = null;

	public delegate void delegateOnClicked();
	private delegateOnClicked m_OnClickedHandler = null;

	private bool m_bShow = false;

	private Vector3 m_vec3TipLowerLocalPosition = Vector3.zero;
	private Vector3 m_vec3TipUpperLocalPosition = Vector3.zero;

	private float m_fTipButtonWidth;
	private float m_fTipButtonHeight;

	private static TouchTip _instance = null;
	public static TouchTip Instance
	{
		get
		{
			if( _instance == null )
			{
				// The scene is searched only while nothing is cached; if no instance exists, the
				// error is logged and null is returned, so every later access searches again.
				_instance = FindObjectOfType( typeof( TouchTip ) ) as TouchTip;
				if( _instance == null )
				{
					Debug.LogError( "TouchTip object not found!" );
				}
			}

			return _instance;
		}
	}

	private void Clear()
	{
		m_btnTipLower.Hide( true );
		m_txtTipLower.SetText( string.Empty );

		m_btnTipUpper.Hide( true );
		m_txtTipUpper.SetText( string.Empty );
	}

	public void Init()
	{
		Clear();

		m_btnTipLower.SetValueChangedDelegate( OnClicked );
		m_btnTipUpper.SetValueChangedDelegate( OnClicked );

		m_vec3TipLowerLocalPosition = m_txtTipLower.transform.localPosition;
		m_vec3TipUpperLocalPosition = m_txtTipUpper.transform.localPosition;

		// Both variants are sized from the lower button's measurements.
		m_fTipButtonWidth = m_btnTipLower.width;
		m_fTipButtonHeight = m_btnTipLower.height;
	}

	public void Show( GameObject _objParent, string _strText, bool _bUp = false, delegateOnClicked _OnClickedHandler = null, bool _bUseExtendWidth = false )
	{
		Clear();
		m_bShow = true;

		// The tip takes the parent's world position; placement above or below comes from the two
		// prebuilt variants.
		gameObject.transform.position = _objParent.transform.position;
		float fLineCnt;
		float fVerticesHeight;
		float fWidth = ( !_bUseExtendWidth ) ? m_fTipButtonWidth : m_fTipButtonWidth + m_fExtendWidth;
		
		if( _bUp == true )
		{
			m_btnTipUpper.Hide( false );

			m_txtTipUpper.SetText( _strText );

			fLineCnt = GetLineCount( m_txtTipUpper );
			fVerticesHeight = m_txtTipUpper.GetVerticesHeight();
			// Example: a base height of 60, a vertex height of 20 and a LineCount of 3 (counted as
			// 2) give a height of 100, and the text is raised by 40 to stay at the grown top.
			m_btnTipUpper.SetSize(  fWidth, m_fTipButtonHeight + ( fVerticesHeight * fLineCnt) );

			// With the wider layout the button gains 400 units, and the text moves 200 right in
			// the upper tip or 200 left in the lower one.
			float fTextPosX = ( !_bUseExtendWidth ) ? m_vec3TipUpperLocalPosition.x : m_vec3TipUpperLocalPosition.x + ( m_fExtendWidth / 2 );
			m_txtTipUpper.transform.localPosition = new Vector3( fTextPosX,	m_vec3TipUpperLocalPosition.y + ( fVerticesHeight * fLineCnt), m_txtTipUpper.transform.localPosition.z );
		}
		else
		{
			m_btnTipLower.Hide( false );

			m_txtTipLower.SetText( _strText );
			
			fLineCnt = GetLineCount( m_txtTipLower );
			fVerticesHeight = m_txtTipLower.GetVerticesHeight();
			m_btnTipLower.SetSize( fWidth, m_fTipButtonHeight + ( fVerticesHeight * fLineCnt ) );

			float fTextPosX = ( !_bUseExtendWidth ) ? m_vec3TipLowerLocalPosition.x : m_vec3TipLowerLocalPosition.x - ( m_fExtendWidth / 2 ); 
			m_txtTipLower.transform.localPosition = new Vector3( fTextPosX, m_vec3TipLowerLocalPosition.y, m_txtTipLower.transform.localPosition.z );
		}

		m_OnClickedHandler = _OnClickedHandler;
	}

	float GetLineCount( FT_Text _Text )
	{
		int nLineCnt = _Text.LineCount;

		// Zero or one reported line counts as one; higher counts are reduced by one, so 4 becomes
		// 3.
		if( nLineCnt == 0 || nLineCnt == 1 )
		{
			nLineCnt = 1;
		}
		else
		{
			nLineCnt--;
		}

		return nLineCnt;
	}

	public bool IsShow()
	{
		return m_bShow;
	}

	private void OnClicked( IUIObject _Obj )
	{
		// The handler runs once and is then dropped, so a later tap without a new Show calls
		// nothing.
		m_bShow = false;

		Clear();

		if( m_OnClickedHandler != null )
		{
			m_OnClickedHandler();
		}

		m_OnClickedHandler = null;
	}

	public void Close()
	{
		// Close does nothing unless a tip is showing, and unlike a tap it never invokes the
		// handler.
		if( m_bShow == false )
		{
			return;
		}

		m_bShow = false;

		m_bShow = false;

		Clear();

		m_OnClickedHandler = null;
	}
}

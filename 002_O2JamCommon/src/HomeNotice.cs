/*
 * Shows login notices in a pop-up one image at a time. Initialize filters the list and sizes the
 * seen flags. Active wires the buttons, blocks other input and loads the first image. The arrow
 * buttons cycle through the notices with wraparound. The close button first jumps to any unseen
 * notice. Only after that does Close hide the panel, store whether the check box was ticked and
 * today's day, and queue the first-login reward alert if one is pending.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class HomeNotice : UnityBehaviour
{
    public delegate void delegateCloseBtnDown();

    public ImageLoader		m_ImageLoader;
    public UIButton			m_btnInput = null;
    public UIButton			m_btnLeft = null;
    public UIButton			m_btnRight = null;
    public UIButton			m_btnclose = null;
    public GameObject       m_checkImg = null;
	public UIStateToggleBtn	m_check = null;
    
    /// <summary>
    /// Filtered notices in display order; null until Initialize runs, and Active treats null or
    /// empty as nothing to show.
    /// </summary>
    private LoginNotifycation[] m_data = null;
    private int				m_nCurrentIndex = 0;
    /// <summary>
    /// Indexed like m_data; DownloadImage sets an entry to true when that notice is loaded.
    /// </summary>
    private bool[]			m_bShow;
    
    /// <summary>
    /// Invoked at the very start of Close, before input is released and GlobalData is updated.
    /// </summary>
    public delegateCloseBtnDown m_onCloseBtnDown = null;

    /// <summary>
    /// Removes entries whose type is below 2 from the list passed in, so the caller's list is
    /// changed too; only types of 2 or more remain for OnSelectButtonDown.
    /// </summary>
    public void Initialize( List<LoginNotifycation> list )
    {
		for( int i=0; i<list.Count; ++i )
		{
			if( list[i].type < 2 )
			{
				list.RemoveAt( i );
				// Step back so the element that slid into slot i is tested as well. Example: types
				// [1,2,0,3] leave [2,3].
				--i;
			}
		}
		
        m_data = list.ToArray();
		
        // m_bShow is allocated on the first call and again when the list outgrows it. It records
        // which notices have been displayed, which lets the close button step to the first unseen one.
        if( m_bShow == null || m_bShow.Length < m_data.Length )
        {
            m_bShow = new bool[m_data.Length];
            for( int i=0; i<m_data.Length; ++i )
            {
                m_bShow[i] = false;
            }
        }
    }

    /// <summary>
    /// With no data it goes straight to Close, so the close callback and the GlobalData updates
    /// still happen.
    /// </summary>
    public void Active()
    {
        if(m_data==null || m_data.Length==0)
        {
            Close();
            return;
        }
        gameObject.SetActiveRecursively(true);
		// Delegates are set on each activation, not once at startup.
		m_check.SetValueChangedDelegate( CheckToggleDown );
        // Blocks input to the rest of the GUI while shown; Close calls BlockInput again on the way
        // out.
        GUI_Main.Instance.BlockInput(true, false, false);
		// The check box starts unticked every time, so ShowHomeNotice becomes false only if it is
		// ticked during this showing.
		m_check.SetToggleState("Unchecked");
		m_checkImg.active = false;
        
        m_btnLeft.SetValueChangedDelegate(OnLeftButtonDown);
        m_btnRight.SetValueChangedDelegate(OnRightButtonDown);
        m_btnclose.SetValueChangedDelegate(OnCloseDown);
		m_btnInput.SetValueChangedDelegate( OnSelectButtonDown );
		
        m_nCurrentIndex = 0;
        // Loads notice 0, which also marks it as seen.
        DownloadImage();

        // The arrows are hidden when there is only one notice to show.
        if(m_data.Length == 1)
        {
            m_btnRight.gameObject.SetActiveRecursively(false);
            m_btnLeft.gameObject.SetActiveRecursively(false);
        }
        else
        {
            m_btnRight.gameObject.SetActiveRecursively(true);
            m_btnLeft.gameObject.SetActiveRecursively(true);
        }
    }

	/// <summary>
	/// Keeps the check mark image in step with the toggle state.
	/// </summary>
	void CheckToggleDown( IUIObject obj )
	{
		if ( m_check.StateName == "Checked" )
		{
			m_checkImg.active = true;
		}
		else
		{
			m_checkImg.active = false;
		}
	}
	
    public void Close()
    {
        if(m_onCloseBtnDown != null)
        {
            m_onCloseBtnDown();
        }

		m_nCurrentIndex = 0;
        m_ImageLoader.Close();
        GUI_Main.Instance.BlockInput(false, false, true);

		if ( m_check.StateName == "Checked" )
		{
			GlobalData.Instance.ShowHomeNotice = false;
		}
		else
		{
			GlobalData.Instance.ShowHomeNotice = true;
		}
		// Only the day of the month is stored, not the full date.
		GlobalData.Instance.NoticeDate = DateTime.Today.Day;
        gameObject.SetActiveRecursively(false);

		// Check First_Login_Reward
		if( GlobalData.Instance.WasLogin )
		{
			// Text1 is used as a format string, and the remaining free-ticket time fills its
			// placeholder.
			AlertData alert = new AlertData( AlertData.AlertType.FIRST_LOGIN_REWARD );
			alert.Text1 = string.Format( alert.Text1, TimeData.Instance.RemainingTime( BRIVONOR.Singleton<NetworkData>.Instance.FreeTicketAt ) );
			GUI_Main.Instance.Popup( PopupControl.Kind.Alert, Vector3.zero, null, alert );
			
			// Cleared so the reward alert appears once per login.
			GlobalData.Instance.WasLogin = false;
		}
	}
	
	/// <summary>
	/// Acts on the notice currently shown. Type 3 opens its move_string as a URL, and type 4 closes
	/// the notice and switches the home screen to the store. Type 2 and any other type do nothing.
	/// </summary>
	void OnSelectButtonDown( IUIObject obj )
	{
		switch( m_data[m_nCurrentIndex].type )
		{
			case 2:
				// no link
				break;
			case 3:
				// app
				Application.OpenURL( m_data[m_nCurrentIndex].move_string );
				break;
			case 4:
				// store
				Close();
				GlobalData.Instance.g_SelectedHome = GlobalEnum.HomeSub.Store;
				GUI_Main.Instance.ActiveGUI( GlobalEnum.GUIType.MainContents, false );
				break;
		}
	}

    #region Process ButtonControl
    
    /// <summary>
    /// Wraps around: with 3 notices, pressing left at index 0 goes to index 2.
    /// </summary>
    void OnLeftButtonDown( IUIObject obj )
    {
        if(m_nCurrentIndex>0)
        {
            m_nCurrentIndex--;
        }
        else 
        {
            m_nCurrentIndex = m_data.Length-1;
        }
        DownloadImage();
    }

    /// <summary>
    /// Wraps around: with 3 notices, pressing right at index 2 goes to index 0.
    /// </summary>
    void OnRightButtonDown( IUIObject obj )
    {
        if(m_nCurrentIndex < m_data.Length-1)
        {
            m_nCurrentIndex++;
        }
        else 
        {
            m_nCurrentIndex = 0;
        }
        DownloadImage();
    }
    
    /// <summary>
    /// Closing only happens once every notice has been viewed. Example: with 3 notices and only 0
    /// seen, presses show 1, then 2, then close.
    /// </summary>
    void OnCloseDown( IUIObject obj )
    {
        for( int i=0; i<m_data.Length; ++i )
        {
            if( m_bShow[i]==false )
            {
                m_nCurrentIndex = i;
                DownloadImage();
                return;
            }
        }

        Close();
    }
    
    #endregion

    /// <summary>
    /// Ignores an out-of-range index. Marks the notice seen before asking ImageLoader for its
    /// view_string image.
    /// </summary>
    private void DownloadImage()
    {
        if(m_nCurrentIndex < 0 || m_nCurrentIndex >= m_data.Length)
        {
            return;
        }

        m_bShow[m_nCurrentIndex] = true;

        m_ImageLoader.gameObject.SetActiveRecursively(true);
        m_ImageLoader.SetImage( m_data[m_nCurrentIndex].view_string, DownloadData.DATA_TYPE.Home_Notice);
    }
}

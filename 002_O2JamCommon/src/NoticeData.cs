using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The login notices kept on the device. The list the login server sends with its answer is merged
/// into this store by notice number and written to notice.dat beside the saved settings; each
/// notice is handed out once by GetNotice, until its end time has passed.
/// </summary>
public class NoticeData
{
	public class Notice
	{
		[XmlAttribute()]
		public int idx;

		[XmlAttribute()]
		public byte type;

		[XmlAttribute()]
		public string view_string = string.Empty;

		[XmlAttribute()]
		public string move_string = string.Empty;

		[XmlAttribute()]
		public DateTime end_notify;

		[XmlAttribute()]
		public bool shown = false;
	}

	private static NoticeData _instance = null;

	public static NoticeData Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new NoticeData();
			}

			return _instance;
		}
	}

	private readonly string NOTICE_FILE = "notice.dat";
	private List<Notice> m_Notices = new List<Notice>();

	public void LoadFile()
	{
		m_Notices = DRATERIA_XML.DeserializeObjectFromFile(DRATERIA_Text.GetDocumentsFilePath(NOTICE_FILE), typeof(List<Notice>)) as List<Notice>;

		if (m_Notices == null)
		{
			m_Notices = new List<Notice>();
		}

		RemoveExpired();
	}

	public void SaveFile()
	{
		DRATERIA_XML.SerializeObject(DRATERIA_Text.GetDocumentsFilePath(NOTICE_FILE), m_Notices, typeof(List<Notice>));
	}

	/// <summary>
	/// A notice already kept takes the server's text and end time and keeps its shown flag; a new one
	/// is kept as not shown yet.
	/// </summary>
	public void Add(List<LoginNotifycation> notifycations)
	{
		if (notifycations == null)
			return;

		foreach (LoginNotifycation notify in notifycations)
		{
			Notice notice = m_Notices.Find(n => n.idx == notify.idx);
			if (notice == null)
			{
				notice = new Notice();
				notice.idx = notify.idx;
				m_Notices.Add(notice);
			}

			notice.type = notify.type;
			notice.view_string = notify.view_string ?? string.Empty;
			notice.move_string = notify.move_string ?? string.Empty;
			notice.end_notify = notify.end_notify;
		}

		RemoveExpired();
	}

	/// <summary>
	/// Gives the text of the first notice not shown yet and marks it shown (saved at once).
	/// </summary>
	public bool GetNotice(ref string text)
	{
		RemoveExpired();

		Notice notice = m_Notices.Find(n => !n.shown);
		if (notice == null)
			return false;

		text = notice.view_string;
		notice.shown = true;
		SaveFile();

		return true;
	}

	private void RemoveExpired()
	{
		DateTime now = DateTime.Now;
		m_Notices.RemoveAll(n => n.end_notify < now);
	}
}

/*
 * Stores login notices through NoticeData in a temporary persistent data folder, reloads them, and
 * checks which notice GetNotice hands out and when it hands out nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class NoticeDataTests : EngineTest
{
	[Fact]
	public void LoginNoticeIsKeptInItsFileAndHandedOutOnceBeforeItEnds()
	{
		string saved = Application.persistentDataPath;
		// A new random folder means no notice file exists beforehand; the finally block restores
		// the path.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "notice-" + Path.GetRandomFileName());
		try
		{
			NoticeData.Instance.LoadFile();
			NoticeData.Instance.Add(new List<LoginNotifycation>
			{
				new LoginNotifycation { idx = 7, view_string = "Server check at 4:00", end_notify = DateTime.Now.AddDays(1) },
				new LoginNotifycation { idx = 8, view_string = "Old event", end_notify = DateTime.Now.AddDays(-1) },
			});
			NoticeData.Instance.SaveFile();

			NoticeData.Instance.LoadFile();
			string text = string.Empty;
			// Only idx 7 comes back, because idx 8's end time is already past.
			Assert.True(NoticeData.Instance.GetNotice(ref text));
			Assert.Equal("Server check at 4:00", text);

			NoticeData.Instance.LoadFile();
			NoticeData.Instance.Add(new List<LoginNotifycation> { new LoginNotifycation { idx = 7, view_string = "Server check at 4:00", end_notify = DateTime.Now.AddDays(1) } });
			// Adding idx 7 again after a reload gives nothing, since it was already handed out.
			Assert.False(NoticeData.Instance.GetNotice(ref text));
		}
		finally
		{
			Application.persistentDataPath = saved;
		}
	}
}

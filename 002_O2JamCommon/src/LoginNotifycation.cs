using System;

/// <summary>
/// A notice shown at login until end_notify.
/// </summary>
public class LoginNotifycation{
	/** 공지 번호 */
	public int							idx;
	/** 공지 종류 */
	public byte							type;
	/** 표시할 문구 */
	public string						view_string;
	/** 이동할 대상 */
	public string						move_string;
	/** 공지 종료 시각 */
	public DateTime						end_notify;
}

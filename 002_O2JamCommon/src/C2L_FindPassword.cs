/*
 * Password lookup request, sent with user id, email and password strings.
 */
using BRIVONOR;

[PacketAttribute(PID_C2L.FindPassword)]
public class C2L_FindPassword
{
	public string user_id;
	public string user_email;
	public string password;
};

/*
 * Account lookup request, sent with a user index and an email.
 */
using BRIVONOR;

[PacketAttribute(PID_C2L.FindAccount)]
public class C2L_FindAccount
{
	public int user_idx;
	public string user_email;	
};

/*
 * Requests one filtered music list page, by list type and key level type.
 */
using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.RequestMusicListFilter)]
public class C2G_RequestMusicListFilter
{
	public byte list_type;		//_APPUSERMUSICLISTTYPE
	public byte key_level_type;	
	public byte page;
};

/*
 * Requests one page of songs matching a keyword, together with list type and key level type bytes.
 */
using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.RequestMusicListbyKeyword)]
public class C2G_RequestMusicListbyKeyword
{
	public byte keyword_music_list_type;	// KEYWORD_MUSICLISTTYPE
	public byte key_level_type;
	public string keyword;

	public byte page;
};

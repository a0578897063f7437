/*
 * Requests the player's own ranking for one song and level; the indexes here are longs.
 */
using BRIVONOR;

//signal
[PacketAttribute(PID_C2G.RequestMusicRankingMyRanking)]
public class C2G_RequestMusicRankingMyRanking
{
	//음악 랭킹리스트
	public long album_idx;
	public long music_idx;

	//레벨
	public byte key_level_type;
};

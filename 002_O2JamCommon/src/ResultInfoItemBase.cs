/*
 * Base for result-screen items: each public On* handler only forwards to an empty protected
 * virtual hook. Subclasses override the hooks they need, while the public handlers can be
 * subscribed to result delegates such as ResultAlbum's update and mission-spot events.
 */
using UnityEngine;

public class ResultInfoItemBase : UnityBehaviour {
	
	public delegate void AnimationEndDelegate();
	public AnimationEndDelegate	OnAnimationEnd;

	protected virtual void UpdateResult( PlayMusicData playMusicData ) {
	}
	
	protected virtual void UpdateAlbumResult( System.Collections.Generic.List<PlayMusicData> playMusicDataList ) {
		
	}
	
	protected virtual void GamePlayResult( G2C_SetGameplayResultAck packet ) {
		
	}

	protected virtual void MusicRanking( G2C_RequestMusicRankingMyRankingAck packet ) {
		
	}
		
	protected virtual void PlayerMissionSpot( G2C_PlayerMissionSpot packet ) {
	}

	public virtual void Clear() {
	}
	
	#region Event_Handler
	/// <summary>
	/// Each handler matches a delegate signature and only forwards its argument; put behaviour in
	/// the protected override, not here.
	/// </summary>
	public void OnResultUpdate( PlayMusicData playMusicData ) {
		UpdateResult( playMusicData );
	}
	
	public void OnResultAlbumUpdate( System.Collections.Generic.List<PlayMusicData> playMusicDataList ) {
		UpdateAlbumResult( playMusicDataList );
	}
	
	public void OnGamePlayResult( G2C_SetGameplayResultAck packet ) {
		GamePlayResult( packet );
	}

	public void OnMusicRanking( G2C_RequestMusicRankingMyRankingAck packet ) {
		MusicRanking( packet );
	}
		
	public void OnPlayerMissionSpot( G2C_PlayerMissionSpot packet ) {
		PlayerMissionSpot( packet );
	}
	#endregion

}

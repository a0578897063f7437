/*
 * Plays audio through PB_Audio and O2SoundManager on the stepped engine host, checking music
 * fade-in, stop and release, looping across a pause, and how the sound pool handles a long pause.
 */
using UnityEngine;
using Xunit;

public class AudioTests : EngineTest
{
	[Fact]
	public void MusicFadesInOverTheFadeAndStopReleasesItsPlayer()
	{
		var audio = new GameObject("Audio").AddComponent<PB_Audio>();
		audio.FadeInDuration = 1f;
		audio.FadeOutDuration = 0.5f;
		PB_Audio.SetMusicVolume(0.8f);
		try
		{
			var clip = AudioClip.Create("theme", 44100 * 10, 2, 44100, false, false);
			GameObject music = PB_Audio.PlayMusic(clip, true, PB_Audio.AudioFade.In);
			AudioSource source = music.audio;
			Assert.True(source.isPlaying);
			Assert.Same(source, PB_Audio.GetMusic(0));

			Host.RunFor(0.5f);
			// Half of a 1 s fade toward 0.8 should be about 0.4; the range allows for frame steps.
			Assert.InRange(source.volume, 0.3f, 0.5f);
			Host.RunFor(0.6f);
			Assert.Equal(0.8f, source.volume, 3);

			PB_Audio.StopAudio(music, false);
			Host.RunFor(0.6f);
			Assert.False(source.isPlaying);
			// Unity's == reports a destroyed object as null, so the stop destroyed the music
			// object once its 0.5 s fade-out ended.
			Assert.True(music == null);
			Assert.Null(PB_Audio.GetMusic(0));
		}
		finally
		{
			PB_Audio.SetMusicVolume(1f);
			PB_Audio.AudioUnload();
		}
	}

	[Fact]
	public void LoopingMusicKeepsPlayingAfterPauseAndResume()
	{
		new GameObject("Audio").AddComponent<PB_Audio>();
		try
		{
			var clip = AudioClip.Create("theme", 44100 * 4, 2, 44100, false, false);
			GameObject music = PB_Audio.PlayMusic(clip, true, PB_Audio.AudioFade.None);
			Host.RunFor(1f);
			PB_Audio.MusicPause();
			PB_Audio.MusicResum();

			// Five seconds is longer than the 4 s clip, so the music is still playing only because
			// it loops.
			Host.RunFor(5f);
			Assert.True(music.audio.isPlaying);
			Assert.Same(music.audio, PB_Audio.GetMusic(0));
			PB_Audio.StopAudio(music, true);
		}
		finally
		{
			PB_Audio.AudioUnload();
		}
	}

	[Fact]
	public void MainSoundPausedLongerThanItsRestPlaysOnWhenResumed()
	{
		var pool = new GameObject("sounds").AddComponent<O2SoundManager>();
		var song = AudioClip.Create("song", 44100 * 12, 2, 44100, false, false);
		pool.Play(song, 0f);
		O2Sound main = pool.MainSound;
		Host.RunFor(2f);

		pool.Pause();
		// The 15 s pause outlasts the 10 s left of the 12 s song.
		Host.RunFor(15f);
		pool.Resume();
		Host.Step();
		Assert.Same(main, pool.MainSound);
		Assert.True(main.gameObject.active && main.audio.isPlaying);

		// Cleared while paused, it still goes back to the pool once its time is up.
		pool.Pause();
		pool.Clear();
		Host.RunFor(15f);
		Assert.Equal(pool.NodeList.Count, pool.Freelist.Count);
	}
}

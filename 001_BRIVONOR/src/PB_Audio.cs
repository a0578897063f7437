using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to handle all music and sound playing.
/// Only PlayMusic() and PlaySound() need to be accessed outside this class.
/// </summary>

public class PB_Audio : UnityBehaviour 
{
	/// <summary>
	/// AudioFade 플래그.
	/// 인앤아웃의 경우 FadeInDuration과 FadeOutDuration은 Init에서 정의해주어야함.
	/// </summary>
	public enum AudioFade
	{
		/// <summary>
		/// AudioFade 을 사용하지 않음.
		/// </summary>
		None	= 0x00000000,
		/// <summary>
		/// AudioFade 인을 사용함.
		/// </summary>
		In		= 0x00000001,
		/// <summary>
		/// AudioFade 아웃을 사용함.
		/// </summary>
		Out		= 0x00000002,
		/// <summary>
		/// AudioFade 인아웃을 사용함.
		/// </summary>
		Both	= 0x00000003,
	}
	
	/// <summary>
	/// 음악 fade in시 시간.
	/// </summary>
	public float FadeInDuration = 2.0f;

	/// <summary>
	/// 음악 fade out시 시간.
	/// </summary>
	public float FadeOutDuration = 2.0f;
	
#region member
	/// <summary>
	/// surround sound system to play music and sound clips.
	/// </summary>
	private static PB_Audio _Self = null;
	
	/// <summary>
	/// 미리 로드될 오디오 Resource 폴더 위치 경로 (PX_TAUD ID를 확인하여 ,_01 이면 _Audio 위치 경로의 [테이블 ID] 가 ID 인 audioclip)
	/// </summary>
	public static readonly string AUDIO_RESOURCE_PATH = "_Audio";
	
	/// <summary>
	/// 미리 Preload될 AudioResource의 숫자.
	/// </summary>
	private static List<AudioClip> mAudioResourceList = new List<AudioClip>();
	
	/// <summary>
	/// 최대로 생성가능한 AudioObject의 숫자.
	/// </summary>
	public int AUDIO_Source_Size = 2;
	
	/// <summary>
	/// 사운드, fadeIn, fadeOut등을 수행하기 위한 오디오소스 큐.
	/// </summary>
	private static Queue<GameObject> mAudioObjectQueue = new Queue<GameObject>();
	/// <summary>
	/// Sound-loop and sound-pool players are tracked here so volume, mute and Clear can reach them;
	/// each is either re-queued or destroyed on release.
	/// </summary>
	private static List<GameObject> mSoundPoolObjectList = new List<GameObject>();
	
	/// <summary>
	/// 음악을 재생하기 위한 오디오소스 리스트. 동시에 여러곡의 노래를 재생할 수 도 있다.
	/// </summary>
	private static List<GameObject> mMusicObjectList = new List<GameObject>();
	
	/// <summary>
	/// 일회성 사운드를 플레이하는 오브젝트.
	/// </summary>
	public int OneShotSound_Source_Size = 2;
	
	/// <summary>
	/// 일회성 사운드 오브젝트 배열.
	/// </summary>
	private static GameObject[] mOneShotSound = new GameObject[0];
	
	/// <summary>
	/// Round-robin cursor into mOneShotSound; it wraps to 0 after the last slot, so with a size of
	/// 2 a third call reuses slot 0.
	/// </summary>
	private static int mOneShotSoundIndex = 0;  

	/// <summary>
	/// 음악 현재 볼륨.
	/// </summary>
	public static float		mCurrentVolume				= 0.0f;
	
	/// <summary>
	/// 음악 muted
	/// </summary>
	private static bool		mMusicMute					= false;  
	
	/// <summary>
	/// 사운드 muted
	/// </summary>
	private static bool		mSoundMute					= false;  
	
	/// <summary>
	/// When false, every Play method returns at once (null where a GameObject is returned) without
	/// touching any player.
	/// </summary>
	public static bool		AudioSessionEnabled			= true;
	
	/// <summary>
	/// Guards AudioLoad so the initial pool is filled only once until AudioUnload resets this flag.
	/// </summary>
	private static bool		mIsAudioLoaded				= false;
#endregion
	
	/// <summary>
	/// Keeps the manager alive across scene loads so its pooled children and static lists stay
	/// valid.
	/// </summary>
	protected override void DoStart()
	{
		DontDestroyOnLoad(this);
	}
	
	/// <summary>
	/// Sets _Self before building players, since CreateAudioObject and AudioLoad read _Self for
	/// sizes, parent and handlers.
	/// </summary>
	protected override void DoAwake() 
	{		
		// On Android the listener volume comes from the platform helper first, so mCurrentVolume
		// starts from that value.
		if(Application.platform == RuntimePlatform.Android)
		{
			float v = Convert.ToSingle(PBN_System_Helper.Instance.SetVolume());
			AudioListener.volume = v;
		}
		// 시스템의 볼륨설정을 동기화 한다.
		mCurrentVolume = AudioListener.volume;
		
		_Self = this;
		
		AudioSettings.speakerMode = AudioSettings.driverCaps;
		
		// 일회성 사운드 오브젝트 생성
		mOneShotSound = new GameObject[_Self.OneShotSound_Source_Size];
		
		// One-shot players are created once here and never returned to the queue; UnInit only
		// drops the array.
		for (int i = 0; i < mOneShotSound.Length; i++)
		{
			mOneShotSound[i] = new GameObject( "OneShotSound-" + i );
			
			mOneShotSound[i].transform.parent = _Self.transform;
			mOneShotSound[i].AddComponent(typeof(AudioSource));
			
			mOneShotSound[i].audio.volume = mCurrentVolume;
			mOneShotSound[i].audio.playOnAwake = false;
		}
		
		AudioLoad();
	}
	
	/// <summary>
	/// 최초
	/// </summary>
	public static void Init(  )
	{
		AudioSessionEnabled = true;
	}
	

	/// <summary>
	/// Destroys the audio source and removes the game object from the list.
	/// </summary>
	public static void UnInit()
	{
		// 음악 오브젝트를 삭제 한다.
		foreach (GameObject obj in mMusicObjectList)
		{
			if( obj != null )
			{
				GameObject.Destroy( obj );
			}
		}
		
		mMusicObjectList.Clear();
		mMusicObjectList = null;
		
		AudioUnload();
		
		mOneShotSound = null;
		
		mSoundPoolObjectList = null;
		mAudioObjectQueue = null;
	}	
	
	/// <summary>
	/// Pre-fills the queue with AUDIO_Source_Size reusable players, created with destroyAfterStop
	/// false.
	/// </summary>
	public static void AudioLoad( )
	{
		if(mIsAudioLoaded) return;
		
		for (int i = 0; i < _Self.AUDIO_Source_Size; i++)
		{
			GameObject obj = CreateAudioObject(false); 
			if( obj!=null ) mAudioObjectQueue.Enqueue( obj );
		}		
		
		mIsAudioLoaded = true;
	}
	
	/// <summary>
	/// Instance wrapper so the static ReleaseAudioObject can be stored as the util component's
	/// ReleaseHandler.
	/// </summary>
	private void ReleaseAudioObjectHandler( GameObject obj )
	{	
		ReleaseAudioObject( obj );
	}
	
	/// <summary>
	/// Stops every music and sound-pool player: those marked destroy-after-stop are destroyed, the
	/// rest are reset and pushed back onto the queue for reuse.
	/// </summary>
	public static void Clear()
	{	
		{
			foreach( GameObject obj in mMusicObjectList )
			{
				DRATERIA_TimedCallbackComponent timedCallbackComp = obj.GetComponent(typeof(DRATERIA_TimedCallbackComponent)) as DRATERIA_TimedCallbackComponent;
				if( timedCallbackComp != null )
				{
					timedCallbackComp.Stop();
				}				
				
				DRATERIA_AudioUtilComponent audioUtilComp = obj.GetComponent(typeof(DRATERIA_AudioUtilComponent)) as DRATERIA_AudioUtilComponent;
				// Music players come from CreateAudioObject(true), so they normally take this
				// destroy branch rather than rejoining the queue.
				if( audioUtilComp != null && audioUtilComp.IsDestroyAfterStop )
				{
					// 오디오 소스가 destroy 되면 사실 동작하지 않는 관련 클래스
					obj.audio.Stop();
						
					obj.audio.enabled = false;
					obj.audio.clip = null;
					UnityEngine.Object.Destroy(obj);
					// Runs once per destroyed object, so clearing many players triggers many asset
					// unload passes.
					Resources.UnloadUnusedAssets();
					continue;
				}
				
				if( obj.audio != null )
				{
					obj.audio.volume = mCurrentVolume;
					obj.audio.Stop();
					obj.audio.clip = null;
					obj.audio.enabled = false;
				}
				
				obj.name = "AudioSource";
				// 큐에 있는 오디오 소스는 씬에서 시간차이를 두고 초기화를 해줘야한다.
				// 초기화가 오래 걸림
				mAudioObjectQueue.Enqueue( obj );
			}
			
			// Lists are cleared only after the loop, because removing items from a list while a
			// foreach walks it throws.
			mMusicObjectList.Clear();
			
			foreach( GameObject obj in mSoundPoolObjectList )
			{
				DRATERIA_TimedCallbackComponent timedCallbackComp = obj.GetComponent(typeof(DRATERIA_TimedCallbackComponent)) as DRATERIA_TimedCallbackComponent;
				if( timedCallbackComp != null )
				{
					timedCallbackComp.Stop();
				}			
				
				DRATERIA_AudioUtilComponent audioUtilComp = obj.GetComponent(typeof(DRATERIA_AudioUtilComponent)) as DRATERIA_AudioUtilComponent;
				if( audioUtilComp != null && audioUtilComp.IsDestroyAfterStop )
				{
					// 오디오 소스가 destroy 되면 사실 동작하지 않는 관련 클래스
					obj.audio.Stop();
						
					obj.audio.enabled = false;
					obj.audio.clip = null;
					UnityEngine.Object.Destroy(obj);
					Resources.UnloadUnusedAssets();
					continue;
				}
				
				if( obj.audio != null )
				{
					obj.audio.volume = mCurrentVolume;
					obj.audio.Stop();
					obj.audio.clip = null;
					obj.audio.enabled = false;
				}
				
				obj.name = "AudioSource";
				// 큐에 있는 오디오 소스는 씬에서 시간차이를 두고 초기화를 해줘야한다.
				// 초기화가 오래 걸림
				mAudioObjectQueue.Enqueue( obj );
			}
			
			mSoundPoolObjectList.Clear();
		}
	}
	
	
	
	/// <summary>
	/// 오디오를 종료한다.
	/// </summary>
	/// <param name="obj">Audio object.</param>
	public static void ReleaseAudioObject( GameObject obj )
	{
		// Safe to call with null; nothing is logged or changed.
		if (obj == null)
		{
			return;
		}
		
		Debug.Log(string.Format("--- ReleaseAudioObject count = {0}, {1}", mMusicObjectList.Count, mAudioObjectQueue.Count));

		// Removing from both lists lets one routine release either music or sound players.
		mMusicObjectList.Remove( obj );
		mSoundPoolObjectList.Remove( obj );
		DRATERIA_TimedCallbackComponent timedCallbackComp = obj.GetComponent(typeof(DRATERIA_TimedCallbackComponent)) as DRATERIA_TimedCallbackComponent;
			if( timedCallbackComp != null )
			{
				timedCallbackComp.Stop();
			}		
		
		DRATERIA_AudioUtilComponent audioUtilComp = obj.GetComponent(typeof(DRATERIA_AudioUtilComponent)) as DRATERIA_AudioUtilComponent;
		// Destroyed players must not be enqueued, or a later PrepareAudioObject would hand out a
		// dead object.
		if( audioUtilComp != null && audioUtilComp.IsDestroyAfterStop )
		{
			// 오디오 소스가 destroy 되면 사실 동작하지 않는 관련 클래스
			obj.audio.Stop();
			obj.audio.enabled = false;
			obj.audio.clip = null;
			UnityEngine.Object.Destroy(obj);
			Resources.UnloadUnusedAssets();
			
			return;
		}
		
		// Volume is reset to the current music volume so a player reused after a fade starts from
		// the expected level.
		if( obj.audio != null )
		{
			obj.audio.volume = mCurrentVolume;
			obj.audio.Stop();
			obj.audio.clip = null;
			obj.audio.enabled = false;
		}
		
		obj.name = "AudioSource";
		// 큐에 있는 오디오 소스는 씬에서 시간차이를 두고 초기화를 해줘야한다.
		// 초기화가 오래 걸림
		mAudioObjectQueue.Enqueue( obj );
	}
	
	
	/// <summary>
	/// Iterates over a copy because StopAudio with immediate true calls ReleaseAudioObject, which
	/// removes from mMusicObjectList.
	/// </summary>
	public static void AllMusicStop(bool immediate)
	{
		if(mMusicObjectList == null ) return;
		GameObject[] clone = mMusicObjectList.ToArray();
		
		for (int i=0; i<clone.Length; ++i)
		{
			if(clone == null) continue;
			StopAudio(clone[i], immediate);
		}
		
		clone=null;
	}	
	
	/// <summary>
	/// Audio의 리소스를 unload한다. 씬이 바뀌기 전에 사용.
	/// </summary>
	public static void AudioUnload()
	{	
		// Drains the queue and destroys each player together with its clip; the pool must be
		// refilled through AudioLoad afterwards.
		while( mAudioObjectQueue.Count > 0 )
		{
			GameObject obj = mAudioObjectQueue.Dequeue();	
			if( obj != null )
			{
				// 오디오 소스가 destroy 되면 사실 동작하지 않는 관련 클래스
				obj.audio.Stop();
					
				obj.audio.enabled = false;
				GameObject.DestroyImmediate( obj.audio.clip, true );
				obj.audio.clip = null;
				UnityEngine.Object.Destroy(obj);
			}
			
			// 씬에서 시간차이를 두고 초기화를 해줘야한다.
			// 초기화가 오래 걸림
		}
		
		// Sound Object Destroy
		foreach( GameObject obj in mSoundPoolObjectList )
		{
			if( obj != null )
			{
				// 오디오 소스가 destroy 되면 사실 동작하지 않는 관련 클래스
				obj.audio.Stop();
					
				obj.audio.enabled = false;
				GameObject.DestroyImmediate( obj.audio.clip, true );
				obj.audio.clip = null;
				UnityEngine.Object.Destroy(obj);
			}
		}
		
		mSoundPoolObjectList.Clear();
		
		mIsAudioLoaded = false;
	}
	
	/// <summary>
	/// With immediate false the player is only faded; its release is then left to the util
	/// component's ReleaseHandler.
	/// </summary>
	public static void StopAudio(GameObject audioObject, bool immediate)
	{
		// 스톱시킬 경우에는 무조건 끝낸다.
		if( immediate )
		{
			ReleaseAudioObject( audioObject );
			return;
		}
		{
			FadeOutAudio( audioObject, _Self.FadeOutDuration );
		}
	}

	/// <summary>
	/// 미리 Load된 음악을 플레이한다.
	/// </summary>
	/// <returns>The music.</returns>
	/// <param name='musicClipName'>Music name.</param>
	public static GameObject PlayMusic(string musicClipName, bool isLoop, AudioFade fadeFlag)
	{
		// 리소스에서 찾는다.
		AudioClip musicClip = FindAudioResource(musicClipName);
		// 없으면 리소스에서 로딩을 시도한다.
		if (musicClip == null)
		{
			// Falls back to a path under a Resources folder when the name is not in the preloaded
			// list.
			musicClip = Resources.Load(musicClipName, typeof(AudioClip)) as AudioClip;
		}
		// 위에서 찾았거나 리소스에서 찾은 오디오 클립을 이용하여 플레이한다.
		if (musicClip != null)
		{
			return PlayMusic(musicClip, isLoop, fadeFlag);
		}

		return null;
	}
	
	/// <summary>
	/// Plays a music clip.
	/// </summary>
	/// <returns>The music.</returns>
	/// <param name='musicClip'>Music clip.</param>
	public static GameObject PlayMusic(AudioClip musicClip)
	{
		return PlayMusic (musicClip, false, AudioFade.None);
	}
	
	/// <summary>
	/// Plays a music clip.
	/// </summary>
	/// <returns>The music.</returns>
	/// <param name='musicClip'>Music clip.</param>
	public static GameObject PlayMusic(AudioClip musicClip, bool isLoop, AudioFade fadeFlag)
	{
		if( musicClip == null )
		{
			Debug.Log("음악 클립을 찾을 수 없습니다.");
			return null;
		}
		
		return PlayMusic( musicClip, isLoop, fadeFlag, 0.0f );
	}
	
	 /// <summary>
    /// Plays a music clip with a specified duration.
    /// </summary>
    /// <returns>The music.</returns>
    /// <param name='musicClip'>Music clip.</param>
    /// <param name='duration'>
    /// Clip duration (0.0 plays the entire clip).
    /// </param>
	public static GameObject PlayMusic(AudioClip musicClip, bool isLoop, AudioFade fadeFlag, float duration)
    {
		// Music is never pooled: CreateAudioObject(true) makes a fresh player that is destroyed
		// when released.
		if( !AudioSessionEnabled )
		{
			return null;
		}
		
		// 오디오 소스 생성.
		GameObject obj = CreateAudioObject(true);
		
        if (obj != null && obj.audio != null)
        {
			// The "{0}" is literal text here, not a format placeholder, so the name becomes e.g.
			// "Music-{0}Theme".
			obj.name = "Music-{0}" + musicClip.name;
			// 음소거 설정.
            obj.audio.mute = mMusicMute;
            // 오디오 플레이 활성.
			obj.audio.enabled = true;
			// 루핑 세팅.
			obj.audio.loop = isLoop;
			// 앰비언트 음악 클립 세팅.
			obj.audio.clip = musicClip;
			
			// Volume is set to 1 before Play; FadeInAudio then takes over, or the else branch sets
			// the current volume.
			obj.audio.volume = 1.0f;
			// 앰비언트 음악 플레이.
			obj.audio.Play();
			// 페이드 인을 해야 할 때는..
			if ((fadeFlag & AudioFade.In) == AudioFade.In)
			{
				FadeInAudio( obj, _Self.FadeInDuration );
			}
			else
			{
				obj.audio.volume = mCurrentVolume;
			}
			
			mMusicObjectList.Add(obj);
			
			// A looping track with no duration gets no timer and plays until stopped.
			if (!isLoop || duration > 0.0f)
			{
				// 오디오 플레이 시간 관리 클래스를 얻는다.
				DRATERIA_TimedCallbackComponent timedCallbackComp = obj.GetComponent(typeof(DRATERIA_TimedCallbackComponent)) as DRATERIA_TimedCallbackComponent;
				if( timedCallbackComp != null )
				{
					// 페이드 아웃이 되어야 할 때는 페이드 아웃시작 시간을 플레이 지속시간에서 빼준다.
					float totalClipTime = (duration > 0.0f ? duration : musicClip.length);
					
					if ((fadeFlag & AudioFade.Out) == AudioFade.Out)
					{
						if ( totalClipTime > _Self.FadeOutDuration )
						{
							timedCallbackComp.Begin(totalClipTime - _Self.FadeOutDuration, _Self.OnPlayTimeoutHandler, fadeFlag);
						}
						else
						{
							timedCallbackComp.Begin(totalClipTime, _Self.OnPlayTimeoutHandler, fadeFlag);
						}
					}
					else
					{
						timedCallbackComp.Begin(totalClipTime, _Self.OnPlayTimeoutHandler, fadeFlag);
					}
				}
			}
			
			return obj;
	    }

		return null;
    }

	/// <summary>
	/// Stop an audio.
	/// </summary>
	/// <param name="sender">Sender.</param>
    /// <param name="values">values[0] = AudioFade</param>
	private void OnPlayTimeoutHandler(DRATERIA_TimedCallbackComponent sender, params object[] values)
	{
		// Ignores timeouts for players that were already disabled, such as ones released in the
		// meantime.
		if (sender != null && sender.gameObject.audio != null && sender.gameObject.audio.enabled)
		{
			if ((values != null) && (values.Length > 0) && (((AudioFade)values[0] & AudioFade.Out) == AudioFade.Out))
			{
				FadeOutAudio(sender.gameObject, FadeOutDuration);
			}
			else
			{
				StopAudio(sender.gameObject, true);
			}
		}
	}

	/// <summary>
	/// one shot을 플레이하는데 플레이 끝나도 오디오소스를 반환하지 않는다.
	/// </summary>
	/// <param name="SoundClip"></param>
	public static void PlaySoundWithDontStop( AudioClip SoundClip )
	{
		// Unlike PlayOneShotSound, this skips disabled slots without moving the cursor, and leaves
		// pitch at 1.
		if( !AudioSessionEnabled ) {	return;	}

		if( SoundClip != null && mOneShotSound != null && mOneShotSound.Length > 0 )
		{
			if( mOneShotSound[mOneShotSoundIndex].audio.enabled  )
			{
				mOneShotSound[mOneShotSoundIndex].audio.pitch = 1.0f;
				
				mOneShotSound[mOneShotSoundIndex].audio.PlayOneShot(SoundClip);

				mOneShotSoundIndex++;
				if( mOneShotSoundIndex >= mOneShotSound.Length )
				{
					mOneShotSoundIndex = 0;
				}	
			}
			else
			{
				Debug.LogError("PlaySoundWithDontStop!!!!!!!!");
			}
		}
	}
	
	/// <summary>
	/// 일회성 SE
	/// </summary>
	/// <param name='SoundClip'>
	/// Sound clip.
	/// </param>
	public static void PlayOneShotSound(AudioClip SoundClip)
	{		
		PlayOneShotSound(SoundClip, 1.0f);
	}
	
	public static void PlayOneShotSound(AudioClip SoundClip, float pitch)
	{
		if( !AudioSessionEnabled ) {	return;	}

		if( SoundClip != null && mOneShotSound != null && mOneShotSound.Length > 0 )
		{
			mOneShotSound[mOneShotSoundIndex].audio.pitch = pitch;
			mOneShotSound[mOneShotSoundIndex].audio.PlayOneShot(SoundClip);
			
			mOneShotSoundIndex++;
			if( mOneShotSoundIndex >= mOneShotSound.Length )
			{
				mOneShotSoundIndex = 0;
			}		
		}
	}


	
	/// <summary>
	/// 주어진 duration 동안 음량을 사운드를 반복 플레이 하고 있는 오디오소스를 반환한다.
	/// 예) 올가미 사운드, 회오리 사운드, 인터미션에 나오는 "밤이 깊었으니.. "등..(보이스는 예외)
	/// 사운드 이펙트가 어디서 실행되는지가 더욱 중요하기 때문에 오디오 소스를 반환한다.
	/// </summary>
	/// <returns></returns>
    public static GameObject PlaySoundLoop(AudioClip SoundClip, float duration)
    {
		// Pooled players come from the queue first and are created with destroyAfterStop false, so
		// they return to the queue when released.
		if( !AudioSessionEnabled ) {	return null;	}
		
		// 오디오 소스 생성.
		GameObject obj = PrepareAudioObject();
		
        if (obj != null && obj.audio != null)
		{
			obj.name = "SoundLoop-{0}" + SoundClip.name;
			// 음소거 설정.
			obj.audio.mute		= mSoundMute;
			obj.audio.volume	= mCurrentVolume;
			// 오디오 플레이 활성.
			obj.audio.enabled	= true;
			// 루핑 세팅.
			obj.audio.loop		= true;
			// 앰비언트 음악 클립 세팅.
			obj.audio.clip		= SoundClip;
			// 앰비언트 음악 플레이.
			obj.audio.Play();

			mSoundPoolObjectList.Add( obj );
			

			// A duration of 0 or less loops until stopped by hand.
			if( duration > 0.0f )
			{
				// 오디오 플레이 시간 관리 클래스를 얻는다.
				DRATERIA_TimedCallbackComponent timedCallbackComp = obj.GetComponent(typeof(DRATERIA_TimedCallbackComponent)) as DRATERIA_TimedCallbackComponent;
				if( timedCallbackComp != null )
				{
					float totalClipTime = duration;
					
					timedCallbackComp.Begin(totalClipTime, _Self.OnPlayTimeoutHandler, AudioFade.None);
				}
			}
		}
		
		return obj;
    }
	
    /// <summary>
    /// 사운드 오디오 소스를 사운드클립을 플레이 한채로 반환한다.
	/// 인트로 동영상 재생 후 이미지가 뜰 때 "개발 리소스를 제공 해준 곳.." 사운드 같은 것.
    /// </summary>
    public static GameObject PlaySoundPool(AudioClip clip)
    {
		if( !AudioSessionEnabled ) {	return null;	}

		GameObject obj = PrepareAudioObject();
		
		if (obj != null && obj.audio != null)
        {
			obj.name = "Audio-{0}" + clip.name;
			// 음소거 설정.
            obj.audio.mute		= mSoundMute;
			obj.audio.volume	= mCurrentVolume;
            // 오디오 플레이 활성.
			obj.audio.enabled	= true;
			// 루핑 세팅.
			obj.audio.loop		= false;
			// 앰비언트 음악 클립 세팅.
			obj.audio.clip = clip;
			// 앰비언트 음악 플레이.
			obj.audio.Play();
			
			mSoundPoolObjectList.Add( obj );

			// 오디오 플레이 시간 관리 클래스를 얻는다.
			DRATERIA_TimedCallbackComponent timedCallbackComp = obj.GetComponent(typeof(DRATERIA_TimedCallbackComponent)) as DRATERIA_TimedCallbackComponent;
			if( timedCallbackComp != null )
			{
				// The timer is set to clip.length with no fade, so the player is released at the
				// end of the clip.
				timedCallbackComp.Begin(clip.length, _Self.OnPlayTimeoutHandler, AudioFade.None );
			}
		}
		
		return obj;
    }
	
	/// <summary>
	/// Gradually increments the volume of audio over time.
	/// </summary>
	/// <param name="audioObject">Audio object.</param>
	/// <param name="duration">Seconds.</param>
	public static void FadeInAudio(GameObject audioObject, float duration)
	{
		// A duration of 0 or less does nothing, so the volume set by the caller stays.
		if (audioObject != null && audioObject.audio != null && duration > 0.0f)
		{
			DRATERIA_AudioUtilComponent audioUtilComp = audioObject.GetComponent(typeof(DRATERIA_AudioUtilComponent)) as DRATERIA_AudioUtilComponent;
			if( audioUtilComp != null )
			{
				audioUtilComp.FadeAudio(true, duration);
			}
			else
			{
				audioObject.audio.volume = mCurrentVolume;
			}
		}
	}
	
	/// <summary>
	/// Gradually decrements the volume of audio over time.
	/// </summary>
	/// <param name="audioObject">Audio object.</param>
	/// <param name="duration">Seconds.</param>
	public static void FadeOutAudio(GameObject audioObject, float duration)
	{
		// A duration of 0 or less does nothing; the player keeps playing.
		if (audioObject != null && audioObject.audio != null && duration > 0.0f)
		{
			DRATERIA_AudioUtilComponent audioUtilComp = audioObject.GetComponent(typeof(DRATERIA_AudioUtilComponent)) as DRATERIA_AudioUtilComponent;
			if( audioUtilComp != null )
			{
				audioUtilComp.FadeAudio(false, duration);
			}
			else
			{
				// 페이드를 처리할 컴포넌트가 없으면 즉시 정지한다.
				StopAudio(audioObject, true);
			}
		}
	}
	
#region inner
	
	/// <summary>
	/// Reuses a queued player if one is left; otherwise it grows the pool with a player that is
	/// kept and never destroyed on release.
	/// </summary>
	private static GameObject PrepareAudioObject()
	{
		if (mAudioObjectQueue.Count > 0)
		{
			return mAudioObjectQueue.Dequeue();
		}
		else
		{	
			return CreateAudioObject(false); //  사운드 클립은 오디오 객체가 바뀌는 타이밍이 다르기 때문에 파괴하면 안된다.
		}
	}
	
	/// <summary>
	/// Component order matters: the timer and util components are added before the AudioSource, and
	/// the player starts disabled until Play enables it.
	/// </summary>
	private static GameObject CreateAudioObject(bool destroyAfterStop)
	{
		GameObject obj = new GameObject( "AudioSource" );
		obj.AddComponent(typeof(DRATERIA_TimedCallbackComponent));
		
		DRATERIA_AudioUtilComponent audioUtilComp = obj.AddComponent(typeof(DRATERIA_AudioUtilComponent)) as DRATERIA_AudioUtilComponent;
		if( audioUtilComp != null )
		{
			audioUtilComp.IsDestroyAfterStop = destroyAfterStop;
			audioUtilComp.ReleaseHandler = _Self.ReleaseAudioObjectHandler;
		}
		
		obj.transform.parent = _Self.transform;
		
		AudioSource audio = obj.AddComponent(typeof(AudioSource)) as AudioSource;
		if( audio != null )
		{
			audio.volume = mCurrentVolume;
			audio.enabled = false;
			audio.playOnAwake = false;
			
			return obj;
		}
		
		UnityEngine.Object.Destroy( obj );
		
		return null;
	}	

#endregion

	/// <summary>
	/// Sets the music volume.
	/// </summary>
	/// <param name="volume">Volume.</param>
	public static void SetMusicVolume(float volume)
	{
		// The clamped value also becomes the base volume that released and newly created players
		// use.
		float v = Mathf.Clamp(volume, 0.0f, 1.0f);
		mCurrentVolume = v;
		
		foreach (GameObject music in mMusicObjectList)
		{
			if (music.audio != null)
			{
				music.audio.volume = v;
			}
		}
	}
	
	public static AudioSource GetMusic( int nIdx )
	{
		if(mMusicObjectList.Count <= nIdx) return null;
		
		return mMusicObjectList[ nIdx ].audio;
	}
	
	public static float MusicVolume
	{
		get { return mCurrentVolume; }
	}
	
	/// <summary>
	/// Sets the sound volume.
	/// </summary>
	/// <param name="volume">Volume.</param>
	public static void SetSoundVolume(float volume)
	{
		// Sound volume is not stored, so sound players created or reset later take mCurrentVolume
		// instead of this value.
		float v = Mathf.Clamp(volume, 0.0f, 1.0f);
		

		foreach (GameObject sound in mOneShotSound)
		{
			if (sound.audio != null)
			{
				sound.audio.volume = v;
			}
		}
		
		foreach (GameObject second in mSoundPoolObjectList)
		{
			if (second.audio != null)
			{
				second.audio.volume = v;
			}
		}
	}
		
	public static void MusicPause()
	{
		foreach (GameObject music in mMusicObjectList)
		{
			if (music.audio != null)
			{
				music.audio.Pause();
				// The timer is stopped so a paused track is not released by its old timeout;
				// MusicResum starts it again.
				music.GetComponent<DRATERIA_TimedCallbackComponent>().Stop();
			}
		}
	}
	
	public static void SetMusicTime(int idx, float fTime)
	{
		if(mMusicObjectList.Count <= idx)
			return;
		
		Debug.Log("mMusicObjectList[idx].audio.time - " +  mMusicObjectList[idx].audio.time);
		Debug.Log("SetMusicTime fTime - " +  fTime);
		
		mMusicObjectList[idx].GetComponent<DRATERIA_TimedCallbackComponent>().Stop();
		mMusicObjectList[idx].audio.time = fTime;
		
		// Keeps the original fade flag so the restarted timer applies the same fade-out rule.
		object[] params1 = mMusicObjectList[idx].GetComponent<DRATERIA_TimedCallbackComponent>().Param;
		
		mMusicObjectList[idx].GetComponent<DRATERIA_TimedCallbackComponent>().Begin(mMusicObjectList[idx].audio.clip.length-fTime, _Self.OnPlayTimeoutHandler, params1);
	}
	
	public static void MusicResum()
	{
		foreach (GameObject music in mMusicObjectList)
		{
			if (music.audio != null)
			{
				music.audio.Play();
				music.GetComponent<DRATERIA_TimedCallbackComponent>().Stop();
				
				object[] params1 = music.GetComponent<DRATERIA_TimedCallbackComponent>().Param;
				
				// The remaining time is the clip length minus the play position; e.g. 30 s clip at
				// 12 s sets an 18 s timeout. A looping track played without a duration never had a
				// timer (no Param), so none is started for it.
				if (params1 != null)
					music.GetComponent<DRATERIA_TimedCallbackComponent>().Begin(music.audio.clip.length-music.audio.time, _Self.OnPlayTimeoutHandler, params1);
			}
		}
	}
	
	/// <summary>
	/// 음악을 음소거 한다.
	/// </summary>
	/// <param name="bMute"></param>
	public static void MusicMute(bool bMute)
	{
		mMusicMute = bMute;
		
		foreach (GameObject music in mMusicObjectList)
		{
			if (music.audio != null)
			{
				music.audio.mute = bMute;
			}
		}
	}
	
	/// <summary>
	/// 사운드 이펙트를 음소거 한다.
	/// </summary>
	/// <param name="bMute"></param>
	public static void SoundMute(bool bMute)
	{
		mSoundMute = bMute;
		
		foreach (GameObject sound in mOneShotSound)
		{
			if (sound.audio != null)
			{
				sound.audio.mute = bMute;
			}
		}
		
		foreach (GameObject second in mSoundPoolObjectList)
		{
			if (second.audio != null)
			{
				second.audio.mute = bMute;
			}
		}
	}
	
	public static void PlaySound(string name)
	{
		PlayOneShotSound(FindAudioResource(name));
	}
	
	private static AudioClip FindAudioResource(string name)
	{
		foreach (AudioClip clip in mAudioResourceList)
		{
			if (clip.name == name)
			{
				return clip;
			}
		}

		return null;
	}
	
	/// <summary>
	/// Names are looked up under AUDIO_RESOURCE_PATH; names that are not found are only logged, and
	/// repeated loads add duplicate entries.
	/// </summary>
	public static void LoadAudioResources(string[] audioResourceNames)
	{
		for (int i = 0; i < audioResourceNames.Length; i++)
		{
			AudioClip clip = Resources.Load(AUDIO_RESOURCE_PATH + "/" + audioResourceNames[i]) as AudioClip;
			if (clip != null)
			{
				mAudioResourceList.Add(clip);
				Debug.Log(audioResourceNames[i] + "오디오 리소스를 로딩했습니다.");
			}
			else
			{
				Debug.Log("리소스에서 " + audioResourceNames[i] + "오디오 리소스를 찾을 수 없습니다.");
			}
		}
	}
	
	
	/// <summary>
	/// Music is stopped first so no player keeps a clip that is about to be dropped from the list.
	/// </summary>
	public static void UnloadAudioResources()
	{
		AllMusicStop(true);
		for (int i = 0; i < mAudioResourceList.Count; i++)
		{
			if (mAudioResourceList[i] != null)
			{
				mAudioResourceList[i] = null;
			}
		}
		mAudioResourceList.Clear();
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds and its music; made on first use and kept across scenes. Whether sounds
/// and music play is the player's choice, kept in PlayerPrefs.
/// </summary>
public class SoundManager : MonoBehaviour
{
	#region Enums
	
	/// <summary>
	/// Each clip is the AudioClip at Resources/Sounds/ named after the value.
	/// </summary>
	public enum SoundClip
	{
		Headshot,
		SpittingArtillery,
		Alarm,
		Reload,
		HeartBeat,
		FireWave,
		FailZombieLaughter,
		OnFire01,
		OnFire02,
		OnFire03,
		Groan01,
		Groan02,
		Groan03
	}
	#endregion
	
	private static SoundManager instance;
	
	#region Fields
	
	private const string soundsKey = "IsPlayingSounds";
	private const string musicKey = "IsPlayingMusic";
	private const string musicClipPath = "Sounds/Music";
	
	private static bool isPlayingSounds;
	private static bool isPlayingMusic;
	
	/// <summary>
	/// The zombie sound set: the clips zombies and the level screens play.
	/// </summary>
	public ZombieSoundSet ZSS = new ZombieSoundSet();
	
	private AudioSource musicSource;
	
	/// <summary>
	/// Sounds still playing, so a change of the sound setting reaches them.
	/// </summary>
	private List<AudioSource> playingSounds = new List<AudioSource>();
	
	/// <summary>
	/// Seconds a sound object lives. Clips carry no length here, so a one-shot gets a fixed span
	/// and a looped sound lasts about as long as a dead zombie stays (Character's despawn time).
	/// </summary>
	private float oneShotLifetime = 3.0f;
	private float loopLifetime = 4.0f;
	#endregion
	
	#region Properties
	
	public static SoundManager Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject go = new GameObject("SoundManager");
				instance = go.AddComponent<SoundManager>();
				
				DontDestroyOnLoad(go);
			}
			
			return instance;
		}
	}
	
	public static bool IsPlayingSounds
	{
		get { return isPlayingSounds; }
	}
	
	public static bool IsPlayingMusic
	{
		get { return isPlayingMusic; }
	}
	#endregion
	
	#region Unity methods
	
	private void Awake()
	{
		// The music always runs and is muted while it is off, so turning it back on resumes it.
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.clip = Resources.Load(musicClipPath, typeof(AudioClip)) as AudioClip;
		musicSource.loop = true;
		musicSource.mute = !isPlayingMusic;
		musicSource.Play();
	}
	
	private void OnDestroy()
	{
		instance = null;
	}
	#endregion
	
	#region Settings
	
	/// <summary>
	/// Reads the saved settings when the class is first used; both are on until the player turns
	/// them off.
	/// </summary>
	static SoundManager()
	{
		isPlayingSounds = PlayerPrefs.GetInt(soundsKey, 1) == 1;
		isPlayingMusic = PlayerPrefs.GetInt(musicKey, 1) == 1;
	}
	
	/// <summary>
	/// Saves the sound setting and mutes or unmutes the sounds still playing.
	/// </summary>
	public void ToggleSounds(bool isPlaying)
	{
		isPlayingSounds = isPlaying;
		PlayerPrefs.SetInt(soundsKey, isPlaying ? 1 : 0);
		
		playingSounds.RemoveAll(source => source == null);
		
		for(int i = 0; i < playingSounds.Count; i++)
		{
			playingSounds[i].mute = !isPlaying;
		}
	}
	
	/// <summary>
	/// Saves the music setting and mutes or unmutes the music; turned on with restartMusic, the
	/// music starts again from the beginning instead of where it is.
	/// </summary>
	public void ToggleMusic(bool isPlaying, bool restartMusic)
	{
		isPlayingMusic = isPlaying;
		PlayerPrefs.SetInt(musicKey, isPlaying ? 1 : 0);
		
		musicSource.mute = !isPlaying;
		
		if(isPlaying && restartMusic)
		{
			musicSource.Stop();
			musicSource.Play();
		}
	}
	#endregion
	
	#region Playing
	
	/// <summary>
	/// Plays the clip from a sound object at position, which is removed when its lifetime is over;
	/// nothing plays while sounds are off. The object belongs to the scene, so a scene change ends
	/// the sound.
	/// </summary>
	public void PlayClip(SoundClip clip, Vector3 position, bool loop)
	{
		if(!isPlayingSounds)
			return;
		
		GameObject soundObject = new GameObject("Sound " + clip);
		soundObject.transform.position = position;
		
		AudioSource source = soundObject.AddComponent<AudioSource>();
		source.clip = Resources.Load("Sounds/" + clip, typeof(AudioClip)) as AudioClip;
		source.loop = loop;
		source.Play();
		
		playingSounds.RemoveAll(playing => playing == null);
		playingSounds.Add(source);
		
		Destroy(soundObject, loop ? loopLifetime : oneShotLifetime);
	}
	#endregion
}

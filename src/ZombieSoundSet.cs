using UnityEngine;

/// <summary>
/// The clips zombies and the level screens play, reached through SoundManager.Instance.ZSS. The
/// on-fire and groan sounds are picked at random from their clips.
/// </summary>
public class ZombieSoundSet
{
	#region Fields
	
	public SoundManager.SoundClip Alarm = SoundManager.SoundClip.Alarm;
	public SoundManager.SoundClip Reload = SoundManager.SoundClip.Reload;
	public SoundManager.SoundClip HeartBeat = SoundManager.SoundClip.HeartBeat;
	public SoundManager.SoundClip FireWave = SoundManager.SoundClip.FireWave;
	public SoundManager.SoundClip SndFailZombieLaughter = SoundManager.SoundClip.FailZombieLaughter;
	
	private SoundManager.SoundClip[] onFireSounds = new SoundManager.SoundClip[]
	{
		SoundManager.SoundClip.OnFire01,
		SoundManager.SoundClip.OnFire02,
		SoundManager.SoundClip.OnFire03
	};
	
	private SoundManager.SoundClip[] groanSounds = new SoundManager.SoundClip[]
	{
		SoundManager.SoundClip.Groan01,
		SoundManager.SoundClip.Groan02,
		SoundManager.SoundClip.Groan03
	};
	#endregion
	
	#region Public implementation
	
	/// <summary>
	/// One of the on-fire clips at random.
	/// </summary>
	public SoundManager.SoundClip GetOnFireSound()
	{
		return onFireSounds[Random.Range(0, onFireSounds.Length)];
	}
	
	/// <summary>
	/// A zombie finished one of its tasks: a groan at random plays where it stands.
	/// </summary>
	public void ReportZombieTaskDone(Vector3 position)
	{
		SoundManager.Instance.PlayClip(groanSounds[Random.Range(0, groanSounds.Length)], position, false);
	}
	#endregion
}

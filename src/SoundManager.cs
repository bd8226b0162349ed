/*
 * Keeps one audio object across scene loads and plays effects, ambiance, music and the coin
 * counter through it. The sound and music volumes are stored through UserPrefs and read on each
 * use, so every play call scales by the saved value. One-shot clips play on child objects named
 * after the clip plus "_clip". Each clip has its own source, so replaying a clip restarts it
 * rather than overlapping.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {
	
	public float pitch = 1f;
	/// <summary>
	/// Static, so the first instance of any scene claims it and every later copy destroys itself in
	/// Awake.
	/// </summary>
	private static bool created = false;
	
	public AudioSource fireSound;
	public AudioSource ambiance;
	public AudioSource music;
	public AudioSource coin;
	
	public AudioClip coinLoop;
	public AudioClip coinEnd;
	
	public AudioClip introSound;
	public AudioClip shotSound;
	public AudioClip kickSound;
	public AudioClip boomSound;
	public AudioClip bonusSound;
	public AudioClip cheers1Sound;
	public AudioClip cheers2Sound;
	public AudioClip cheers3Sound;
	public AudioClip cheers4Sound;
	public AudioClip cheers5Sound;
	
	public AudioClip gkChangeSound;
	
	public AudioClip endWin;
	public AudioClip endBigWin;
	public AudioClip endLost;
	
	public AudioClip joySound;
	
	public AudioClip winMusic;
	
	public AudioClip owwSound;
	public AudioClip tourSound;
	public AudioClip endSound;
	public AudioClip bipSound;
	
	public AudioClip[] targetSounds;
	public AudioClip surpriseSound;
	public AudioClip flashSound;
	public AudioClip fileSound;
	public AudioClip direkSound;
	public AudioClip panoSound;
	public AudioClip topSound;
	public AudioClip[] wallSounds;
	public AudioClip bonusScriptSound;
	public AudioClip beepSound;
	public AudioClip levelUpSound;
	
	AudioClip delayedClip;
	
	
	/// <summary>
	/// Reads the saved value each time, defaulting to 1; the setter also applies it at once to this
	/// object's own AudioSource.
	/// </summary>
	public float soundsVolume {
		get {
			return UserPrefs.GetFloat("soundsVolume", 1.0f);
		}
		set {
			audio.volume = value;
			UserPrefs.SetFloat("soundsVolume", value);
		}
	}
	
	public float musicVolume {
		get {
			return UserPrefs.GetFloat("musicVolume", 1.0f);
		}
		set {
			music.volume = value;
			UserPrefs.SetFloat("musicVolume", value);
		}
	}
	
	void Awake()
	{
		if (!created) 
		{
			DontDestroyOnLoad(this.gameObject);
			created = true;
		}
		else 
		{
			Destroy(this.gameObject);
		}
	}
	
	public void PlaySound (AudioClip sound) 
	{
		audio.volume = soundsVolume;
		audio.clip = sound;
		audio.Play();
	}
	
	public void StopSound () 
	{
		audio.Stop();	
	}
	
	public void PlayAmbiance (float volume) 
	{
		// Scales the requested volume by the saved one, so 0.5 with a saved 0.8 gives 0.4. A call
		// while it is playing only changes the volume.
		ambiance.volume = volume * soundsVolume;
		if (!ambiance.isPlaying) { ambiance.Play(); }
	}
	
	public void StopAmbiance () 
	{
		ambiance.Stop();	
	}
	
	public void PlayMusic (float volume) 
	{
		music.volume = volume * musicVolume;
		if (!music.isPlaying) { music.Play(); }
	}
	
	public void StopMusic () 
	{
		music.Stop();	
	}
	
	public void PlayFireSound () 
	{
		fireSound.volume = soundsVolume;
		if (!fireSound.isPlaying) 
		{ 
			fireSound.Play(); 
		}
	}
	
	public void StopFireSound () 
	{
		fireSound.Stop();	
	}
	
	public void PlayOneShot (AudioClip sound, float volume) 
	{
		// A child named after the clip with "_clip" added must exist for each clip passed here.
		AudioSource source = transform.Find(sound.name + "_clip").audio;
		source.clip = sound;
		source.volume = soundsVolume * volume;
		source.Play();
	}
	
	public void PlayOneShot (AudioClip sound) 
	{
		AudioSource source = transform.Find(sound.name + "_clip").audio;
		source.clip = sound;
		source.volume = soundsVolume;
		source.Play();
	}
	
	/// <summary>
	/// Covers this object's source, fire, music and ambiance; the coin source and the one-shot
	/// children keep their pitch.
	/// </summary>
	public void Pitch(float newPitch)
	{
		transform.GetComponent<AudioSource>().pitch = newPitch;
		fireSound.pitch = newPitch;
		music.pitch = newPitch;
		ambiance.pitch = newPitch;
	}
	
	public void PlayCoinSound(float time)
	{
		coin.volume = soundsVolume;
		StartCoroutine(CoinLoop(time));
	}
	
	/// <summary>
	/// Loops coinLoop for the given number of seconds, then plays coinEnd once on the same source.
	/// </summary>
	IEnumerator CoinLoop(float time) 
	{
		coin.clip = coinLoop;
		coin.loop = true;
		coin.Play();
		
		yield return new WaitForSeconds(time);
		coin.Stop();
		
		coin.clip = coinEnd;
		coin.loop = false;
		coin.Play();
	}
}

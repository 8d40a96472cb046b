/*
 * Plays background music and sound effects through two AudioSource fields and publishes itself as
 * AudioPlayer.current. The name-based overloads load a clip from Resources under "Sound/" and hand
 * it to the clip overloads, which do nothing when the player or the clip is null. The sound
 * setting is checked after playback starts, and the mute setters force volume to exactly 0 or 1.
 */
using UnityEngine;

/// <summary>
/// Audio player.
/// </summary>
public class AudioPlayer : MonoBehaviour {

	public static AudioPlayer	current		= null;

	//	Player
	public AudioSource				soundPlayer		= null;			//	Voice player control
	public AudioSource				musicPlayer		= null;			//	Music player control

	public
	AudioPlayer() {
	}

	//	Awake
	protected
	void	Awake() {
		current						= this;
	}

	//	Start use this for initialization
	void	Start () {
	
	}
	
	//	Update is called once per frame
	void	Update () {
	
	}

	/// <summary>
	/// Loads the audio.
	/// </summary>
	/// <returns>The music.</returns>
	/// <param name="musicName">Music name.</param>
	public static AudioClip loadAudio(string musicName)
	{
		string path			= string.Format("Sound/{0}",musicName);
		// Returns null when nothing exists at the path or the asset is not an AudioClip.
		AudioClip clip		= Resources.Load(path) as AudioClip;
		return clip;
	}

	public void playMusic(string musicName, float volumn = 1f)
	{
		if(string.IsNullOrEmpty(musicName))
		{
			return;
		}

		string path			= string.Format("Sound/{0}",musicName);
		AudioClip clip		= Resources.Load(path) as AudioClip;
		playMusic(clip,volumn);
	}

	public void playSound(string soundName, float volumn = 1f)
	{
		if(string.IsNullOrEmpty(soundName))
		{
			return;
		}

		string path			= string.Format("Sound/{0}",soundName);
		AudioClip clip		= Resources.Load(path) as AudioClip;
		playSound(clip,volumn);
	}

	public void playMusic(AudioClip clip, float volumn = 1f)
	{
		if(null != musicPlayer && null != clip)
		{
			musicPlayer.clip				= clip;
			musicPlayer.volume				= volumn;
			musicPlayer.Play();

			// The music keeps playing silently, so a later setMuteMusic(false) makes it audible at
			// 1.0 rather than the volume passed here.
			if(false == Setting.isSoundEnable())
			{
				musicPlayer.volume			= 0f;
			}
		}
	}

	public void playSound(AudioClip clip, float volumn = 1f)
	{
		if(null != soundPlayer && null != clip)
		{
			// PlayOneShot's volume scales relative to soundPlayer.volume, so zeroing
			// soundPlayer.volume also silences this and later one-shots.
			soundPlayer.PlayOneShot(clip,volumn);

			if(false == Setting.isSoundEnable())
			{
				soundPlayer.volume			= 0f;
			}
		}
	}

	public void stopMusic()
	{
		if(null == musicPlayer)
		{
			return;
		}

		musicPlayer.Stop();	
	}

	public void stopSound()
	{
		if(null == soundPlayer)
		{
			return;
		}

		soundPlayer.Stop();	
	}

	public void stopAll()
	{
		stopMusic();
		stopSound();
	}

	public void setMuteMusic(bool val)
	{
		if (val)
		{
			// Unlike the stop methods, this requires musicPlayer to be assigned.
			musicPlayer.volume	= 0f;
		}
		else
		{
			musicPlayer.volume	= 1.0f;
		}
	}

	public void setMuteSound(bool val)
	{
		if (val)
		{
			soundPlayer.volume			= 0f;
			// Also sets NGUI's UI sound volume so interface sounds follow the same mute state.
			NGUITools.soundVolume		= 0.0f;
		}
		else
		{
			soundPlayer.volume			= 1.0f;
			NGUITools.soundVolume		= 1.0f;
		}
	}
}

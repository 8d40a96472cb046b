/*
 * Static wrappers over PlayerPrefs for the sound switch, stored as 1 or 0 and on by default, and
 * for sensitivity, which defaults to 3. Enabling or disabling sound also mutes or unmutes music
 * and effects on AudioPlayer.current right away.
 */
using UnityEngine;

public class Setting  
{
	public const string kSensitivtyKey = "sensitivity";
	public const string kSoundEnableKey = "soundEnable";
	
	public static bool isSoundEnable()
	{
		return 1 == PlayerPrefs.GetInt(kSoundEnableKey, 1);
	}
	
	public static void setSoundEnable(bool val)
	{
		AudioPlayer.current.setMuteMusic(!val);
		AudioPlayer.current.setMuteSound(!val);
		
		PlayerPrefs.SetInt(kSoundEnableKey, val?1:0);
	}
	
	public static int getSensitivity() 
	{
		return PlayerPrefs.GetInt(kSensitivtyKey, 3);
	}
	
	public static void setSensitivity(int val)
	{
		PlayerPrefs.SetInt(kSensitivtyKey, val);
	}
}

/*
 * Static helpers for app-wide lookups: an image cache folder under the persistent data path that
 * is created on demand, the cached app version from PlayerPrefs, and localized region and weekday
 * names.
 */
using System.IO;
using UnityEngine;

public class CommonInfo
{
	public static string appPersistentDataPath;
	
	public static string imageCachePath ()
	{
		string url = Application.persistentDataPath + "/ImageCache/";
		if (!Directory.Exists (url)) {						
			Directory.CreateDirectory (url);
		}		
		return url;
	}
	
	public static string getCachedVersion ()
	{
		return PlayerPrefs.GetString ("app version", "0.0.0.0");
	}
	
	public static string getRegionName (int regionId)
	{
		string strRegionId = string.Format ("region{0}", regionId);
		if (Localization.Exists (strRegionId)) {
			return Localization.Get (strRegionId);
		}
		// Region ids with no localization key fall back to the "unknown" entry.
		return Localization.Get ("unknown");
	}
	//7 days at most
	public static string getWeekDayStr (int dayOfWeek)
	{
		string name = string.Empty;
		// Only 0 (Sunday) through 6 are mapped, and 7 or more returns an empty string.
		if (dayOfWeek >= 7) {
			return name;
		}
		string[] weekDayArr = new string[]{ "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
		name = Localization.Get (weekDayArr [dayOfWeek]);
		return name;
	}
}

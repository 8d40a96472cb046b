/*
 * Sets up app-wide state when this object wakes: it publishes itself as AppDelegate.current, caps
 * the asset cache, records the persistent data path, parents the Loom object under itself and
 * picks a Localization language. getPublisher maps the runtime platform to a kPublisher value that
 * other code, such as GameCenterController.isValid, reads. Update quits the app on Escape.
 */
using UnityEngine;


///////////////////////////////////////////////////////////////////////////////


public class AppDelegate : MonoBehaviour
{
	public enum kPublisher
	{
		editor	 = 0,	 //编辑器
		iOSAppStore		 = 1,	 //iOS.AppStore
		androidGooglePlay	 = 2,	 //Android.GooglePlay
		androidTaptap	 = 3,	 //Android.Taptap
	}

	public static AppDelegate current;
	public bool appLoadingDone = false;
	public bool		isPause	= false;

	public
	AppDelegate() {
	}

	/// -----------------------------------------------------------------------

	void Awake()
	{
		// Set in Awake so that other components' Start can read it; GameCenterController.isValid
		// dereferences current with no null check.
		current = this;

		Caching.maximumAvailableDiskSpace				= 209715200L;

		CommonInfo.appPersistentDataPath 				= Application.persistentDataPath;

		Loom loom				= Loom.Current;
		loom.gameObject.transform.parent				= this.gameObject.transform;

		// Only the two Chinese variants get their own language; English and every other system
		// language fall back to "English".
		switch(Utils.getSystemLanuage())
		{
		case SystemLanguage.ChineseSimplified:
			{
				Localization.language 	= "Simplified Chinese";
				break;
			}
		case SystemLanguage.ChineseTraditional:
			{
				Localization.language 	= "Traditional Chinese";
				break;
			}

		case SystemLanguage.English:
			{
				Localization.language 	= "English";
				break;
			}

        default:
	            {
                Localization.language = "English";
				break;
			}
        }
	}

	public kPublisher getPublisher()
	{
		kPublisher result	= kPublisher.editor;

		// Android always maps to androidTaptap, and any other platform, including the editor,
		// gives editor.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			result			= kPublisher.iOSAppStore;
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			result			= kPublisher.androidTaptap;
		}

		return result;
	}
	
	void OnApplicationQuit()
	{
		Debug.Log("app will quit");
	}

	// Use this for initialization
	void Start () {
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	public static void cleanAllCache()
	{
		UserData.cleanCache();
	}
}

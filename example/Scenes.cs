/*
 * Registers a builder for each scene name and supplies the helpers the builders share. obj and add
 * make named, layered objects under an optional parent, and uiRoot, button and label lay out UI in
 * pixel units. launchScene gathers the app-wide components onto one App object. settingScene wires
 * the setting controller's buttons, label and sound toggle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scene layouts: the objects of each scene and the fields the editor would have wired.
/// </summary>
public static partial class Scenes
{
	public const int uiLayer = 5;

	public static void register()
	{
		SceneManager.register("LaunchScene", launchScene);
		// MenuScene gets only an empty UI root.
		SceneManager.register("MenuScene", () => uiRoot());
		SceneManager.register("MainScene", mainScene);
		SceneManager.register("SettingScene", settingScene);
	}

	public static GameObject obj(string name, Transform parent = null, int layer = 0)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		// Passing false keeps the local transform, so a localPosition set afterwards is relative
		// to the parent.
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	public static T add<T>(string name, Transform parent = null, int layer = 0) where T : Component
	{
		return obj(name, parent, layer).AddComponent<T>();
	}

	/// A UI root with its orthographic UI camera (one unit a pixel).
	public static Transform uiRoot()
	{
		GameObject root = obj("UI Root", null, uiLayer);
		root.AddComponent<UIRoot>();
		Camera cam = add<Camera>("UICamera", root.transform, uiLayer);
		cam.orthographic = true;
		// Half the screen height, so one unit maps to one pixel; Screen.height is an int, so 720
		// gives 360, and an odd 721 also gives 360.
		cam.orthographicSize = Screen.height / 2;
		// Backed off on z so that UI placed at z 0 lies in front of the camera.
		cam.transform.localPosition = new Vector3(0, 0, -100);
		cam.gameObject.AddComponent<UICamera>();
		return root.transform;
	}

	public static GameObject button(string name, Transform parent, float x, float y)
	{
		GameObject go = obj(name, parent, uiLayer);
		go.transform.localPosition = new Vector3(x, y, 0);
		// The 120 by 60 collider is the button's hit area.
		go.AddComponent<BoxCollider>().size = new Vector3(120, 60, 1);
		go.AddComponent<UISprite>();
		return go;
	}

	public static UILabel label(string name, Transform parent, float x, float y)
	{
		UILabel l = add<UILabel>(name, parent, uiLayer);
		l.transform.localPosition = new Vector3(x, y, 0);
		return l;
	}

	static void launchScene()
	{
		GameObject app = obj("App");
		app.AddComponent<AppDelegate>();
		app.AddComponent<NotDestroy>();
		AudioPlayer audio = app.AddComponent<AudioPlayer>();
		audio.soundPlayer = add<AudioSource>("SoundPlayer", app.transform);
		audio.musicPlayer = add<AudioSource>("MusicPlayer", app.transform);
		audio.musicPlayer.loop = true;
		app.AddComponent<UserData>();
		app.AddComponent<NetworkTime>();
		app.AddComponent<HttpManager>();
		app.AddComponent<ImageLoader>();
		app.AddComponent<CoroutineHelper>();
		app.AddComponent<AdsController>().gameId = "1000000";
		app.AddComponent<IapController>();
		app.AddComponent<GameCenterController>();
		app.AddComponent<MemoryWarning>();
		app.AddComponent<BundleLoader>();
		obj("LaunchSceneController").AddComponent<LaunchSceneController>();
	}

	static void settingScene()
	{
		Transform ui = uiRoot();
		SettingSceneController c = add<SettingSceneController>("SettingSceneController", ui, uiLayer);
		c.senAddBtn = button("SenAddBtn", ui, 200, 0);
		c.senReduceBtn = button("SenReduceBtn", ui, -200, 0);
		c.backBtn = button("BackBtn", ui, -560, 300);
		c.restoreBtn = button("RestoreBtn", ui, 0, -200);
		c.sensitivityLabel = label("SensitivityLabel", ui, 0, 0);
		c.soundToggle = button("SoundToggle", ui, 0, 120).AddComponent<UIToggle>();
		c.soundToggle.value = true;
		// The handler is bound by its method name as a string, so renaming onSoundToggleChange on
		// the controller breaks it.
		c.soundToggle.onChange.Add(new EventDelegate(c, "onSoundToggleChange"));
	}
}

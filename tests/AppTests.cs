using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AppTests : GameTest
{
	// Input lines as the host reads them, a frame after each.
	static void host(params string[] lines)
	{
		foreach (string line in lines) {
			Program.run(line);
			Engine.Step(dt);
		}
	}

	void restart()
	{
		Engine.Reset();
		launch();
	}

	/// <summary>
	/// Gun ids in the table's row order; the saved gun list is expected to follow it.
	/// </summary>
	static int[] gunIds => Enumerable.Range(0, GunManager.sharedManager().getGunNum()).Select(GunManager.sharedManager().getGunId).ToArray();

	static SettingSceneController settings => UnityEngine.Object.FindObjectOfType<SettingSceneController>();

	[Fact]
	public void appStart_launchesTheMenu_escapeQuitsAndSavesUserData()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		TextReader input = Console.In;
		// The UI culture, console input and language are process-wide, so finally puts them back
		// even when an assertion fails.
		try {
			CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
			// Main reads host lines from the console; the lone Escape key line lets the menu load
			// and then quits.
			Console.SetIn(new StringReader("key Escape\n"));
			Program.Main(new string[0]);
			Assert.Equal("Simplified Chinese", Localization.language);
		} finally {
			CultureInfo.CurrentUICulture = culture;
			Console.SetIn(input);
			Localization.language = "English";
		}
		Assert.Equal(dataPath, CommonInfo.appPersistentDataPath);
		Assert.False(logged("Unable to open archive"));
		Assert.True(logged("Director=> load Scene:MenuScene"));
		Assert.True(logged("app will quit"));
		Assert.True(File.Exists(Path.Combine(dataPath, "UserCache", "UserData")));
		Assert.NotNull(BundleLoader.LoadBundleFromStreamingAssets("stage_android"));
	}

	[Fact]
	public void director_replacePushPop_keepTheAppObjectAndStopTheSound()
	{
		launch();
		GameObject app = find("App");
		Assert.Same(app.transform, Loom.Current.transform.parent);
		Assert.Null(find("LaunchSceneController"));
		AudioSource sound = AudioPlayer.current.soundPlayer;
		AudioPlayer.current.playSound("HitEnemy");
		host("push SettingScene");
		Assert.False(sound.isPlaying);
		Assert.NotNull(settings);
		// A pushed scene keeps the one beneath it, so the menu's UI root is still there.
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<UIRoot>().Length);
		AudioPlayer.current.playSound("HitEnemy");
		Director.popScene("SettingScene");
		Engine.Step(dt);
		Assert.False(sound.isPlaying);
		Assert.Null(settings);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<UIRoot>());
		AudioPlayer.current.playSound("HitEnemy");
		// Every change of scene, whether push, pop or replace, stops the sound started before it
		// and keeps the App object.
		host("scene SettingScene");
		Assert.False(sound.isPlaying);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<UIRoot>());
		Assert.NotNull(settings);
		Assert.True(app);
	}

	[Fact]
	public void userData_firstRunProfiles_savedAndReadBackOnTheNextStart()
	{
		launch();
		UserData u = UserData.current;
		Assert.Equal(gunIds, u.gunList.Select(g => g.gunId));
		Assert.True(u.gunList[0].unlock);
		Assert.False(u.gunList[1].unlock);
		Assert.Equal(gunIds[0], u.gunInUse);
		Assert.Equal(new[] { 201, 202 }, u.stageList.Select(s => s.stageId));
		Assert.True(u.stageList[0].unlock);
		Assert.Equal(201, u.stageInUse);
		u.coin = 700;
		u.highScore = 50;
		u.bestTime = 90;
		u.totalKill = 12;
		u.gunList[2].unlock = true;
		u.serialize();
		Assert.True(File.Exists(Path.Combine(dataPath, "UserCache", "UserData")));
		restart();
		u = UserData.current;
		// coin is a long, so it is compared with 700L; a boxed int 700 would not equal it.
		Assert.Equal(new object[] { 700L, 50, 90, 12, true }, new object[] { u.coin, u.highScore, u.bestTime, u.totalKill, u.gunList[2].unlock });
	}

	[Fact]
	public void userData_savedListsTakeTheTableOrder_andGainMissingIds()
	{
		launch();
		UserData u = UserData.current;
		// The stored lists are short and out of order: guns 3 and 1, and stage 202 only.
		u.gunList = new List<GunInfo> { new GunInfo(gunIds[2]) { unlock = true, damageLv = 2 }, new GunInfo(gunIds[0]) { unlock = true } };
		u.stageList = new List<StageInfo> { new StageInfo(202) { unlock = true } };
		restart();
		u = UserData.current;
		// After the reload both lists follow the table order and keep stored fields such as
		// damageLv. Missing ids come back locked, even stage 201, which a first run unlocks.
		Assert.Equal(gunIds, u.gunList.Select(g => g.gunId));
		Assert.Equal(2, u.gunList[2].damageLv);
		Assert.Equal(new[] { true, false, true }, u.gunList.Take(3).Select(g => g.unlock));
		Assert.Equal(new[] { 201, 202 }, u.stageList.Select(s => s.stageId));
		Assert.Equal(new[] { false, true }, u.stageList.Select(s => s.unlock));
	}

	[Fact]
	public void userData_updateMyInfoByMask_postsTheChange_cleanCacheRemovesTheFolder()
	{
		launch();
		UserData u = UserData.current;
		int posts = 0;
		NotificationCenter.DefaultCenter().addObserver(this, "didChangeMyInfo", n => posts++);
		Hashtable info = new Hashtable { { "coin", 300 } };
		// With mask none the coin is not copied, yet the change is still posted and seen one frame
		// later.
		u.updateMyInfo(info, UserData.ProfileUpdateMask.none);
		Engine.Step(dt);
		Assert.Equal(new long[] { 0, 1 }, new long[] { u.coin, posts });
		u.updateMyInfo(info, UserData.ProfileUpdateMask.coin);
		Engine.Step(dt);
		Assert.Equal(new long[] { 300, 2 }, new long[] { u.coin, posts });
		NotificationCenter.DefaultCenter().removeObserver(this, "didChangeMyInfo");
		AppDelegate.cleanAllCache();
		Assert.False(Directory.Exists(Path.Combine(dataPath, "UserCache")));
	}

	[Fact]
	public void settings_showStored_sensitivityAndSoundKept_backPops()
	{
		launch();
		host("push SettingScene");
		UILabel label = settings.sensitivityLabel;
		Assert.Equal("3", label.text);
		Assert.True(settings.soundToggle.value);
		// 3 + 1 + 1 - 1 = 4, and the value is stored in prefs at once.
		host("click SenAddBtn", "click SenAddBtn", "click SenReduceBtn");
		Assert.Equal("4", label.text);
		Assert.Equal(4, PlayerPrefs.GetInt(Setting.kSensitivtyKey));
		AudioPlayer a = AudioPlayer.current;
		host("click SoundToggle");
		Assert.Equal(new[] { 0f, 0f, 0f }, new[] { a.musicPlayer.volume, a.soundPlayer.volume, NGUITools.soundVolume });
		Assert.Equal(0, PlayerPrefs.GetInt(Setting.kSoundEnableKey));
		host("click SoundToggle");
		Assert.Equal(new[] { 1f, 1f, 1f }, new[] { a.musicPlayer.volume, a.soundPlayer.volume, NGUITools.soundVolume });
		// The third click leaves sound off, which the restart reads back.
		host("click SoundToggle", "click BackBtn");
		Assert.Null(settings);
		Assert.NotNull(find("UI Root"));
		restart();
		host("push SettingScene");
		Assert.Equal("4", settings.sensitivityLabel.text);
		Assert.False(settings.soundToggle.value);
		host("click SenAddBtn");
		// A camera made after the change reads sensitivity 5 from prefs.
		GameObject cam = new GameObject("Cam");
		cam.AddComponent<FirstPersonCamera>();
		Engine.Step(dt);
		Assert.Equal(5f, cam.GetComponent<FirstPersonCamera>().rotate.sensitivity);
	}

	[Fact]
	public void settings_sensitivityStaysIn1To6_restoreOnlyForIPhone()
	{
		launch();
		PlayerPrefs.SetInt(Setting.kSensitivtyKey, 6);
		// Starting at 6, a click on add keeps 6; six reductions stop at 1.
		host("push SettingScene", "click SenAddBtn");
		Assert.Equal("6", settings.sensitivityLabel.text);
		for (int i = 0; i < 6; i++)
			host("click SenReduceBtn");
		Assert.Equal("1", settings.sensitivityLabel.text);
		Assert.Equal(1, Setting.getSensitivity());
		GameObject restore = settings.restoreBtn;
		// Hidden off iPhone, the restore button still answers a click by logging the failure.
		Assert.False(restore.activeSelf);
		UIEventListener.Get(restore).onClick(restore);
		Assert.True(logged("RestorePurchases FAIL. Not supported on this platform"));
		host("click BackBtn");
		Application.platform = RuntimePlatform.IPhonePlayer;
		host("push SettingScene");
		Assert.True(settings.restoreBtn.activeSelf);
	}

	[Fact]
	public void audio_playsClipsOnce_keepsMutedWhenSoundOff_stops()
	{
		// Sound is off before launch, so clips play at volume zero.
		PlayerPrefs.SetInt(Setting.kSoundEnableKey, 0);
		launch();
		AudioPlayer a = AudioPlayer.current;
		// An empty name or an unknown clip plays nothing.
		a.playSound("");
		a.playSound("NoSuchClip");
		a.playMusic("NoSuchClip");
		Assert.False(a.soundPlayer.isPlaying || a.musicPlayer.isPlaying);
		a.playSound("HitEnemy");
		a.playMusic("HitEnemy");
		Assert.Equal("HitEnemy", a.soundPlayer.lastOneShot.name);
		Assert.Equal("HitEnemy", a.musicPlayer.clip.name);
		Assert.True(a.soundPlayer.isPlaying && a.musicPlayer.isPlaying);
		Assert.Equal(new[] { 0f, 0f }, new[] { a.soundPlayer.volume, a.musicPlayer.volume });
		a.stopAll();
		Assert.False(a.soundPlayer.isPlaying || a.musicPlayer.isPlaying);
	}
}

/*
 * Tests the services that LaunchScene starts: the in-app store, rewarded ads, Game Center
 * achievements and scores, the network clock with its time helpers, the image cache loader and the
 * bundle loader with its memory warning. Notifications the test observes are collected into
 * posted, and assertPosted takes them off in order. launchScene() builds the scene without
 * starting anything, so a test can act before the services are ready; launched() then runs until
 * the menu is up. The loader tests use Server, a local HTTP listener on a free port, and until(),
 * which steps frames with short real sleeps while background work completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Xunit;

public class ServicesTests : GameTest, IDisposable
{
	/// <summary>
	/// The product ids end in 102 and 202, matching the gun and stage ids unlocked below.
	/// </summary>
	const string gun = IapController.kProductIdPrefix + "102", stage = IapController.kProductIdPrefix + "202";
	const string firstGoal = "CgkIlbbtpvcbEAIQAw", secondGoal = "CgkIlbbtpvcbEAIQBA";
	readonly List<Hashtable> posted = new List<Hashtable>();

	public ServicesTests()
	{
		// The game keeps the store controller in a static field that outlives the app object.
		foreach (string f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
			typeof(IapController).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>
	/// xUnit calls this interface method: it removes this test's observers before the base cleanup
	/// resets the engine and deletes the data folder.
	/// </summary>
	void IDisposable.Dispose()
	{
		NotificationCenter.DefaultCenter().removeObserver(this);
		Dispose();
	}

	/// <summary>
	/// A notification without userInfo is stored as an empty table, so it still counts.
	/// </summary>
	void observe(string name) => NotificationCenter.DefaultCenter().addObserver(this, name, n => posted.Add(n.userInfo ?? new Hashtable()));

	// LaunchScene built, nothing started yet; launched() runs on until the menu is up.
	static void launchScene() { SceneManager.LoadScene("LaunchScene"); Engine.Step(dt); }
	static void launched() => Engine.Run(4, dt);

	// Frames with small real sleeps until a background download (or timer) is done; bounded.
	static void until(Func<bool> done)
	{
		// At most 600 frames, each with a 5 ms sleep, so a wait ends after at least 3 s of real
		// time; the assertion then fails if the condition is still false.
		for (int i = 0; i < 600 && !done(); i++) {
			Engine.Step(dt);
			Thread.Sleep(5);
		}
		Assert.True(done());
	}

	void assertPosted(string productId, bool success)
	{
		Assert.Equal((productId, success), ((string)posted[0]["productId"], (bool)posted[0]["success"]));
		// The checked entry is removed, so the next call checks the next notification.
		posted.RemoveAt(0);
	}

	sealed class Server : IDisposable
	{
		readonly HttpListener http = new HttpListener();
		public readonly string url;

		public Server(Action<HttpListenerResponse, string> serve)
		{
			// Binding port 0 makes the system pick a free port, which is released so the listener
			// can take it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			http.Prefixes.Add(url);
			http.Start();
			Task.Run(() => {
				while (http.IsListening) {
					HttpListenerContext c;
					// GetContext throws once the listener is closed, which ends this loop.
					try { c = http.GetContext(); } catch (Exception) { return; }
					// Each request is served on its own task, so a handler blocked on a gate does
					// not stop later requests.
					Task.Run(() => { try { serve(c.Response, c.Request.Url.AbsolutePath); c.Response.Close(); } catch (Exception) {} });
				}
			});
		}

		public void Dispose() => http.Close();
	}

	[Fact]
	public void storeSellsCatalogProducts()
	{
		observe("iapResult");
		launchScene();
		IapController iap = IapController.current;
		Assert.Equal("--", iap.getProductPriceStr(gun));
		launched();
		// The price comes from the product catalog once the store has finished initializing.
		Assert.Equal("¥6.00", iap.getProductPriceStr(gun));
		Assert.Equal("--", iap.getProductPriceStr("unknown"));

		iap.buyProduct(gun);
		// Buying shows a loading panel under the UI root until the store answers.
		Assert.Equal(UIRoot.list[0].transform, LoadingPanel.current.transform.parent);
		run(0.2f);
		Assert.Null(find("LoadingPanel"));
		assertPosted(gun, false);
		// A purchase that is not paid posts failure, removes the panel and leaves the gun locked.
		Assert.False(UserData.current.gunList.Find(g => g.gunId == 102).unlock);

		// With pays set, the purchases post success in order and unlock gun 102 and stage 202.
		FakeStore.pays = true;
		iap.buyProduct(gun);
		run(0.2f);
		iap.buyProduct(stage);
		run(0.2f);
		assertPosted(gun, true);
		assertPosted(stage, true);
		Assert.True(UserData.current.gunList.Find(g => g.gunId == 102).unlock);
		Assert.True(UserData.current.stageList.Find(s => s.stageId == 202).unlock);
		Assert.Null(find("LoadingPanel"));
	}

	[Fact]
	public void storeFailuresAndRestore()
	{
		observe("iapResult");
		launchScene();
		IapController iap = IapController.current;
		iap.RestorePurchases();
		// Before the store is initialized, restore only logs a failure.
		Assert.True(logged("RestorePurchases FAIL. Not initialized."));
		launched();

		iap.buyProduct("unknown");
		Assert.Null(LoadingPanel.current);
		run(0.2f);
		// An unknown product shows no panel and posts failure with an empty product id.
		assertPosted("", false);

		FakeStore.nextFailure = PurchaseFailureReason.UserCancelled;
		iap.buyProduct(gun);
		Assert.NotNull(LoadingPanel.current);
		run(0.2f);
		Assert.Null(find("LoadingPanel"));
		// A cancelled purchase removes the panel and posts nothing.
		Assert.Empty(posted);

		iap.RestorePurchases();
		run(0.2f);
		// On this platform restore logs that it is not supported and shows no dialog; on
		// IPhonePlayer it shows the success message.
		Assert.True(logged("Not supported on this platform"));
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<OSD>());
		Application.platform = RuntimePlatform.IPhonePlayer;
		iap.RestorePurchases();
		run(0.2f);
		Assert.Equal(Localization.Get("ui_restoreSuccess"), UnityEngine.Object.FindObjectsOfType<OSD>()[0].contextLabel.text);
	}

	[Theory]
	[InlineData(RuntimePlatform.LinuxPlayer, "Advertisement: played test ad")]
	[InlineData(RuntimePlatform.Android, "Vungle: played test ad")]
	public void adRewardRunsSuccessOnce(RuntimePlatform platform, string played)
	{
		Application.platform = platform;
		int won = 0, lost = 0;
		launchScene();
		AdsController.current.playAds(AdsController.kRewardType.coin, () => won++, () => lost++);
		launched();
		// A request made before the launch completes is dropped, not queued.
		Assert.Equal((0, 0), (won, lost));

		AdsController.current.playAds(AdsController.kRewardType.coin, () => won++, () => lost++);
		run(0.5f);
		Assert.Equal((1, 0), (won, lost));
		Assert.True(logged(played));
		// The platform picks the ad network: Advertisement on Linux, Vungle on Android; the reward
		// runs once and one ad is played.
		Assert.Single(Debug.messages.FindAll(m => m.Contains("played test ad")));
	}

	[Fact]
	public void gameCenterOnIPhoneLoadsAndReports()
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		// firstGoal already reported at 100% makes loading mark it completed; secondGoal, with a
		// goal of 300, is not.
		Social.reportedAchievements[firstGoal] = new Achievement { id = firstGoal, percentCompleted = 100 };
		launch();
		GameCenterController gc = GameCenterController.current;
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(2, gc.achievementList.Count);
		AchievementInfo got = gc.achievementList[0], rest = gc.achievementList[1];
		Assert.Equal((firstGoal, 100, true, UserData.current.totalKill), (got.id, got.goal, got.completed, got.data));
		Assert.Equal((secondGoal, 300, false), (rest.id, rest.goal, rest.completed));

		gc.reportBestTime(95);
		Assert.Equal(new[] { new KeyValuePair<string, long>("survive", 95) }, Social.reportedScores);
		rest.refresh(300);
		// Reaching the goal reports 100% and marks the achievement completed.
		Assert.Equal(100, Social.reportedAchievements[secondGoal].percentCompleted);
		Assert.True(rest.completed);
	}

	[Fact]
	public void achievementProgressAndRefreshRules()
	{
		Assert.Equal(75f, new AchievementInfo("a", 4) { data = 3 }.progress);
		Assert.Equal(100f, new AchievementInfo("a", 4) { data = 9 }.progress);
		// Progress is data over goal in percent, capped at 100: 3/4 gives 75, 9/4 gives 100, and a
		// zero goal gives 0.
		Assert.Equal(0f, new AchievementInfo("a", 0) { data = 3 }.progress);

		Application.platform = RuntimePlatform.Android;
		launch();
		Assert.False(GameCenterController.isValid());
		Assert.False(Social.localUser.authenticated);
		Assert.Empty(GameCenterController.current.achievementList);

		Application.platform = RuntimePlatform.IPhonePlayer;
		Social.localUser.Authenticate(null);
		AchievementInfo info = new AchievementInfo(secondGoal, 300), done = new AchievementInfo(firstGoal, 100) { completed = true };
		info.refresh(299);
		done.refresh(500);
		new AchievementInfo("", 1).refresh(5);
		// Below the goal, refresh stores the value without reporting; a completed achievement
		// ignores refresh, keeping 0; an empty id reports nothing.
		Assert.Empty(Social.reportedAchievements);
		Assert.Equal((299, 0), (info.data, done.data));
	}

	[Fact]
	public void networkTimeFallsBackToClockAndTicks()
	{
		launch();
		NetworkTime nt = NetworkTime.current;
		Assert.True(logged("NetworkTime=> Fail to fetch time"));
		// The network fetch fails, so the clock falls back to the local time.
		Assert.InRange((DateTime.Now - NetworkTime.Now).TotalSeconds, -1, 10);
		DateTime start = NetworkTime.Now;
		until(() => NetworkTime.Now > start);
		// The clock advances in whole seconds.
		Assert.Equal(0, (NetworkTime.Now - start).TotalSeconds % 1);

		Engine.sendToAll("OnApplicationPause", true);
		Thread.Sleep(100);
		DateTime paused = NetworkTime.Now;
		Thread.Sleep(1200);
		// While paused the clock does not advance, even over 1.2 s.
		Assert.Equal(paused, NetworkTime.Now);

		observe("refreshDailyData");
		Engine.sendToAll("OnApplicationPause", false);
		// One second before midnight, the next tick crosses into the next day and posts
		// refreshDailyData.
		NetworkTime.Now = nt.lastUpdateDate = new DateTime(2024, 1, 1, 23, 59, 59);
		until(() => posted.Count > 0);
		Assert.Equal(new DateTime(2024, 1, 2), NetworkTime.Now.Date);
	}

	[Fact]
	public void timeUtilsReadTheNetworkClock()
	{
		NetworkTime.Now = new DateTime(2024, 3, 1, 12, 0, 0);
		long ms = new DateTimeOffset(NetworkTime.Now).ToUnixTimeMilliseconds();
		// Times are in milliseconds: 90000 ms ahead gives 90 seconds left, and a past time gives
		// 0, not a negative value.
		Assert.Equal(90, Utils.dueTimeToLeftTime(ms + 90000));
		Assert.Equal(0, Utils.dueTimeToLeftTime(ms - 5000));
		Assert.True(Utils.isTimeArrived(ms - 1000));
		Assert.True(Utils.isTimeArrived(0));
		Assert.False(Utils.isTimeArrived(ms + 1000));
		// The span is measured from the Unix epoch to the network clock, not to the system clock.
		Assert.Equal(NetworkTime.Now - new DateTime(1970, 1, 1), Utils.getTimeSpanByNow());
	}

	[Fact]
	public void imagesDownloadCacheAndSave()
	{
		byte[] png = { 137, 80, 78, 71, 1, 2, 3 };
		string earlier = "http://localhost/earlier.png";
		// The cache file is named by the md5 of the url under the image cache path, so this url
		// loads from disk.
		File.WriteAllBytes(CommonInfo.imageCachePath() + Utils.md5Encrypt(earlier), png);
		launch();
		ImageLoader loader = ImageLoader.sharedLoader();
		WWW got = null;
		int failed = 0;
		loader.startLoading(earlier, w => got = w, () => failed++, false);
		until(() => got != null || failed > 0);
		Assert.Equal(png, got?.bytes);
		got = null;
		string url;
		using (var server = new Server((r, path) => {
			if (path == "/a.png") r.OutputStream.Write(png, 0, png.Length);
			else r.StatusCode = 404;
		})) {
			url = server.url + "a.png";
			loader.startLoading(url, w => got = w, () => failed++, false);
			until(() => got != null || failed > 0);
			Assert.Equal(png, File.ReadAllBytes(CommonInfo.imageCachePath() + Utils.md5Encrypt(url)));
			// A 404 calls the failure callback, the only failure in this test.
			loader.startLoading(server.url + "missing.png", w => { }, () => failed++, true);
			until(() => failed > 0);
		}
		got = null;
		loader.startLoading(url, w => got = w, () => failed++, false);
		until(() => got != null);
		// Once the server is gone, the same url is read from its cache file.
		Assert.StartsWith("file:", got.url);
		Assert.Equal(png, got.bytes);
		Assert.Equal(1, failed);

		Texture2D tex = new Texture2D(2, 2);
		tex.LoadImage(png);
		loader.saveImageToLocal(tex, "avatar");
		Assert.Equal(png, File.ReadAllBytes(CommonInfo.imageCachePath() + Utils.md5Encrypt("avatar")));
	}

	[Fact]
	public void bundlesLoadFromStreamingAssetsAndUrl()
	{
		launch();
		Assert.Equal("stage_android", BundleLoader.LoadBundleFromStreamingAssets("stage_android").name);
		Assert.Null(BundleLoader.LoadBundleFromStreamingAssets("missing"));
		Assert.True(logged("Unable to open archive file"));

		var gate = new ManualResetEventSlim();
		BundleLoader loader = BundleLoader.current;
		using (var server = new Server((r, path) => {
			if (path != "/gun") {
				r.StatusCode = 404;
				return;
			}
			r.ContentLength64 = 4;
			r.OutputStream.Write(new byte[2], 0, 2);
			r.OutputStream.Flush();
			// Two of the four declared bytes are sent and the handler waits, so the download stays
			// at 0.5 and the bundle is not registered until the gate opens.
			gate.Wait(5000);
			r.OutputStream.Write(new byte[2], 0, 2);
		})) {
			loader.StartCoroutine(loader.loadBundle(kBundleType.Gun, 1, server.url + "gun"));
			until(() => loader.currentProgress == 0.5f);
			Assert.False(loader.bundles.ContainsKey(kBundleType.Gun));
			gate.Set();
			until(() => loader.bundles.ContainsKey(kBundleType.Gun));
			Assert.Equal("gun", loader.bundles[kBundleType.Gun].name);
			loader.StartCoroutine(loader.loadBundle(kBundleType.Others, 1, server.url + "none"));
			until(() => logged("asset bundle not found, error = 404"));
		}

		var catalog = Resources.Load("IAPProductCatalog");
		AppDelegate.current.GetComponent<MemoryWarning>().ReceivedMemoryWarning("");
		Assert.True(logged("RECEIVED LOW MEMORY WARNING"));
		// The memory warning unloads resources, so a second load returns a different object.
		Assert.NotSame(catalog, Resources.Load("IAPProductCatalog"));
	}
}

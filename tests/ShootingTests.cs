/*
 * Drives rounds of MainScene step by step to check shooting, gun specialities, skills, the
 * game-over flow and the coin display. Each test starts with round(), which stores the controller
 * in c, so enemy(), shoot() and the other helpers only work after it. enemy() places hand-built
 * targets, and shoot() pulls the trigger for one step and then lets time pass. The assertions then
 * read hit points, the bullet pool, skill charge, sounds and labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class ShootingTests : GameTest
{
	/// <summary>
	/// Set by round(); every helper reads it, so it is null until round() has run.
	/// </summary>
	MainSceneController c;

	// A round of MainScene as the host starts it, with the spawners stopped so only the test's enemies stand in it.
	MainSceneController round()
	{
		launch();
		Director.replaceScene("MainScene");
		Engine.Run(2, dt);
		c = MainSceneController.current;
		// With every spawn point stopped, hit points and pool counts depend only on the enemies
		// each test adds.
		foreach (EnemyPoint p in c.enemyPoints)
			p.stopSpawn();
		return c;
	}

	// A standing type-1 enemy (hp 100) with the enemy prefab's Head and Body boxes on the Player layer.
	Enemy enemy(float x, float z)
	{
		GameObject go = Scenes.obj("Enemy", c.enemyNode.transform);
		go.transform.position = new Vector3(x, 0, z);
		Enemy e = go.AddComponent<Enemy>();
		e.enemyType = 1;
		e.hp = e.hpMax = 100;
		e.moveSpeed = 1.5f;
		e.agent = go.AddComponent<NavMeshAgent>();
		Scenes.add<SkinnedMeshRenderer>("Model", go.transform);
		// Both boxes sit on layer 8. Head is at height 1.7, above Body's span of 0 to 1.4, so
		// aiming at findEnemyHead reaches Head and not Body.
		Scenes.obj("Head", go.transform, 8).AddComponent<BoxCollider>().transform.localPosition = new Vector3(0, 1.7f, 0);
		BoxCollider body = Scenes.add<BoxCollider>("Body", go.transform, 8);
		body.transform.localPosition = new Vector3(0, 0.7f, 0);
		body.size = new Vector3(1, 1.4f, 1);
		return e;
	}

	void aim(Vector3 at) { c.gameCamera.transform.LookAt(at); }

	/// <summary>
	/// This is the centre of the Body box placed in enemy(), so a shot aimed here counts as a body
	/// hit.
	/// </summary>
	Vector3 body(Enemy e) => e.transform.position + Vector3.up * 0.7f;

	// One press of the fire button with gunId in hand, then the flight.
	void shoot(int gunId, Vector3 at, float seconds)
	{
		c.gun.reload(gunId);
		aim(at);
		// The button is held for a single step and then released, giving one trigger pull; run()
		// then lets the bullets fly and land.
		UIInput.press(find("FireBtn"), true);
		Engine.Step(dt);
		UIInput.press(find("FireBtn"), false);
		run(seconds);
	}

	/// <summary>
	/// Passing true also counts inactive bullets, so the result is the pool minus the bullets still
	/// in flight; the tests expect 50 when every bullet is back.
	/// </summary>
	int pooled() => c.bulletCacheNode.GetComponentsInChildren<Bullet>(true).Length;

	static GameOverPanel panel()
	{
		GameOverPanel[] all = Object.FindObjectsOfType<GameOverPanel>();
		// Returns null while no panel exists, which the tests use to check that the round is still
		// on.
		return all.Length > 0 ? all[0] : null;
	}

	string lastSound => AudioPlayer.current.soundPlayer.lastOneShot.name;

	[Fact]
	public void fireButtonShootsAtTheIntervalAlongTheAimAndHeadHitsCountTwice()
	{
		round();
		Enemy e = enemy(0, 20);
		Engine.Step(dt);
		aim(e.findEnemyHead().position);
		UIInput.press(find("FireBtn"), true);
		// Holding fire for 0.45 s is expected to cost 60 hp and add 0.01 charge. That is twice a
		// body shot's 30 and 0.005 in the next test, matching head hits counting double.
		run(0.45f);
		Assert.Equal(40, e.hp);
		Assert.Equal("HeadShot", lastSound);
		Assert.True(c.hitMarker.activeSelf);
		Assert.Equal(0.01f, c.skillCharge, 4);
		// A count of 49 means one bullet is still out while fire is held.
		Assert.Equal(49, pooled());
		UIInput.press(find("FireBtn"), false);
		run(2);
		Assert.Equal(0, e.hp);
		Assert.Equal("score:10", c.scoreLabel.text);
		Assert.False(c.hitMarker.activeSelf);
		Assert.Equal(50, c.bulletCacheNode.transform.childCount);
		Assert.All(c.bulletCacheNode.GetComponentsInChildren<Bullet>(true), b => Assert.False(b.gameObject.activeSelf));
	}

	[Fact]
	public void bodyHitsExplosionsAndNonBallisticBulletsHurtAsTheGunSaysAndMissesComeBack()
	{
		round();
		Enemy a = enemy(0, 30), b = enemy(3, 30), far = enemy(9, 30);
		Engine.Step(dt);
		shoot(101, body(a), 1);
		Assert.Equal(70, a.hp);
		Assert.Equal("HitEnemy", lastSound);
		Assert.Equal(0.005f, c.skillCharge, 4);
		// Gun 103 explodes. a drops from 70 to 10, and b, 3 units away, drops from 100 to 40. far,
		// 9 units from a, keeps 100, and the charge rises by 0.02.
		shoot(103, body(a), 1.5f);
		Assert.Equal(new[] { 10, 40, 100 }, new[] { a.hp, b.hp, far.hp });
		Assert.Equal(0.025f, c.skillCharge, 4);
		shoot(102, body(b), 1.5f);
		Assert.Equal(20, b.hp);
		// Gun 102 shots leave the pool count at 50, both on a hit and when aimed high at nothing.
		Assert.Equal(50, pooled());
		shoot(102, new Vector3(0, 60, 100), 1);
		Assert.Equal(50, pooled());
		// A missed gun 101 bullet stays out for more than a second; the extra second brings it
		// back.
		shoot(101, new Vector3(0, 6, 100), 1);
		Assert.Equal(49, pooled());
		run(1);
		Assert.Equal(50, pooled());
	}

	[Fact]
	public void specialitiesInstantKillSlowBurnAndSplash()
	{
		round();
		Enemy a = enemy(0, 30), b = enemy(-4, 30), c1 = enemy(4, 30), d = enemy(4, 37), e = enemy(-9, 30);
		Engine.Step(dt);
		// table chances set to 1 so each hit brings the speciality; put back after
		GunManager m = GunManager.sharedManager();
		// The array has seven slots so that ids 102 to 106 index slots 2 to 6 directly. The
		// finally block restores each original chance.
		object[] chances = new object[7];
		for (int id = 102; id <= 106; id++) {
			chances[id - 100] = m.getGunInfo(id)["specialityChance"];
			m.getGunInfo(id)["specialityChance"] = 1f;
		}
		try {
			shoot(104, body(a), 1.5f);
			Assert.Equal(0, a.hp);
			shoot(102, body(b), 0.5f);
			Assert.Equal(80, b.hp);
			// The slow halves the agent speed, from moveSpeed 1.5 to 0.75.
			Assert.Equal(0.75f, b.agent.speed, 3);
			shoot(105, body(b), 4);
			// The burn deals 15 on the hit, then 3 per tick for four ticks in the 4 s run: 80 - 15
			// - 12 = 53.
			Assert.Equal(80 - 15 - 3 * 4, b.hp);
			shoot(106, body(d), 1);
			Assert.True(d.hp < 100);
			// The splash from d, at z 37, reaches c1 7 units away with equal damage, while e at x
			// -9 stays whole.
			Assert.Equal(d.hp, c1.hp);
			Assert.Equal(100, e.hp);
		} finally {
			for (int id = 102; id <= 106; id++)
				m.getGunInfo(id)["specialityChance"] = chances[id - 100];
		}
	}

	[Fact]
	public void fullChargeAndTheSkillButtonCastTheCircleAroundTheBase()
	{
		round();
		Enemy near = enemy(0, 20), far = enemy(0, 40);
		Engine.Step(dt);
		// 0.6 alone casts nothing on the first click; the second 0.6 makes the next click cast.
		c.chargeSkill(0.6f);
		Assert.Equal(0.6f, c.skillBar.fillAmount, 4);
		UIInput.click(find("SkillBtn"));
		Engine.Step(dt);
		Assert.Empty(Object.FindObjectsOfType<Skill_Circle>());
		c.chargeSkill(0.6f);
		UIInput.click(find("SkillBtn"));
		Engine.Step(dt);
		// The circle kills near, 20 from the origin, but not far at 40. It empties the bar and
		// lasts about 2 s.
		Assert.Equal(0, near.hp);
		Assert.Equal(100, far.hp);
		Assert.Equal(0f, c.skillBar.fillAmount);
		Assert.Equal("UltimateExplosive", lastSound);
		Assert.Single(Object.FindObjectsOfType<Skill_Circle>());
		run(2.1f);
		Assert.Empty(Object.FindObjectsOfType<Skill_Circle>());
	}

	[Fact]
	public void boltChainsLineSweepsRainFallsInWavesAndSkillsEndWithTheRound()
	{
		round();
		Enemy first = enemy(0, 12), jump = enemy(10, 12), tooFar = enemy(30, 12), behind = enemy(0, -10);
		Engine.Step(dt);
		aim(body(first));
		Skill_Bolt bolt = Skill_Bolt.create();
		bolt.damage = 30;
		bolt.firstRange = 100;
		bolt.jumpRange = 15;
		bolt.cast();
		run(0.5f);
		// first, 12 ahead, takes 30, and jump, 10 away and within jumpRange 15, also takes 30.
		// tooFar, 20 from jump, and behind are untouched.
		Assert.Equal(new[] { 70, 70, 100, 100 }, new[] { first.hp, jump.hp, tooFar.hp, behind.hp });
		Assert.Equal(4, Object.FindObjectsOfType<LightingBolt>().Length);

		Skill_Line line = Skill_Line.create();
		line.transform.position = new Vector3(0, 1, 0);
		line.transform.forward = Vector3.forward;
		line.damagePerFrame = 5;
		line.range = 20;
		line.speed = 1;
		line.cast();
		run(1.5f);
		// The line runs along +z from the origin, so first is hurt while jump, at x 10, is not;
		// the skill object then removes itself.
		Assert.True(first.hp < 70 && jump.hp == 70);
		Assert.Empty(Object.FindObjectsOfType<Skill_Line>());

		Skill_Rain rain = Skill_Rain.create();
		rain.transform.position = behind.transform.position;
		rain.damagePerWave = 10;
		rain.range = 8;
		rain.waveNum = 3;
		rain.waveInterval = 0.3f;
		rain.cast();
		run(1);
		// Three waves of 10, spaced 0.3 s apart, all land within 1 s: 100 becomes 70.
		Assert.Equal(70, behind.hp);
		Assert.Empty(Object.FindObjectsOfType<Skill_Rain>());

		// A bolt still alive when the base dies must be gone once the round ends.
		Skill_Bolt.create();
		c.myBase.hurt(100, null);
		Engine.Run(2, dt);
		Assert.Empty(Object.FindObjectsOfType<Skill_Bolt>());
	}

	[Fact]
	public void baseAtZeroEndsTheRoundWithTheGameOverPanelAndItsButtons()
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		round();
		UserData.current.highScore = 15;
		// 20 beats the stored highScore of 15, so the panel's best label shows.
		c.addScore(20);
		run(2.05f);
		// The first 60 leaves the base's 100 hp above zero, so no panel appears until the second
		// hit.
		c.myBase.hurt(60, null);
		Assert.Null(panel());
		c.myBase.hurt(60, null);
		// Pressing fire after the end must not start firing.
		UIInput.press(find("FireBtn"), true);
		Engine.Step(dt);
		Assert.False(c.isGaming || c.gun.firing);
		Assert.Equal("2", panel().timeLabel.text);
		Assert.Equal("score:20", panel().scoreLabel.text);
		Assert.True(panel().bestLabel.gameObject.activeSelf);
		// The survival time of 2, from the 2.05 s run, is reported under "survive".
		Assert.Contains(new KeyValuePair<string, long>("survive", 2), Social.reportedScores);
		UserData.current.highScore = 0;
		// Clearing highScore and then reloading proves that the high score and best time were
		// saved.
		UserData.current.deserialize();
		Assert.Equal(20, UserData.current.highScore);
		Assert.Equal(2, UserData.current.bestTime);

		long coin = UserData.current.coin;
		// Across the two ad clicks the coins rise by exactly 50, and CoinLabel shows the new
		// total.
		UIInput.click(find("AdBtn"));
		run(0.5f);
		UIInput.click(find("AdBtn"));
		run(1.5f);
		Assert.Equal(coin + 50, UserData.current.coin);
		Assert.Equal((coin + 50).ToString(), find("CoinLabel").GetComponent<UILabel>().text);
		UIInput.click(find("RateBtn"));
		Assert.True(logged("OpenURL: https://play.google.com/store/apps/details?id="));

		// Retry resets score, time and base hp in place. Ending again with 0, below the saved 20,
		// hides the best label.
		UIInput.click(find("RetryBtn"));
		Engine.Step(dt);
		Assert.Null(panel());
		Assert.True(c.isGaming);
		Assert.Equal(new[] { 0, 0, 100 }, new[] { c.score, c.gameTime, c.myBase.hp });
		Assert.Equal("score:0", c.scoreLabel.text);
		c.myBase.hurt(100, null);
		Engine.Step(dt);
		Assert.False(panel().bestLabel.gameObject.activeSelf);
		UIInput.click(find("MenuBtn"));
		Engine.Step(dt);
		Assert.Equal("MenuScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void moneyNodeShowsTheCoinsAndCountsUpToEachChange()
	{
		launch();
		UserData.current.coin = 120;
		Director.replaceScene("MainScene");
		Engine.Run(2, dt);
		UILabel label = find("CoinLabel").GetComponent<UILabel>();
		Assert.Equal("120", label.text);
		// The update to 300 animates: after 0.5 s the label shows a value in between, and by 1.1 s
		// it reads 300.
		UserData.current.updateMyInfo(new Hashtable { { "coin", 300L } }, UserData.ProfileUpdateMask.coin);
		run(0.5f);
		long shown = long.Parse(label.text);
		Assert.True(shown > 120 && shown < 300);
		run(0.6f);
		Assert.Equal("300", label.text);
		// After a direct set, refresh() brings the label to 301 within about a second.
		UserData.current.coin = 301;
		MoneyNode.refresh();
		run(1.05f);
		Assert.Equal("301", label.text);
	}
}

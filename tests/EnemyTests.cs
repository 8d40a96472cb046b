using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
	float started;

	MainSceneController round()
	{
		launch();
		Director.replaceScene("MainScene");
		// started is taken once gaming begins, so timings run from the start of the round.
		while (MainSceneController.current == null || !MainSceneController.current.isGaming)
			Engine.Step(dt);
		started = Time.time;
		return MainSceneController.current;
	}

	// One enemy of the type at pos, made by the first point; the points' own rounds are stopped.
	static Enemy spawn(MainSceneController c, int type, Vector3 pos)
	{
		// Every point is stopped so that only the enemy made here appears.
		foreach (EnemyPoint p in c.enemyPoints)
			p.stopSpawn();
		EnemyPoint point = c.enemyPoints[0];
		point.transform.position = pos;
		point.enemyTypes = new List<int> { type };
		point.firstDelay = point.wideX = point.wideZ = 0;
		point.spawnCntMin = point.spawnCntMax = 1;
		// With a 100 s interval the point makes no second enemy during a test.
		point.intervalMin = point.intervalMax = 100;
		int n = c.enemyNode.transform.childCount;
		point.startSpawn();
		while (c.enemyNode.transform.childCount == n)
			Engine.Step(dt);
		Engine.Run(2, dt);
		// The new enemy is the child appended at index n.
		return c.enemyNode.transform.GetChild(n).GetComponent<Enemy>();
	}

	static string act(Enemy e) => e.model.GetComponent<Animator>().state;

	static string template(Enemy e, string name) => ((BehaviorTreeReference)e.GetComponent<BehaviorTree>().FindTaskWithName(name)).externalBehaviors[0].name;

	static float flatDistance(Enemy e) => new Vector2(e.transform.position.x, e.transform.position.z).magnitude;

	// As Bullet and Gun create them: under the enemy's body.
	static Debuff debuff(Enemy e, string name, float slow, int dot, bool coma, int total)
	{
		GameObject obj = new GameObject("Debuff");
		obj.transform.parent = e.findEnemyBody();
		Debuff d = obj.AddComponent<Debuff>();
		d.debuffName = name;
		d.effectName = "FrozenEffect";
		d.target = e;
		d.moveSlow = slow;
		d.dotDamage = dot;
		d.dotCycle = 1;
		d.coma = coma;
		d.totalTime = total;
		Engine.Step(dt);
		return d;
	}

	[Fact]
	public void roundSpawnsEnemiesFromTheTablesThatWalkToTheBaseAndHurtIt()
	{
		MainSceneController c = round();
		while (c.enemyNode.transform.childCount == 0)
			Engine.Step(dt);
		// The first enemies arrive about 1 s into the round.
		Assert.InRange(Time.time - started, 0.95f, 1.06f);
		Enemy[] enemies = c.enemyNode.GetComponentsInChildren<Enemy>();
		for (int i = 0; i < 2; i++) {
			EnemyPoint p = c.enemyPoints[i];
			Enemy[] mine = enemies.Where(e => p.enemyTypes.Contains(e.enemyType)).ToArray();
			// Each point makes one or two enemies within 5 on x and 2 on z of itself.
			Assert.InRange(mine.Length, 1, 2);
			foreach (Enemy e in mine) {
				Vector3 d = e.transform.position - p.transform.position;
				Assert.True(Mathf.Abs(d.x) <= 5 && Mathf.Abs(d.z) <= 2);
			}
		}
		Engine.Step(dt);
		// These arrays are indexed by enemyType, which runs from 1 to 3; index 0 is unused.
		string[] hurts = { "", "Hurt", "SpeedUpAfterHurt", "MoveAfterHurt" };
		float[] speeds = { 0, 1.5f, 3, 1.2f };
		int[] hps = { 0, 100, 60, 150 };
		foreach (Enemy e in enemies) {
			Assert.Equal(hurts[e.enemyType], template(e, "HurtTemplate"));
			Assert.Equal(e.enemyType == 1 ? "Die" : "CollectMoneyAfterDie", template(e, "DieTemplate"));
			Assert.Equal("MoveTowards", template(e, "MoveTemplate"));
			Assert.Equal("Attack", template(e, "AttackTemplate"));
			Assert.Equal(hps[e.enemyType], e.hp);
			Assert.Equal(speeds[e.enemyType], e.agent.speed);
		}
		Enemy first = enemies[0];
		float far = flatDistance(first);
		run(1f);
		// The distance to the base shrinks by the agent speed each second, to one decimal.
		Assert.Equal(speeds[first.enemyType], far - flatDistance(first), 1);
		Assert.Equal("Walk", act(first));

		float batch = Time.time;
		while (c.enemyNode.transform.childCount == enemies.Length)
			Engine.Step(dt);
		// The next batch comes 4 to 6 s later.
		Assert.InRange(Time.time - batch, 4f, 6.06f);
		while (c.myBase.hp == 100)
			Engine.Step(dt);
		// A single hit costs the base 10, 5 or 15 depending on the enemy type.
		Assert.Contains(100 - c.myBase.hp, new[] { 10, 5, 15 });
		Assert.True(logged("enemy 2 created"));
		// gameTime counts whole seconds and may lag by one.
		Assert.InRange(c.gameTime, (int)(Time.time - started) - 1, (int)(Time.time - started));
		Assert.Equal(c.gameTime.ToString(), c.timeLabel.text);
	}

	[Fact]
	public void attackLandsHalfASecondInEveryAttackIntervalUnlessHurtOrComa()
	{
		MainSceneController c = round();
		Enemy e = spawn(c, 1, new Vector3(0, 0, 5));
		while (c.myBase.hp == 100)
			Engine.Step(dt);
		float hit = Time.time;
		Assert.Equal(90, c.myBase.hp);
		Assert.True(e.agent.isStopped);
		// A type 1 enemy stops about 3 units from the base centre, facing it.
		Assert.InRange(flatDistance(e), 2.9f, 3f);
		Assert.True(Vector3.Dot(e.transform.forward, -e.transform.position.normalized) > 0.99f);
		Assert.Equal("Attack", act(e));
		while (c.myBase.hp == 90)
			Engine.Step(dt);
		// The next hit lands about 2.5 s after the first.
		Assert.InRange(Time.time - hit, 2.45f, 2.66f);

		run(2.2f);
		// A hurt 2.2 s after a hit does not prevent the next one, which has landed by 3 s.
		e.hurtOnce(1, false, false);
		run(0.8f);
		Assert.Equal(80, c.myBase.hp);
		Assert.Equal("Hit", act(e));
		Assert.True(logged("硬直"));

		while (c.myBase.hp == 80)
			Engine.Step(dt);
		// Coma stops the attacks: no hit lands in 5 s.
		debuff(e, "Frozen", 1, 0, true, 15);
		run(5f);
		Assert.Equal(70, c.myBase.hp);
	}

	[Fact]
	public void hurtStopsThenRecoversSpeedsUpOnceOrStepsAside()
	{
		MainSceneController c = round();
		Enemy plain = spawn(c, 1, new Vector3(-10, 0, 30));
		Enemy fast = spawn(c, 2, new Vector3(0, 0, 30));
		Enemy aside = spawn(c, 3, new Vector3(10, 0, 30));
		Enemy[] all = { plain, fast, aside };
		foreach (Enemy e in all)
			e.hurtOnce(1, false, false);
		Assert.True(plain.isHurting);
		Engine.Run(2, dt);
		foreach (Enemy e in all) {
			Assert.True(e.agent.isStopped);
			Assert.Equal("Hit", act(e));
		}
		Vector3 from = aside.transform.position, right = aside.transform.right;
		run(1f);
		Assert.False(plain.isHurting || plain.agent.isStopped);
		Assert.Equal(1.5f, plain.agent.speed);
		// The hurt type 2 doubles its table speed of 3; a second hurt leaves it at 6.
		Assert.Equal(6f, fast.agent.speed);
		fast.hurtOnce(1, false, false);
		run(1.1f);
		Assert.Equal(6f, fast.moveSpeed);
		Assert.Equal(6f, fast.agent.speed);
		Assert.True(aside.isHurting);
		while (aside.isHurting)
			Engine.Step(dt);
		Vector3 step = aside.transform.position - from;
		// While hurting, the type 3 steps aside about 2.4 units along its own right.
		Assert.InRange(step.magnitude, 2.35f, 2.5f);
		Assert.True(Vector3.Dot(step.normalized, right) > 0.99f);
	}

	[Fact]
	public void deathPlaysDieCountsTheKillAndCollectsCoins()
	{
		MainSceneController c = round();
		Enemy plain = spawn(c, 1, new Vector3(-10, 0, 30));
		Enemy rich = spawn(c, 3, new Vector3(10, 0, 30));
		UserData user = UserData.current;
		long coin = user.coin;
		int kills = user.totalKill;
		PlayerNameBoard board = plain.nameBoard;
		plain.hurtOnce(1000, false, false);
		// Damage after the lethal hit changes nothing.
		plain.hurtOnce(5, false, false);
		Engine.Run(2, dt);
		Assert.True(plain.isDying);
		Assert.Equal("Die", act(plain));
		Assert.Equal("EnemyDie_1", AudioPlayer.current.soundPlayer.lastOneShot.name);
		Assert.Equal(coin, user.coin);
		// Type 1 scores 10 and drops no coins; type 3 adds 20 to the score and 3 coins.
		Assert.Equal(10, c.score);
		rich.hurtOnce(1000, true, false);
		Engine.Run(2, dt);
		Assert.Equal("EnemyDie_3", AudioPlayer.current.soundPlayer.lastOneShot.name);
		Assert.Equal(coin + 3, user.coin);
		Assert.Equal(kills + 2, user.totalKill);
		Assert.Equal("score:30", c.scoreLabel.text);
		// Dead enemies and their boards stay until about 2 s after the killing hit.
		run(1.8f);
		Assert.True(plain != null && rich != null);
		run(0.2f);
		Assert.True(plain == null && rich == null && board == null);
		Assert.Equal((coin + 3).ToString(), GameObject.Find("CoinLabel").GetComponent<UILabel>().text);
	}

	[Fact]
	public void debuffsSlowBurnStunTintAndExpireBuffsReplaceByName()
	{
		MainSceneController c = round();
		Enemy e = spawn(c, 3, new Vector3(10, 0, 30));
		Material mat = e.GetComponentInChildren<SkinnedMeshRenderer>().material;
		Debuff icy = debuff(e, "Icy", 0.5f, 0, false, 3);
		// Icy's 0.5 slow halves type 3's speed of 1.2.
		Assert.Equal(0.6f, e.agent.speed, 3);
		Assert.Equal(NGUITools.ParseColor("2A7AFFFF", 0), mat.GetColor("_Color"));
		Debuff burn = debuff(e, "Burn", 0, 3, false, 3);
		Assert.Equal(new[] { icy, burn }, e.debuffList);
		// The tint comes from the newest debuff.
		Assert.Equal(NGUITools.ParseColor("FF8080FF", 0), mat.GetColor("_Color"));
		run(3.1f);
		// Burn deals 3 per 1 s cycle for 3 s: 150 - 9 = 141.
		Assert.Equal(141, e.hp);
		Assert.Empty(e.debuffList);
		Assert.True(icy == null && burn == null);
		Assert.Equal(1.2f, e.agent.speed, 3);
		Assert.Equal(Color.white, mat.GetColor("_Color"));

		Debuff a = debuff(e, "Icy", 0.5f, 0, false, 3);
		Debuff b = debuff(e, "Icy", 0.2f, 0, false, 3);
		Debuff weaker = debuff(e, "Slow", 0.1f, 0, false, 3);
		// A debuff whose name is already present replaces it; other names stay.
		Assert.Equal(new[] { b, weaker }, e.debuffList);
		Debuff frozen = debuff(e, "Frozen", 1, 0, true, 15);
		// The coma debuff clears all the others.
		Assert.Equal(new[] { frozen }, e.debuffList);
		Assert.True(a == null && b == null && weaker == null);
		Engine.Step(dt);
		Vector3 pos = e.transform.position;
		e.hurtOnce(1, false, false);
		run(2f);
		Assert.False(e.isHurting);
		// Under coma a hurt neither sets hurting nor moves the enemy.
		Assert.Equal(pos, e.transform.position);

		Buff[] buffs = new Buff[2];
		for (int i = 0; i < 2; i++) {
			GameObject obj = new GameObject("Buff");
			CommonUI.addChild(c.gun.gameObject, obj);
			buffs[i] = obj.AddComponent<Buff>();
			buffs[i].buffName = "Persue";
			buffs[i].totalTime = 15 - 13 * i;
			Engine.Step(dt);
		}
		// A buff replaces one of the same name even when its time is shorter.
		Assert.Equal(new[] { buffs[1] }, c.buffList);
		Assert.True(buffs[0] == null);
		run(2f);
		Assert.Empty(c.buffList);
	}

	[Fact]
	public void nameBoardFollowsShowsHudTextsRunsTheHpBarAndDiesWithTheEnemy()
	{
		MainSceneController c = round();
		Enemy e = spawn(c, 1, new Vector3(0, 0, 30));
		PlayerNameBoard board = e.nameBoard;
		Assert.Equal(UICamera.mainCamera.transform, board.transform.parent);
		Transform anchor = board.GetComponent<UIFollowTarget>().target;
		Assert.Equal(e.transform, anchor.parent);
		// The board follows an anchor 2 units above the enemy.
		Assert.Equal(2f, anchor.localPosition.y);
		Vector3 shown = board.transform.localPosition;
		run(1f);
		Assert.NotEqual(shown, board.transform.localPosition);
		Assert.False(board.hpBar.enabled || board.hpBarBg.enabled);

		e.hurtOnce(30, true, false);
		Assert.Equal("critical\n\n30", board.criticalHudText.entries[0].text);
		Assert.True(board.hpBar.enabled && board.hpBarBg.enabled);
		run(0.5f);
		Assert.InRange(board.hpBar.fillAmount, 0.75f, 0.95f);
		run(0.6f);
		// 30 damage out of 100 hp leaves 0.7, reached within about a second.
		Assert.Equal(0.7f, board.hpBar.fillAmount, 3);
		Assert.True(board.hpBar.enabled);
		run(1.1f);
		// The bar hides again about 2 s after the hit.
		Assert.False(board.hpBar.enabled || board.hpBarBg.enabled);

		e.hurtOnce(10, false, false);
		board.showDamageByPlayer(5, true, false);
		board.showDamageByNpc(7, false, false);
		board.showExpGain(3);
		board.showHeal(4);
		board.showDropCube(2);
		board.showCritical();
		Assert.Equal(new[] { "10", "miss" }, board.normalHudText.entries.Select(x => x.text));
		Assert.Equal("7", board.npcNormalHudText.entries[0].text);
		Assert.Equal(new[] { "Exp +3", "+4" }, board.expHudText.entries.Select(x => x.text));
		Assert.Equal("+2", board.cubeHudText.entries[0].text);
		Assert.Equal("critical", board.criticalHudText.entries.Last().text);

		e.hurtOnce(1000, false, false);
		run(2.2f);
		Assert.True(e == null && board == null);
	}
}

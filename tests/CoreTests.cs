using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest
{
	[Fact]
	public void tables_giveTheRowsOfCommonData()
	{
		Localization.language = "English";
		GunManager g = GunManager.sharedManager();
		Assert.Equal(102, g.getGunId(1));
		Assert.Equal(60, g.getShootPower(101, 1));
		Assert.Equal(0.15f, g.getInterval(102, 1));
		Assert.Equal(5f, g.getExplodeRange(103));
		Assert.Equal(GunInfo.kSpeciality.icy, g.getSpeciality(102));
		Assert.Equal("Pistol", g.getGunName(101));
		StageManager s = StageManager.sharedManager();
		Assert.Equal(202, s.getStageId(1));
		Assert.Equal(3000, s.getUnlockPrice(202));
		Assert.Equal("Outskirts", s.getStageName(201));
		PropManager p = PropManager.sharedManager();
		Assert.Equal(120, p.getPropPrice(3));
		Assert.Equal((PropInfo.kQuality)1, p.getQuality(2));
		Assert.Equal(new[] { 1, 2 }, p.getProduceConsume(3).ConvertAll(i => i.id));
		Assert.Equal(150, EnemyManager.sharedManager().getHpMax(3));
		Assert.Equal(1.8f, EnemyManager.sharedManager().getHeight(2));
		Assert.Equal(203, AITaskManager.sharedManager().getHurt(2));
	}

	[Fact]
	public void tables_unknownIdsAndMissingCellsGiveTheDefaults()
	{
		GunManager g = GunManager.sharedManager();
		// Unknown gun ids and levels past the table fall back to fixed defaults; an index past the
		// rows gives id 0.
		Assert.Equal(100, g.getShootPower(999, 1));
		Assert.Equal(100, g.getShootPower(101, 9));
		Assert.Equal(1f, g.getInterval(999, 1));
		Assert.Equal(1.8f, g.getChargeTime(101, 9));
		Assert.Equal(1, g.getBulletNumPerFire(999));
		Assert.Equal(GunInfo.kSpeciality.none, g.getSpeciality(999));
		Assert.Equal("", g.getGunName(999));
		Assert.Equal(0, g.getGunId(99));
		Assert.Null(StageManager.sharedManager().getStageInfo(999));
		PropManager p = PropManager.sharedManager();
		Assert.Equal("none", p.getPropIconName(99));
		Assert.Equal(PropInfo.kQuality.white, p.getQuality(99));
		// An unknown prop gives null, while a known prop with an empty cell gives an empty list.
		Assert.Null(p.getProduceConsume(99));
		Assert.Empty(p.getProduceConsume(1));
		Assert.Single(p.getPropApproach(1));
		Assert.Equal(2f, EnemyManager.sharedManager().getHeight(99));
		Assert.Equal(0f, EnemyManager.sharedManager().getMoveSpeed(99));
		Assert.Equal(0, AITaskManager.sharedManager().getDie(99));
	}

	[Fact]
	public void notifications_arriveOnTheMainThreadNextFrame_untilRemoved()
	{
		NotificationCenter nc = NotificationCenter.DefaultCenter();
		int main = Environment.CurrentManagedThreadId;
		List<string> got = new List<string>();
		nc.addObserver(this, "coreNote", n => got.Add((string)n.userInfo["v"] + (Environment.CurrentManagedThreadId == main)));
		nc.postNotification("coreNote", new Hashtable { { "v", "a" } });
		// Posting never calls a handler at once; delivery waits for the next frame.
		Assert.Empty(got);
		Engine.Step(dt);
		// A post from another thread is still delivered on the main thread, so "b" arrives tagged
		// True.
		Thread other = new Thread(() => nc.postNotification("coreNote", new Hashtable { { "v", "b" } }));
		other.Start();
		other.Join();
		Engine.Step(dt);
		Assert.Equal(new[] { "aTrue", "bTrue" }, got);
		nc.removeObserver(this, "coreNote");
		nc.postNotification("coreNote", null);
		Engine.Step(dt);
		Assert.Equal(2, got.Count);
	}

	[Fact]
	public void notifications_handlersCombinePerSender_removeBySenderDropsEveryName()
	{
		NotificationCenter nc = NotificationCenter.DefaultCenter();
		object other = new object();
		int sum = 0;
		nc.addObserver(this, "coreA", n => sum += 1);
		nc.addObserver(this, "coreA", n => sum += 10);
		nc.addObserver(this, "coreB", n => sum += 100);
		nc.addObserver(other, "coreB", n => sum += 1000);
		nc.postNotification("coreA", null);
		nc.postNotification("coreB", null);
		Engine.Step(dt);
		// 1 + 10 + 100 + 1000: both handlers of one sender and name run.
		Assert.Equal(1111, sum);
		// Removing by sender alone drops both names for it, so only the other sender's 1000 is
		// added.
		nc.removeObserver(this);
		nc.postNotification("coreA", null);
		nc.postNotification("coreB", null);
		Engine.Step(dt);
		Assert.Equal(2111, sum);
		nc.removeObserver(other, "coreB");
		nc.postNotification("coreB", null);
		Engine.Step(dt);
		Assert.Equal(2111, sum);
	}

	[Fact]
	public void utils_conversionsDatesHashCopyDelayAndNames()
	{
		Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Utils.md5Encrypt("abc"));
		// The CJK character counts as two.
		Assert.Equal(3, Utils.getStrLength("a中"));
		Assert.Equal(3, Utils.leftTimeToDiamond(61));
		Assert.Equal(2L, Utils.coinToDiamond(1201));
		// 600 gives 1 and 601 already gives 2, so any remainder rounds up.
		Assert.Equal(1L, Utils.coinToCube(600));
		Assert.Equal(2L, Utils.coinToCube(601));
		DateTime d = new DateTime(2020, 5, 17, 8, 30, 0, DateTimeKind.Local);
		long ms = Utils.dateToTimestamp(d);
		// Timestamps are milliseconds; utcSecondsToDate takes seconds.
		Assert.Equal(d, Utils.timestampToDate(ms));
		Assert.Equal(d, Utils.utcSecondsToDate(ms / 1000.0));
		// Local seconds count from midnight on 1 January 1970 with no time-zone shift.
		Assert.Equal(new DateTime(1970, 1, 1, 0, 1, 0), Utils.localSecondsToDate(60));
		Assert.Equal(0L, Utils.dueTimeToLeftTime(100, 200));
		NetworkTime.Now = d;
		// A timestamp equal to the network time counts as arrived.
		Assert.True(Utils.isTimeArrived(ms));
		Assert.False(Utils.isTimeArrived(ms + 1000));
		GunInfo dst = new GunInfo(101);
		// Every property is copied, the id included, so dst becomes gun 103.
		Utils.propertyCopy(new GunInfo(103) { unlock = true, damageLv = 2 }, dst);
		Assert.Equal(103, dst.gunId);
		Assert.Equal(2, dst.damageLv);
		int ran = 0;
		Utils.runAfterDelay(() => ran++, 1f);
		// 0.5 s is short of the 1 s delay; 1.1 s in total passes it.
		run(0.5f);
		Assert.Equal(0, ran);
		run(0.6f);
		Assert.Equal(1, ran);
		Localization.language = "English";
		Assert.Equal("Monday", CommonInfo.getWeekDayStr(1));
		Assert.Equal("", CommonInfo.getWeekDayStr(7));
		Assert.Equal("Europe", CommonInfo.getRegionName(2));
		Assert.Equal("Unknown", CommonInfo.getRegionName(9));
		Assert.Equal(IconName.diamond, IconName.getMoneyIconName(kMoneyType.diamond));
		Assert.Equal("", IconName.getMoneyIconName((kMoneyType)9));
	}

	[Fact]
	public void utils_csvQuotedCommasValueTypesEscapes_matrixAndDictionary()
	{
		// The text covers a CRLF header, a quoted comma, doubled quotes, a backslash-n escape, a
		// blank line and empty trailing cells.
		TextAsset csv = new TextAsset { text = "id,name,rate,note\r\n1,\"Smith, J\",2.5,\"say \"\"hi\"\"\\nbye\"\n\n2,x,,\n" };
		List<Hashtable> rows = Utils.readCSV(csv);
		Assert.Equal(2, rows.Count);
		// Whole numbers come back as int, decimals as float, and empty cells as "".
		Assert.Equal(1, rows[0]["id"]);
		Assert.Equal("Smith, J", rows[0]["name"]);
		Assert.Equal(2.5f, rows[0]["rate"]);
		Assert.Equal("say \"hi\"\nbye", rows[0]["note"]);
		Assert.Equal("", rows[1]["rate"]);
		List<Dictionary<string, object>> dict = Utils.readCSV_Dict(csv);
		// The dictionary reader keeps doubled quotes and only drops the backslash.
		Assert.Equal("say \"\"hi\"\"nbye", dict[0]["note"]);
		// A header alone yields no rows.
		Assert.Empty(Utils.readCSV(new TextAsset { text = "id,name" }));
		// Blank lines are skipped, so "3,4" is row 1.
		List<List<int>> m = Utils.readMatrix(new TextAsset { text = "1,2\n\n3,4\n" });
		Assert.Equal(new[] { 3, 4 }, m[1]);
		Assert.Equal(2, m.Count);
		Dictionary<string, object> kv = Utils.readDictionary(new TextAsset { text = "a,1\nb,x\n\nc,1.5\na,2" });
		// A repeated key takes its last value.
		Assert.Equal(2, kv["a"]);
		Assert.Equal("x", kv["b"]);
		Assert.Equal(1.5f, kv["c"]);
	}
}

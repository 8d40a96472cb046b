/*
 * Tests UI and gameplay components inside the engine that GameTest resets for each test. Covered
 * are dialogs, fade and loading panels, radial progress, scroll-view item scaling, dragging,
 * first-person camera turning, player movement and model acts, common UI helpers, tower targeting
 * with its shots, and the lightning bolt line. Most tests build the host's layout with scene(),
 * add objects by hand, advance time with step() or run() at the fixed dt, and assert on positions,
 * scales, label texts and callback counts. overlays() checks that a UI element sits over a world
 * point on screen. The tower test instead loads LaunchScene and then MainScene to get the real
 * controller and its base.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

public class PartsTests : GameTest
{
	/// <summary>
	/// Set by scene(); overlays() and the camera and drag tests read it, so scene() must run first
	/// in those tests.
	/// </summary>
	Camera cam;

	// The host's layout: a UI root with its UICamera, and a tagged main camera.
	void scene(float y = 0, float z = -10)
	{
		Scenes.uiRoot();
		// Camera.main finds a camera by the MainCamera tag, so the tag set next is what makes this
		// the scene's main camera.
		cam = Scenes.add<Camera>("MainCamera");
		cam.tag = "MainCamera";
		// The default (0,0,-10) looks along +z at the origin; the y argument raises it, so
		// scene(10) puts the camera at (0,10,-10).
		cam.transform.position = new Vector3(0, y, z);
		// One frame runs so the layout's components have started before the test adds its own
		// objects.
		step();
	}

	static GameObject at(string name, float x, float y, float z, Transform parent = null)
	{
		GameObject go = Scenes.obj(name, parent);
		// The object is parented first and then given a world position, so a child such as Hang
		// ends up at the world point given, not at an offset from its parent.
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	static void step() => Engine.Step(dt);

	/// <summary>
	/// Expected texts go through the same lookup as the UI, so the assertions hold in any language.
	/// </summary>
	static string L(string key) => Localization.Get(key);

	static void near(Vector3 a, Vector3 b, float eps = 0.01f) => Assert.True(Vector3.Distance(a, b) < eps, a + " != " + b);

	void overlays(Vector3 w, Transform ui)
	{
		// Each point is projected by its own camera: the world point by the main camera, the UI
		// element by the UI camera.
		Vector3 a = cam.WorldToScreenPoint(w), b = UICamera.mainCamera.WorldToScreenPoint(ui.position);
		// Only x and y are compared, because the depths from two different cameras do not match.
		near(new Vector3(a.x, a.y), new Vector3(b.x, b.y));
	}

	[Fact]
	public void dialogsShowAndButtonsCloseOrCallBack()
	{
		scene();
		OSD osd = OSD.ShowOsd("Title", "Message");
		step();
		Assert.True(osd.contextLabel.text == "Message" && osd.btn1Label.text == L("ok"));
		// A dialog with one button centres that button on its background.
		Assert.True(osd.btn2 == null && osd.btn1.transform.localPosition.x == osd.bg.localCenter.x);
		UIInput.click(osd.btn1);
		step();
		// Unity's == treats a destroyed object as null, so the click closed the dialog within one
		// frame.
		Assert.True(osd == null);

		OSD loc = OSD.showLocalizedOsd("hint", "cancel", "cancel"), hint = OSD.showHintOsd("Note");
		OSD confirm = OSD.showConfirmOsd("Sure?"), titled = OSD.showConfirmOsd("T", "Sure?");
		step();
		// The localized dialog takes keys for its title, message and button. A confirm dialog
		// without a title gets the hint title and ok and cancel buttons, and the hint dialog also
		// gets the hint title.
		Assert.Equal(new[] { L("hint"), L("cancel"), L("cancel"), L("hint"), L("ok"), L("cancel"), "T", L("hint") },
			new[] { loc.titleLabel.text, loc.contextLabel.text, loc.btn1Label.text, confirm.titleLabel.text,
			confirm.btn1Label.text, titled.btn2Label.text, titled.titleLabel.text, hint.titleLabel.text });

		List<GameObject> pressed = new List<GameObject>();
		// Once a button block is set, a click goes to the callback with the button's GameObject
		// and the dialog stays open. titled has no block, so its cancel closes it.
		confirm.btn1Block = confirm.btn2Block = pressed.Add;
		UIInput.click(confirm.btn1);
		UIInput.click(confirm.btn2);
		UIInput.click(titled.btn2);
		step();
		Assert.Equal(new[] { confirm.btn1, confirm.btn2 }, pressed);
		Assert.True(confirm != null && titled == null);

		OSD warning = OSD.showWarningOsd("Careful");
		Assert.True(warning.name == "Warning" && warning.contextLabel.text == "Careful");
	}

	[Fact]
	public void fadePanelAndLoadingPanel()
	{
		scene();
		SceneFadePanel.show(true);
		SceneFadePanel panel = SceneFadePanel.current;
		UISprite mask = panel.darkMask;
		// show(true) parents the panel under the first UIRoot and sets the mask fully dark at
		// once, with no fade.
		Assert.True(panel.transform.parent == UIRoot.list[0].transform && mask.alpha == 1);
		SceneFadePanel.show(false);
		step();
		// A second show reuses the same panel rather than making a new one, and only resets its
		// alpha.
		Assert.True(panel == SceneFadePanel.current && mask.alpha == 0);
		float d = panel.tweenFade.duration;
		panel.fadeIn();
		run(d / 2);
		// At half the tween duration the alpha is near 0.5; the wide range allows for frame steps.
		Assert.InRange(mask.alpha, 0.3f, 0.7f);
		run(d);
		Assert.Equal(1f, mask.alpha);
		panel.fadeOut();
		// fadeOut starts from the current alpha of 1 without jumping, and reaches 0 by 1.5
		// durations.
		Assert.Equal(1f, mask.alpha);
		run(d * 1.5f);
		Assert.Equal(0f, mask.alpha);
		SceneFadePanel.remove();
		step();
		Assert.True(panel == null && SceneFadePanel.current == null);

		LoadingPanel.show(3, 0.5f);
		LoadingPanel loading = LoadingPanel.current;
		// With a delay of 0.5 the panel starts at zero scale and is shown at full scale by 0.6 s.
		Assert.Equal(Vector3.zero, loading.transform.localScale);
		run(0.6f);
		Assert.Equal(Vector3.one, loading.transform.localScale);
		LoadingPanel.remove();
		step();
		Assert.True(loading == null);
		// With a first argument of 1 and no delay, the panel removes itself: it is gone by 1.1 s
		// without remove().
		LoadingPanel.show(1, 0);
		loading = LoadingPanel.current;
		run(1.1f);
		Assert.True(loading == null && LoadingPanel.current == null);
	}

	[Fact]
	public void radialProgressScrollViewAndDrag()
	{
		scene(10);
		Transform ui = UIRoot.list[0].transform;
		UISprite sprite = Scenes.add<UISprite>("Bar", ui, 5);
		RadialProgress bar = sprite.gameObject.AddComponent<RadialProgress>();
		// A linear curve makes fill follow time directly: from 0.2 to 0.8 over 1 s, 0.5 s gives
		// 0.2 + 0.6 × 0.5 = 0.5.
		bar.curve = new AnimationCurve { keys = new[] { new Vector2(0, 0), new Vector2(1, 1) } };
		int done = 0;
		bar.startProgress(0.2f, 0.8f, 1, () => done++);
		run(0.5f);
		Assert.InRange(sprite.fillAmount, 0.4f, 0.55f);
		run(0.7f);
		// After the duration the fill lands exactly on the end value and the callback runs once.
		Assert.True(sprite.fillAmount == 0.8f && done == 1);
		// A zero duration sets the end value at once, and it may go downward, from 0.8 to 0.3.
		bar.startProgress(0.8f, 0.3f, 0, () => done++);
		run(0.5f);
		Assert.True(sprite.fillAmount == 0.3f && done == 2);

		// 400 wide, items 100 apart: within 200 of the centre they scale toward 1.5.
		UIWidget list = Scenes.add<UIWidget>("List", ui, 5);
		list.width = 400;
		MyScrollView view = list.gameObject.AddComponent<MyScrollView>();
		UIPanel panel = Scenes.add<UIPanel>("Scroll", list.transform, 5);
		panel.baseClipRegion = new Vector4(0, 0, 400, 200);
		view.scroller = panel.gameObject.AddComponent<UIScrollView>();
		view.container = Scenes.add<UIGrid>("Grid", panel.transform, 5);
		view.container.cellWidth = 100;
		UICenterOnChild center = view.centerOnChild = view.container.gameObject.AddComponent<UICenterOnChild>();
		view.adjustItemScale = true;
		view.midItemScale = 1.5f;
		Transform[] items = new Transform[5];
		for (int i = 0; i < 5; i++)
			items[i] = Scenes.obj("Item" + i, view.container.transform, 5).transform;
		// Item3 starts at 0.5 to show that items outside the 200 range are reset to 1, not left as
		// they were.
		items[3].localScale = Vector3.one * 0.5f;
		view.container.Reposition();
		List<GameObject> centred = new List<GameObject>();
		view.onCenterBegin = centred.Add;
		step();
		// The grid places the items at x = 0, 100, 200 and so on, with item0 at the centre: 1.5
		// there, 1 + 0.5 × (1 − 100/200) = 1.25 at 100, and 1 from 200 outward.
		Assert.Equal(new[] { 1.5f, 1.25f, 1f, 1f, 1f }, Array.ConvertAll(items, t => t.localScale.x));

		// Dragged as NGUI drags: the panel moves, its clip region stays.
		Action<float> scroll = x => { panel.transform.localPosition += new Vector3(x, 0, 0); panel.clipOffset -= new Vector2(x, 0); };
		view.scroller.onDragStarted();
		scroll(-100);
		step();
		// While dragging, scales follow the moved panel: item1 now sits at the centre with 1.5,
		// and item0 is 100 away with 1.25.
		Assert.True(view.scrolling && items[1].localScale.x == 1.5f && items[0].localScale.x == 1.25f);
		view.scroller.onStoppedMoving();
		scroll(-100);
		step();
		// After onStoppedMoving the scales are no longer recomputed, so a further 100 leaves item1
		// at 1.5.
		Assert.True(!view.scrolling && items[1].localScale.x == 1.5f);
		center.CenterOn(items[3]);
		center.CenterOn(items[3]);
		center.CenterOn(items[2]);
		// Centring twice on the same item reports it once; centring on a new item reports again.
		Assert.Equal(new[] { items[3].gameObject, items[2].gameObject }, centred);
		// Centring recomputes the scales even when not scrolling, so the centred item2 reaches
		// 1.5.
		Assert.True(!view.scrolling && Mathf.Approximately(1.5f, items[2].localScale.x));

		DragObj drag = Scenes.add<DragObj>("Box");
		cam.transform.LookAt(Vector3.zero);
		// OnDragStart comes before the snip flag is set; the drag reads the mouse as a point on
		// the y = 0 ground plane.
		drag.SendMessage("OnDragStart");
		drag.snip = true;
		Input.mousePosition = cam.WorldToScreenPoint(new Vector3(-1.2f, 0, 3.7f));
		drag.SendMessage("OnDrag", Vector2.zero);
		// Snipping rounds the ground point (-1.2, 0, 3.7) to whole units, giving (-1, 0, 4).
		Assert.Equal(new Vector3(-1, 0, 4), drag.transform.position);
		drag.snip = false;
		drag.clampRange = true;
		drag.xMin = drag.zMin = -2;
		drag.xMax = drag.zMax = 2;
		drag.SendMessage("OnDrag", Vector2.zero);
		// Without snipping and with clamping to ±2, x stays at -1.2 and z 3.7 is cut to 2.
		near(new Vector3(-1.2f, 0, 2), drag.transform.position);
	}

	[Fact]
	public void cameraTurnsByTouchAndKeysWithinLimits()
	{
		scene(6, 0);
		Scenes.button("Fire", UIRoot.list[0].transform, 0, 0);
		FirstPersonCamera.RotateSelf r = cam.gameObject.AddComponent<FirstPersonCamera>().rotate;
		// With xMax 60 and the yaw range ±90, held keys stop at a pitch of 60 and a yaw of -90,
		// shown below as 270.
		r.canRotate = r.limitX = r.limitY = true;
		r.xMax = 60;
		r.yMin = -90;
		r.yMax = 90;
		Action<TouchPhase, float, float> touch = (phase, x, y) => {
			Input.setTouches(new Touch { phase = phase, position = new Vector2(x, y), deltaTime = dt });
			step();
		};
		Action<float, float> facing = (x, y) => near(Quaternion.Euler(x, y, 0) * Vector3.forward, cam.transform.forward);
		touch(TouchPhase.Began, 100, 300);
		touch(TouchPhase.Moved, 150, 250);
		// 50 pixels x 0.04 x sensitivity 3 = 6 degrees each way.
		facing(6, 6);
		// Setting no touches clears them, so the held keys drive the camera.
		Input.setTouches();
		Input.pressKey(KeyCode.S);
		Input.pressKey(KeyCode.A);
		run(10);
		Input.releaseKey(KeyCode.S);
		Input.releaseKey(KeyCode.A);
		// S raises the pitch and A lowers the yaw; 10 s is long enough for both to reach their
		// limits.
		facing(60, 270);
		// A touch over the UI button turns nothing, not even held keys.
		Input.pressKey(KeyCode.D);
		// (640,360) lies over the Fire button placed at the UI root's origin.
		touch(TouchPhase.Began, 640, 360);
		touch(TouchPhase.Moved, 690, 340);
		facing(60, 270);
	}

	[Fact]
	public void playerMovesAndModelsPlayTheirActs()
	{
		scene(10);
		Animator anim = Scenes.add<Animator>("Model");
		Player p = Scenes.add<Player>("Hero");
		PlayerModel model = p.model = anim.gameObject.AddComponent<PlayerModel>();
		Transform t = p.transform;
		step();
		int done = 0;
		p.moveToPos(new Vector3(3, 0, 4), () => done++);
		// Starting a move sets isMoving and plays Walk at once, before any frame runs.
		Assert.True(p.isMoving && anim.state == "Walk");
		run(2.5f);
		p.pauseMove();
		run(1);
		// The target is 5 away; 2.5 s of movement covers half of that, (1.5,0,2), and the paused
		// second adds nothing.
		near(new Vector3(1.5f, 0, 2), t.position, 0.1f);
		p.continueMove();
		run(2.6f);
		// The move ends exactly on the target, calls back once and returns to Idle.
		Assert.True(t.position == new Vector3(3, 0, 4) && done == 1 && !p.isMoving && anim.state == "Idle");
		// A move to the current position calls back at once. With false as its last argument the
		// next move jumps straight to zero, so done is 3 without any frame.
		p.moveToPos(t.position, () => done++);
		p.moveToPos(Vector3.one);
		p.moveToPos(Vector3.zero, () => done++, false);
		Assert.True(done == 3 && !p.isMoving && t.position == Vector3.zero && anim.state == "Idle");
		p.moveToPos(new Vector3(0, 0, 10), () => done++);
		run(1);
		p.stopMove();
		run(1);
		// stopMove leaves the player where it was after 1 s, near z = 1, and does not call back.
		near(new Vector3(0, 0, 1), t.position, 0.06f);
		Assert.True(done == 3 && !p.isMoving && anim.state == "Idle");
		p.moveToPos(new Vector3(0, 0, 10), () => done++);
		// stopMove(true) jumps to the target and runs the callback.
		p.stopMove(true);
		Assert.True(done == 4 && t.position.z == 10);

		GameObject foe = Scenes.obj("Foe");
		p.moveToTargetSide(foe, 2, () => done++, false);
		// Without moving over time, the player is placed 2 units from the foe on its own side, the
		// +z side.
		Assert.Equal(new Vector3(0, 0, 2), t.position);
		p.moveToTargetSide(foe, 3, () => done++);
		p.moveNearTarget(foe, 1.5f, () => done++);
		run(5);
		// Both moves report back within 5 s, so done rises from 5 to 7, and the player ends within
		// 1.5 of the foe.
		Assert.True(done == 7 && t.position.magnitude <= 1.5f);
		p.lookAt(new Vector3(0, 5, 10));
		// lookAt keeps the forward flat: the target's height is ignored.
		Assert.Equal(0, t.forward.y, 4);
		foe.transform.position = t.position + Vector3.right;
		p.playerAttack(foe);
		Assert.Equal("Attack", anim.state);
		near(Vector3.right, t.forward);

		GameObject holder = new GameObject("Holder");
		// The holder is inactive, so the buffs only carry values and run no updates of their own.
		holder.SetActive(false);
		p.buffList.Add(holder.AddComponent<Buff>());
		p.buffList.Add(holder.AddComponent<Buff>());
		p.buffList[0].dodge = 0.1f;
		p.buffList[1].dodge = 0.25f;
		// Dodge is summed over the buffs: 0.1 + 0.25 = 0.35.
		Assert.Equal(0.35f, p.getDodge(), 4);
		p.debuffList.Add(holder.AddComponent<Debuff>());
		Assert.False(p.isComa());
		p.debuffList[0].coma = true;
		Assert.True(p.isComa());

		Animator mountAnim = at("Mount", 2, 0, 0).AddComponent<Animator>();
		Transform hang = at("Hang", 2, 1.5f, 0, mountAnim.transform).transform;
		mountAnim.gameObject.AddComponent<ModelSkeleton>().mount.hangPoint = hang;
		MountModel mount = mountAnim.gameObject.AddComponent<MountModel>();
		mount.drivenBy(anim.gameObject);
		// drivenBy places the rider on the mount's hang point at (2,1.5,0).
		Assert.Equal(hang.position, anim.transform.position);
		model.onMount = true;
		model.mountModel = mount;
		model.attack();
		Assert.True(anim.state == "DriveAttack" && model.isAttacking());
		model.setWalking(true);
		// While mounted, walking is passed to the mount and the rider keeps its attack act.
		Assert.True(anim.state == "DriveAttack" && mountAnim.state == "Walk");
		model.hurt();
		Assert.True(anim.state == "DriveHit" && mountAnim.state == "Hit");
		// Pre-delays for attacks 0, 3 and 99 are 0, 0.6 and 0.5.
		Assert.Equal(new[] { 0, 0.6f, 0.5f }, Array.ConvertAll(new[] { 0, 3, 99 }, PlayerModel.getAttackPreDelay));

		model.dropCube(1);
		// The dropped cube is a child of the UI camera, shown over the model's world position, and
		// removed within 3.1 s.
		Transform cube = UICamera.mainCamera.transform.Find("mofang");
		overlays(anim.transform.position, cube);
		run(3.1f);
		Assert.True(cube == null);
	}

	[Fact]
	public void commonUIHelpers()
	{
		scene();
		Transform ui = UIRoot.list[0].transform;
		GameObject parent = Scenes.obj("Parent"), kid = Scenes.obj("Kid", null, 5);
		Transform k = kid.transform;
		parent.transform.position = new Vector3(1, 2, 3);
		k.localScale = Vector3.one * 3;
		parent.addChild(kid);
		Assert.Equal(parent.transform.position, k.position);
		// addChild moves the kid to the parent's position but keeps its own scale of 3.
		Assert.Equal(Vector3.one * 3, k.localScale);
		kid.setVisible(false);
		Assert.Equal(Vector3.zero, k.localScale);
		kid.setVisible(true);
		// setVisible works through scale: hiding sets zero, and showing sets one rather than
		// restoring 3.
		Assert.Equal(Vector3.one, k.localScale);
		// The second argument also applies the layer to the children.
		parent.changeLayer(9, true);
		Assert.True(parent.layer == 9 && kid.layer == 9);

		GameObject btn = Scenes.button("Btn", ui, 0, 0);
		UIButtonScale scale = btn.AddComponent<UIButtonScale>();
		UISprite sprite = btn.GetComponent<UISprite>();
		UILabel label = Scenes.label("Label", btn.transform, 0, 0);
		btn.enableButton(false);
		// Disabling turns off the scale effect and greys the sprite; labels stay white unless the
		// second argument is true.
		Assert.True(!scale.enabled && sprite.color == Color.gray && label.color == Color.white);
		btn.enableButton(false, true);
		Assert.Equal(Color.gray, label.color);
		btn.enableButton(true, true);
		Assert.True(scale.enabled && sprite.color == Color.white && label.color == Color.white);

		LoadingPanel made = CommonUI.createUI<LoadingPanel>();
		// createUI parents the new panel under the UI camera on layer 5.
		Assert.True(made.transform.parent == UICamera.mainCamera.transform && made.gameObject.layer == 5);

		GameObject thing = at("Thing", 1, 1, 5), tag = Scenes.obj("Tag", ui, 5);
		CommonUI.uiFollowObj(tag, thing);
		// The follower's local z is set to 0 so it stays in the UI plane.
		Assert.Equal(0, tag.transform.localPosition.z);
		thing.transform.position = new Vector3(-2, 0.5f, 8);
		step();
		overlays(thing.transform.position, tag.transform);
		Assert.True(CommonUI.isObjectInView(thing));
		thing.transform.position = new Vector3(0, 0, -20);
		// A point behind the camera at z = -10 counts as out of view.
		Assert.False(CommonUI.isObjectInView(thing));

		ui.GetComponent<UIRoot>().manualHeight = 1080;
		// The width is the manual height times the screen's aspect, so the 16:9 screen gives 1920.
		Assert.Equal(new Vector2(1920, 1080), CommonUI.getUIRootSize());
		thing.transform.position = Vector3.zero;
		thing.xlookAt(new Vector3(0, 3, 10));
		// xlookAt points the object's right axis, not its forward, at the target.
		near(new Vector3(0, 3, 10).normalized, thing.transform.right);
		// At y = 5, halfway from y 10 down to 0, the point is (1.3, 5, 3.7); with true it is
		// rounded to (1, 5, 4).
		Assert.Equal(new Vector3(1, 5, 4), CommonUI.get3rdPointWithY(new Vector3(0, 10, 0), new Vector3(2.6f, 0, 7.4f), 5, true));
		// UI units from the screen centre map one to one to pixels, so (100,50) lands at 640 + 100
		// and 360 + 50, at depth 4.
		near(new Vector3(740, 410, 4), cam.WorldToScreenPoint(CommonUI.uiPosTo3dPos(new Vector3(100, 50, 0))));
	}

	[Fact]
	public void towerFindsTargetsAndShotsHitThem()
	{
		launch();
		SceneManager.LoadScene("MainScene");
		Engine.Run(2, dt);
		MainSceneController c = MainSceneController.current;
		// Spawning is stopped so that only the enemies made here are candidates.
		c.enemyPoints.ForEach(pt => pt.stopSpawn());
		// As the prefab; without the name board prefab Start logs an error.
		Func<float, Enemy> enemy = z => {
			Enemy e = at("Enemy", 0, 0, z, c.enemyNode.transform).AddComponent<Enemy>();
			e.agent = e.gameObject.AddComponent<NavMeshAgent>();
			e.model = Scenes.add<PlayerModel>("Model", e.transform);
			e.enemyType = 1;
			return e;
		};
		Enemy close = enemy(8), far = enemy(12), dead = enemy(3);
		step();
		close.hp = far.hp = 100;
		dead.hp = 0;
		MyBase tower = c.myBase;
		// findTarget and isTargetInRange are non-public Tower methods without arguments, called by
		// reflection on the base.
		Func<string, object> call = name => typeof(Tower).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tower, null);
		tower.range = 10;
		// With range 10, close at z 8 is chosen; far at 12 is out of range, and dead is skipped
		// for its zero hp although it is nearer.
		Assert.Same(close.transform, call("findTarget"));
		tower.target = far.transform;
		Assert.False((bool)call("isTargetInRange"));
		tower.target = close.transform;
		Assert.True((bool)call("isTargetInRange"));
		tower.range = 2;
		Assert.Null(call("findTarget"));

		// From (0,6,0) to one unit above close: 9.43 units at speed 10, so 0.94 s.
		Projectile shot = at("Shot", 0, 6, 0).AddComponent<Projectile>();
		Orb orb = at("Orb", 0, 6, 0).AddComponent<Orb>();
		shot.target = close.transform;
		orb.target = far.transform;
		shot.speed = orb.speed = 10;
		shot.damage = orb.damage = 30;
		// A negative g gives the shot an arc; the orb gets none.
		shot.g = -10;
		shot.shoot();
		// Mid-flight it is above the straight line.
		run(0.45f);
		Vector3 pos = shot.transform.position;
		// The straight path from (0,6,0) to (0,1,8) has y = 6 − 5z/8, and the shot must lie at
		// least 0.5 above it.
		Assert.True(pos.z > 3 && pos.y > 6.5f - pos.z * 5 / 8);
		run(0.4f);
		Assert.True(shot != null && close.hp == 100);
		run(0.1f);
		// At 0.85 s the shot has not hit; by 0.95 s it has, taking 30 off 100.
		Assert.True(shot == null && close.hp == 70);

		orb.shoot();
		run(0.5f);
		// The target moves mid-flight and the orb follows it, hitting between 1.2 and 1.5 s.
		far.transform.position = new Vector3(5, 0, 10);
		run(0.7f);
		Assert.True(orb != null && far.hp == 100);
		run(0.3f);
		Assert.True(orb == null && far.hp == 70);
	}

	[Fact]
	public void lightningBoltDrawsAJaggedLine()
	{
		scene();
		Transform target = at("Target", 0, 0, 10).transform;
		Func<Transform, LightingBolt> bolt = t => {
			LightingBolt b = Scenes.add<LightingBolt>("Bolt");
			b.line = b.gameObject.AddComponent<LineRenderer>();
			b.target = t;
			b.segNum = 5;
			b.interval = 0.1f;
			b.lifeTime = 0.5f;
			return b;
		};
		LightingBolt bolt1 = bolt(target), noTarget = bolt(null);
		step();
		LineRenderer line = bolt1.line;
		Vector3[] first = (Vector3[])line.points.Clone();
		// Five segments give six points; the first is the bolt's position and the last is the
		// target's.
		Assert.True(line.startWidth == 0.02f && first.Length == 6 && first[0] == Vector3.zero && first[5] == target.position);
		for (int i = 1; i < 5; i++)
			near(new Vector3(0, 0, 2 * i), first[i], 0.1415f);
		target.position = new Vector3(1, 0, 10);
		step();
		// With an interval of 0.1, the frame at 0.05 s does not redraw, even though the target
		// moved.
		Assert.Equal(first, line.points);
		step();
		// The next frame redraws with new jitter and moves the end to the target.
		Assert.True(line.points[5] == target.position && line.points[2] != first[2]);
		run(0.4f);
		// After 0.5 s of lifetime the bolt is destroyed; the one without a target still exists.
		Assert.True(bolt1 == null && noTarget != null);
		// Without a target no points are drawn.
		Assert.Empty(noTarget.line.points);
	}
}

using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

public class PartsTests : GameTest
{
	Camera cam;

	// The host's layout: a UI root with its UICamera, and a tagged main camera.
	void scene(Vector3 camPos)
	{
		Scenes.uiRoot();
		cam = Scenes.add<Camera>("MainCamera");
		cam.tag = "MainCamera";
		cam.transform.position = camPos;
		Engine.Step(dt);
	}

	static void near(Vector3 a, Vector3 b, float eps = 0.01f) => Assert.True(Vector3.Distance(a, b) < eps, a + " != " + b);

	// Moves the panel as NGUI's drag does: the clip region stays where it is on screen.
	static void scroll(UIPanel panel, float x)
	{
		panel.transform.localPosition += new Vector3(x, 0, 0);
		panel.clipOffset -= new Vector2(x, 0);
	}

	static void facing(Camera cam, float x, float y) => near(Quaternion.Euler(x, y, 0) * Vector3.forward, cam.transform.forward);

	static GameObject child(GameObject go, string name) => go.transform.Find(name)?.gameObject;

	[Fact]
	public void dialogsShowTheirTextsAndButtonsCloseOrCallBack()
	{
		scene(new Vector3(0, 0, -10));
		OSD osd = OSD.ShowOsd("Title", "Message");
		Engine.Step(dt);
		Assert.Same(UICamera.mainCamera.transform, osd.transform.parent);
		Assert.Equal("Message", osd.contextLabel.text);
		Assert.Equal(Localization.Get("ok"), osd.btn1Label.text);
		Assert.NotEqual("ok", osd.btn1Label.text);
		Assert.Null(child(osd.gameObject, "Btn2"));
		Assert.Equal(osd.bg.localCenter.x, osd.btn1.transform.localPosition.x);
		UIInput.click(osd.btn1);
		Engine.Step(dt);
		Assert.True(osd == null);

		OSD loc = OSD.showLocalizedOsd("hint", "cancel", "cancel", "ok");
		Assert.Equal(new[] { Localization.Get("hint"), Localization.Get("cancel"), Localization.Get("cancel"), Localization.Get("ok") },
			new[] { loc.titleLabel.text, loc.contextLabel.text, loc.btn1Label.text, loc.btn2Label.text });
		OSD confirm = OSD.showConfirmOsd("Sure?");
		OSD titled = OSD.showConfirmOsd("T", "Sure?");
		Assert.Equal(new[] { Localization.Get("hint"), "T", Localization.Get("ok"), Localization.Get("cancel") },
			new[] { confirm.titleLabel.text, titled.titleLabel.text, titled.btn1Label.text, confirm.btn2Label.text });
		OSD hint = OSD.showHintOsd("Note");
		Engine.Step(dt);
		Assert.Equal(Localization.Get("hint"), hint.titleLabel.text);
		Assert.Null(child(hint.gameObject, "Btn2"));

		List<GameObject> pressed = new List<GameObject>();
		confirm.btn1Block = pressed.Add;
		confirm.btn2Block = pressed.Add;
		UIInput.click(confirm.btn1);
		UIInput.click(confirm.btn2);
		Engine.Step(dt);
		Assert.Equal(new[] { confirm.btn1, confirm.btn2 }, pressed);
		Assert.True(confirm != null);
		UIInput.click(titled.btn2);
		Engine.Step(dt);
		Assert.True(titled == null);

		OSD warning = OSD.showWarningOsd("Careful");
		Engine.Step(dt);
		Assert.Equal("Warning", warning.name);
		Assert.Equal("Careful", warning.contextLabel.text);
		UIInput.click(warning.btn1);
		Engine.Step(dt);
		Assert.True(warning == null);
	}

	[Fact]
	public void fadePanelAndLoadingPanel()
	{
		scene(new Vector3(0, 0, -10));
		SceneFadePanel.show(true);
		SceneFadePanel panel = SceneFadePanel.current;
		Assert.Same(UIRoot.list[0].transform, panel.transform.parent);
		Assert.Equal(1f, panel.darkMask.alpha);
		SceneFadePanel.show(false);
		Assert.Same(panel, SceneFadePanel.current);
		Assert.Equal(0f, panel.darkMask.alpha);
		Engine.Step(dt);
		Assert.Equal(0f, panel.darkMask.alpha);

		float d = panel.tweenFade.duration;
		panel.fadeIn();
		run(d / 2);
		Assert.InRange(panel.darkMask.alpha, 0.3f, 0.7f);
		run(d);
		Assert.Equal(1f, panel.darkMask.alpha);
		panel.fadeOut();
		Assert.Equal(1f, panel.darkMask.alpha);
		run(d * 1.5f);
		Assert.Equal(0f, panel.darkMask.alpha);
		SceneFadePanel.remove();
		Engine.Step(dt);
		Assert.True(panel == null && SceneFadePanel.current == null);

		LoadingPanel.show(3, 0.5f);
		LoadingPanel loading = LoadingPanel.current;
		Assert.Same(UIRoot.list[0].transform, loading.transform.parent);
		Assert.Equal(Vector3.zero, loading.transform.localScale);
		run(0.6f);
		Assert.Equal(Vector3.one, loading.transform.localScale);
		LoadingPanel.remove();
		Engine.Step(dt);
		Assert.True(loading == null);
		LoadingPanel.show(1, 0);
		loading = LoadingPanel.current;
		Assert.Equal(Vector3.one, loading.transform.localScale);
		run(1.1f);
		Assert.True(loading == null && LoadingPanel.current == null);
	}

	[Fact]
	public void radialProgressScrollViewAndDrag()
	{
		scene(new Vector3(0, 10, -10));
		UISprite sprite = Scenes.add<UISprite>("Bar", UIRoot.list[0].transform, Scenes.uiLayer);
		RadialProgress bar = sprite.gameObject.AddComponent<RadialProgress>();
		bar.curve = new AnimationCurve { keys = new[] { new Vector2(0, 0), new Vector2(1, 1) } };
		int done = 0;
		bar.startProgress(0.2f, 0.8f, 1, () => done++);
		run(0.5f);
		Assert.InRange(sprite.fillAmount, 0.4f, 0.55f);
		run(0.7f);
		Assert.Equal(0.8f, sprite.fillAmount);
		bar.startProgress(0.8f, 0.3f, 0, () => done++);
		run(0.5f);
		Assert.Equal(0.3f, sprite.fillAmount);
		Assert.Equal(2, done);

		// A 400-wide list with items 100 apart; midItemScale 1.5 within 200 of the centre.
		UIWidget list = Scenes.add<UIWidget>("List", UIRoot.list[0].transform, Scenes.uiLayer);
		list.width = 400;
		MyScrollView view = list.gameObject.AddComponent<MyScrollView>();
		UIPanel panel = Scenes.add<UIPanel>("Scroll", list.transform, Scenes.uiLayer);
		panel.baseClipRegion = new Vector4(0, 0, 400, 200);
		view.scroller = panel.gameObject.AddComponent<UIScrollView>();
		view.container = Scenes.add<UIGrid>("Grid", panel.transform, Scenes.uiLayer);
		view.container.cellWidth = 100;
		view.centerOnChild = view.container.gameObject.AddComponent<UICenterOnChild>();
		view.adjustItemScale = true;
		view.midItemScale = 1.5f;
		Transform[] items = new Transform[5];
		for (int i = 0; i < 5; i++)
			items[i] = Scenes.obj("Item" + i, view.container.transform, Scenes.uiLayer).transform;
		items[3].localScale = Vector3.one * 0.5f;
		view.container.Reposition();
		int scrolled = 0;
		view.onScrolling = () => scrolled++;
		List<GameObject> centred = new List<GameObject>();
		view.onCenterBegin = centred.Add;
		Engine.Step(dt);
		Assert.Equal(new[] { 1.5f, 1.25f, 1f, 0.5f, 1f }, System.Array.ConvertAll(items, t => t.localScale.x));

		view.scroller.onDragStarted();
		scroll(panel, -100);
		Engine.Step(dt);
		Assert.True(view.scrolling);
		Assert.Equal(1.5f, items[1].localScale.x);
		Assert.Equal(1.25f, items[0].localScale.x);
		view.scroller.onStoppedMoving();
		scroll(panel, -100);
		Engine.Step(dt);
		Assert.False(view.scrolling);
		Assert.Equal(1.5f, items[1].localScale.x);
		Assert.Equal(1, scrolled);

		view.centerOnChild.CenterOn(items[3]);
		view.centerOnChild.CenterOn(items[3]);
		view.centerOnChild.CenterOn(items[2]);
		Assert.Equal(new[] { items[3].gameObject, items[2].gameObject }, centred);
		Assert.False(view.scrolling);
		Assert.Equal(1.5f, items[2].localScale.x, 3);

		GameObject box = new GameObject("Box");
		DragObj drag = box.AddComponent<DragObj>();
		cam.transform.LookAt(Vector3.zero);
		box.SendMessage("OnDragStart");
		Input.mousePosition = cam.WorldToScreenPoint(new Vector3(3.3f, 0, 2.2f));
		box.SendMessage("OnDrag", Vector2.zero);
		near(new Vector3(3.3f, 0, 2.2f), box.transform.position);
		drag.snip = true;
		Input.mousePosition = cam.WorldToScreenPoint(new Vector3(-1.2f, 0, 3.7f));
		box.SendMessage("OnDrag", Vector2.zero);
		Assert.Equal(new Vector3(-1, 0, 4), box.transform.position);
		drag.snip = false;
		drag.clampRange = true;
		drag.xMin = drag.zMin = -2;
		drag.xMax = drag.zMax = 2;
		box.SendMessage("OnDrag", Vector2.zero);
		near(new Vector3(-1.2f, 0, 2), box.transform.position);
		drag.enabled = false;
		Input.mousePosition = cam.WorldToScreenPoint(Vector3.zero);
		box.SendMessage("OnDrag", Vector2.zero);
		near(new Vector3(-1.2f, 0, 2), box.transform.position);
	}

	static Touch touch(TouchPhase phase, float x, float y) => new Touch { phase = phase, position = new Vector2(x, y), deltaTime = dt };

	[Fact]
	public void firstPersonCameraTurnsByTouchAndKeysWithinLimits()
	{
		scene(new Vector3(0, 6, 0));
		Scenes.button("Fire", UIRoot.list[0].transform, 0, 0);
		FirstPersonCamera look = cam.gameObject.AddComponent<FirstPersonCamera>();
		look.rotate.canRotate = look.rotate.limitX = look.rotate.limitY = true;
		look.rotate.xMax = 60;
		look.rotate.yMin = -90;
		look.rotate.yMax = 90;
		Input.setTouches(touch(TouchPhase.Began, 100, 300));
		Engine.Step(dt);
		Input.setTouches(touch(TouchPhase.Moved, 150, 250));
		Engine.Step(dt);
		// 50 pixels x 0.04 x sensitivity 3 = 6 degrees each way.
		facing(cam, 6, 6);
		Input.setTouches(touch(TouchPhase.Moved, 150, 400));
		Engine.Step(dt);
		facing(cam, 0, 6);

		Input.setTouches();
		Input.pressKey(KeyCode.D);
		run(1);
		Input.releaseKey(KeyCode.D);
		facing(cam, 0, 24);
		Input.pressKey(KeyCode.S);
		Input.pressKey(KeyCode.A);
		run(10);
		Input.releaseKey(KeyCode.S);
		Input.releaseKey(KeyCode.A);
		facing(cam, 60, 270);

		// A touch over the UI button turns nothing, not even held keys.
		Input.setTouches(touch(TouchPhase.Began, 640, 360));
		Engine.Step(dt);
		Input.setTouches(touch(TouchPhase.Moved, 690, 340));
		Input.pressKey(KeyCode.D);
		run(0.5f);
		facing(cam, 60, 270);
	}
}

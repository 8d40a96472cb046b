/*
 * Builds the round's scene: a tilted first-person camera carrying the gun, the base and ground,
 * two enemy spawn points and the in-game UI. Each piece is handed to the MainSceneController,
 * which is created first so every later part can be stored in its fields. enemyPoint gives each
 * spawn point the same timing values and its own enemy types.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MainScene: the player's camera and gun on the defence tower, the spawn points, and the round's UI.
/// </summary>
public static partial class Scenes
{
	public const int environmentLayer = 9;

	static void mainScene()
	{
		MainSceneController c = add<MainSceneController>("MainSceneController");

		Camera cam = add<Camera>("MainCamera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 6, 0);
		cam.transform.eulerAngles = new Vector3(8, 0, 0);
		c.gameCamera = cam.gameObject.AddComponent<FirstPersonCamera>();
		// The view may pitch from level (0) to 60 degrees down, and turn 90 degrees either side of
		// +z, where the spawn points lie.
		c.gameCamera.rotate.canRotate = true;
		c.gameCamera.rotate.limitX = c.gameCamera.rotate.limitY = true;
		c.gameCamera.rotate.xMin = 0;
		c.gameCamera.rotate.xMax = 60;
		c.gameCamera.rotate.yMin = -90;
		c.gameCamera.rotate.yMax = 90;
		// Parented to the camera, so the gun and its bullet origin turn with the view.
		c.gun = add<Gun>("Gun", cam.transform);
		c.gun.transform.localPosition = new Vector3(0.3f, -0.3f, 0.5f);
		c.bulletOrigin = obj("BulletOrigin", c.gun.transform).transform;
		c.bulletOrigin.localPosition = new Vector3(0, 0, 0.5f);
		c.bulletCacheNode = obj("BulletCache");
		c.bulletPrefab = Resources.Load("Prefab/Bullet") as GameObject;
		c.enemyNode = obj("Enemies");

		c.myBase = add<MyBase>("Base", null, environmentLayer);
		c.myBase.hp = c.myBase.hpMax = 100;
		BoxCollider baseBox = c.myBase.gameObject.AddComponent<BoxCollider>();
		baseBox.center = new Vector3(0, 2, 0);
		baseBox.size = new Vector3(1, 4, 1);
		// A centre of -0.5 with a height of 1 puts the ground's top face at y 0, spanning -100 to
		// 100 on x and z.
		BoxCollider ground = add<BoxCollider>("Ground", null, environmentLayer);
		ground.center = new Vector3(0, -0.5f, 0);
		ground.size = new Vector3(200, 1, 200);

		c.enemyPoints.Add(enemyPoint(c, "EnemyPoint1", new Vector3(0, 0, 40), new List<int> { 1, 2 }));
		c.enemyPoints.Add(enemyPoint(c, "EnemyPoint2", new Vector3(25, 0, 30), new List<int> { 3 }));

		Transform ui = uiRoot();
		c.fireBtn = button("FireBtn", ui, 500, -250);
		c.skillBtn = button("SkillBtn", ui, 350, -250);
		c.skillBar = add<UISprite>("SkillBar", ui, uiLayer);
		c.hitMarker = add<UISprite>("HitMarker", ui, uiLayer).gameObject;
		c.timeLabel = label("TimeLabel", ui, -500, 320);
		c.scoreLabel = label("ScoreLabel", ui, 500, 320);
		MoneyNode money = add<MoneyNode>("MoneyNode", ui, uiLayer);
		money.coinLabel = label("CoinLabel", money.transform, -500, 280);
	}

	static EnemyPoint enemyPoint(MainSceneController c, string name, Vector3 pos, List<int> types)
	{
		EnemyPoint p = add<EnemyPoint>(name);
		p.transform.position = pos;
		// Each point faces the base at the origin.
		p.transform.LookAt(new Vector3(0, 0, 0));
		p.sceneController = c;
		p.firstDelay = 1;
		p.intervalMin = 4;
		p.intervalMax = 6;
		p.spawnCntMin = 1;
		p.spawnCntMax = 2;
		p.wideX = 5;
		p.wideZ = 2;
		p.enemyTypes = types;
		return p;
	}
}

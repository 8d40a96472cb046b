/*
 * Chain-lightning skill. create instantiates the prefab and marks it as bolt type. cast starts a
 * coroutine that repeatedly finds the nearest enemy not hit yet, draws two bolts from the previous
 * hit point to its head, damages it and waits 0.1 seconds before jumping again. The chain ends
 * when no enemy qualifies, and the skill object then destroys itself. Base Update may destroy it
 * earlier, which stops the chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill_Bolt : Skill {

	//instance info
	public int damage;
	public int firstRange;	//首次索敌范围，索敌获得实例目标后，下一个索敌范围变成jumpRange
	public int jumpRange;

	/// <summary>
	/// Returns null if the prefab cannot be loaded or has no Skill_Bolt component.
	/// </summary>
	public static Skill_Bolt create() {
		GameObject prefab = Resources.Load("Prefab/Skill/Skill_Bolt") as GameObject;
		if (null == prefab) {
			return null;
		}
		
		GameObject instance = GameObject.Instantiate<GameObject>(prefab);
		Skill_Bolt skill = instance.GetComponent<Skill_Bolt>();
		if (null == skill) {
			return null;
		}

		skill.type = Skill.kType.bolt;
		return skill;
	}
	
	protected override void Start () {
		base.Start();


	}
	
	protected override void Update () {
		base.Update();
	}

	public void cast() {
		StartCoroutine(doBoltTask());
	}

	IEnumerator doBoltTask() {

		List<Enemy> targets = new List<Enemy>();

		Transform boltSrc = MainSceneController.current.bulletOrigin;

		GameObject prefab = Resources.Load("Prefab/Skill/LightingBolt") as GameObject;
		int enemyCnt = 0;
		while (true) {
			// The first hop searches within firstRange and only among enemies on screen. Later
			// hops use jumpRange with no screen check.
			float range = (enemyCnt == 0 ? firstRange : jumpRange);
			bool inScreen = (0 == enemyCnt);

			Enemy enemy = findNearestEnemy(range,inScreen,targets);
			if (null == enemy) {
				break;
			}
			Transform hitTrans = enemy.findEnemyHead();
			// Moving the skill to the struck enemy makes the next search measure from there, so
			// each jump reaches out from the last target.
			transform.position = enemy.transform.position;


			//参与攻击光线的个数
			for (int i = 0; i < 2; i++) {
				GameObject lightingBoltGo = GameObject.Instantiate(prefab) as GameObject;
				CommonUI.addChild(boltSrc.gameObject,lightingBoltGo);
				
				LightingBolt lightingBolt = lightingBoltGo.GetComponent<LightingBolt>();
				lightingBolt.target = hitTrans;
				lightingBolt.interval = 0.04f;
				lightingBolt.lifeTime = 1.0f;
				lightingBolt.segNum = 20;
				// The first bolt from the shooting origin is thinner than the bolts between
				// enemies.
				lightingBolt.lineWidth = (enemyCnt == 0 ? 0.02f : 0.05f);
			}
	        


			// The next pair of bolts starts at this enemy's head, so the links join targets in
			// order.
			boltSrc = hitTrans;



			enemy.hurtOnce(damage,false,false);

			// Passing targets as the ignore list means each enemy is struck at most once per cast.
			targets.Add(enemy);
			enemyCnt++;

			AudioPlayer.current.playSound("UltimateLightingBolt",1.0f);
			
			// Each jump waits 0.1 seconds; the skill object is destroyed when the chain ends.
			yield return new WaitForSeconds(0.1f);


		}
		Destroy(gameObject);
	}
}

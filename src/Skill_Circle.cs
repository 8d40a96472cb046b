/*
 * Area blast skill. create instantiates the prefab and marks it as circle type. cast plays an
 * explosion effect and sound, damages once each enemy that findNearEnemies returns within range of
 * the skill's current position, and destroys the skill after two seconds. The caller places the
 * skill before calling cast.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill_Circle : Skill {

	//instance info
	public int damage;
	public int range;

	public static Skill_Circle create() {
		GameObject prefab = Resources.Load("Prefab/Skill/Skill_Circle") as GameObject;
		if (null == prefab) {
			return null;
		}

		GameObject instance = GameObject.Instantiate<GameObject>(prefab);
		Skill_Circle skill = instance.GetComponent<Skill_Circle>();
		if (null == skill) {
			return null;
		}
		
		skill.type = Skill.kType.circle;
		return skill;
	}

	protected override void Start () {
		base.Start();

	}

	protected override void Update () {
		base.Update();
	}


	void showEffect() {
		
		GameObject prefab = CommonUI.loadPrefabFromAssetBundle("Effects","UltimateExplosiveEffect");
		if (prefab != null) {
			GameObject instance = Instantiate(prefab) as GameObject;
			CommonUI.addChild(gameObject,instance);
			
			// After addChild, detaching lets the effect stay independent of the skill object; it
			// has its own two-second destroy.
			instance.transform.parent = null;
			Destroy(instance,2.0f);
		}


		AudioPlayer.current.playSound("UltimateExplosive",0.5f);
	}
	public void cast() {
		
		showEffect();

		// Dead enemies are not filtered out here; every enemy in range receives hurtOnce.
		List<Enemy> targets = findNearEnemies(range);
		foreach (Enemy enemy in targets) {

			enemy.hurtOnce(damage,false,false);
		}

		Destroy(gameObject,2.0f);
	}
}

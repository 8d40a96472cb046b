/*
 * Piercing projectile skill. cast attaches a visual effect and plays a sound, then a coroutine
 * moves the object forward by speed each frame until it has covered range, and then destroys it.
 * Meanwhile, any collider on the Player layer that stays inside its trigger makes the parent Enemy
 * take damagePerFrame on every physics step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill_Line : Skill {

	//instance info
	public int damagePerFrame;
	public float speed;
	public float range;

	public static Skill_Line create() {
		GameObject prefab = Resources.Load("Prefab/Skill/Skill_Line") as GameObject;
		if (null == prefab) {
			return null;
		}
		
		GameObject instance = GameObject.Instantiate<GameObject>(prefab);
		Skill_Line skill = instance.GetComponent<Skill_Line>();
		if (null == skill) {
			return null;
		}
		
		skill.type = Skill.kType.line;
		return skill;
	}

	protected override void Start () {
		base.Start();

	}

	protected override void Update () {
		base.Update();
	}

	void showEffect() {
		GameObject prefab = CommonUI.loadPrefabFromAssetBundle("Effects","DragonEffect");
		// Without the effect prefab the sound is skipped too, but cast still starts the movement.
		if (null == prefab) {
			return;
		}
		GameObject instance = GameObject.Instantiate(prefab) as GameObject;
		CommonUI.addChild(gameObject,instance);
		
		AudioPlayer.current.playSound("UltimateDragonArrow",1.0f);
	}

	public void cast() {

		showEffect();

		StartCoroutine(doLineTask());
	}
	
	IEnumerator doLineTask() {
		float distance = 0;
		while (distance < range) {
			yield return 0;
			// speed is a distance per frame along local z: range 10 at speed 0.5 takes 20 frames.
			// The last step can overshoot range when range is not a multiple of speed.
			transform.Translate(0,0,speed);
			distance += speed;
		}

		Destroy(gameObject);
	}

	protected void OnTriggerStay(Collider other) {

		// OnTriggerStay fires for each physics step the collider stays inside, so an enemy's
		// damage grows with the time it spends in the path.
		if (LayerMask.NameToLayer("Player") == other.gameObject.layer) {
			Enemy enemy = other.gameObject.GetComponentInParent<Enemy>();
			if (enemy != null) {
				enemy.hurtOnce(damagePerFrame,false,false);

				MainSceneController.current.showAimStartHit();
			}
		}

	}
}

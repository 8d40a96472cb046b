/*
 * Creates the rain skill from its prefab. When cast, it drops waveNum waves at random spots ahead
 * of the view, each showing an effect and hurting enemies within range before waiting
 * waveInterval. The skill object destroys itself after the last wave.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill_Rain : Skill {

	//instance info
	public int damagePerWave;
	public float range;		//每波伤害半径
	public float far;		//落点最远距离
	public int waveNum;
	public float waveInterval;

	public static Skill_Rain create() {
		GameObject prefab = Resources.Load("Prefab/Skill/Skill_Rain") as GameObject;
		if (null == prefab) {
			return null;
		}

		GameObject instance = GameObject.Instantiate<GameObject>(prefab);
		Skill_Rain skill = instance.GetComponent<Skill_Rain>();
		if (null == skill) {
			return null;
		}

		skill.type = Skill.kType.rain;
		return skill;
	}

	public void cast() {
		AudioPlayer.current.playSound("UltimateArrowRain",0.5f);
		StartCoroutine(doRainTask());
	}

	IEnumerator doRainTask() {
		Vector3 origin = transform.position;
		// Waves land ahead of where the camera looks, flattened onto the ground.
		Vector3 forward = MainSceneController.current.gameCamera.transform.forward;
		forward.y = 0;
		forward.Normalize();
		// Forward turned 90 degrees on the ground plane, so forward (0,0,1) gives right (1,0,0).
		Vector3 right = new Vector3(forward.z, 0, -forward.x);

		for (int i = 0; i < waveNum; i++) {
			// Each spot lies up to far ahead of the start and up to range to either side.
			Vector3 pos = origin + forward * Random.Range(0f, far) + right * Random.Range(-range, range);
			pos.y = 0;
			// Moved before the effect, which spawns at transform.position.
			transform.position = pos;
			showEffect();

			List<Enemy> targets = findNearEnemies(range, true);
			foreach (Enemy enemy in targets) {
				enemy.hurtOnce(damagePerWave,false,false);
			}

			yield return new WaitForSeconds(waveInterval);
		}

		Destroy(gameObject);
	}

	void showEffect() {
		GameObject prefab = CommonUI.loadPrefabFromAssetBundle("Effects","ArrowRainEffect");
		if (prefab != null) {
			GameObject instance = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;
			Destroy(instance,1.0f);
		}
	}
}

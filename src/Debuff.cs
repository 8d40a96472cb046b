/*
 * Applies a timed debuff to an Enemy target, which must be assigned before Start runs. Start loads
 * an optional effect prefab as a child, removes conflicting debuffs, adds this one to
 * target.debuffList and starts a coroutine. Each second the coroutine ticks elapsedTime and deals
 * damage over time. It sets the slow and tint at the beginning, and at the end restores speed and
 * colour and calls removeSelf.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Debuff : MonoBehaviour {
	
	public string debuffName;
	public string effectName;
	public float moveSlow;	//减速
	public int dotDamage;		//每回合掉血
	public int dotCycle;		//掉血轮数	1秒1轮
	public int elapsedTime;			//已流经时间
	public int totalTime;			//持续时间 轮
	public bool coma;			//昏迷


	public Enemy target;


	IEnumerator _debuffTask;
	//debuff对象保存时，根据名称、减速值做判重处理

	public GameObject effect;
	void Start() {
		GameObject prefab = CommonUI.loadPrefabFromAssetBundle("Effects",effectName);
		if (prefab != null) {
			effect = Instantiate(prefab) as GameObject;
			CommonUI.addChild(gameObject,effect);
			effect.name = "Effect";
		}
		
		if (Utils.isValidString(debuffName)) {
			gameObject.name = debuffName;
		}

		removeSameDebuff();
		target.debuffList.Add(this);
		_debuffTask = debuffTask();
		StartCoroutine(_debuffTask);
	}
	
	void Update() {
	}

	protected void OnDestroy() {
	}

	public void removeSelf() {
		target.debuffList.Remove(this);
		
		Destroy(gameObject);
	}


	void removeSameDebuff() {

		//擦除同名debuff
		//擦除相同或更低减速的debuff
		List<Debuff> removeList = new List<Debuff>();

		// A debuff with the same name is always replaced. Otherwise, when both slow movement, an
		// existing slow of equal or smaller strength is replaced: a new 0.3 removes 0.2 and 0.3
		// but leaves 0.5.
		foreach (Debuff debuff in target.debuffList) {
			if (debuff.debuffName == debuffName) {
				removeList.Add(debuff);
			} else if (moveSlow > 0 && debuff.moveSlow > 0) {
				if (debuff.moveSlow <= moveSlow) {
					removeList.Add(debuff);
				}
			}
		}

		// Removal waits until the scan is done because removeSelf edits target.debuffList, which
		// cannot change while the foreach above walks it.
		foreach (Debuff debuff in removeList) {
			debuff.removeSelf();
		}
	}



	IEnumerator debuffTask() {

		//减速
		Material material = target.GetComponentInChildren<SkinnedMeshRenderer>().material;

		
		if (moveSlow > 0) {
			// moveSlow is a fraction taken off speed: 0.3 gives a multiplier of 0.7.
			target.setMoveSpeedMultiplier(1-moveSlow);
			material.SetColor("_Color",NGUITools.ParseColor("2A7AFFFF",0));
		}
		// If the debuff both slows and damages, this second colour is set last and is the one
		// shown.
		if (dotDamage > 0) {
			material.SetColor("_Color",NGUITools.ParseColor("FF8080FF",0));
		}
		while (true) {
	
			yield return new WaitForSeconds(1.0f);


		
			elapsedTime += 1;

			if (dotDamage > 0 && dotCycle > 0) {
				// Damage lands on multiples of dotCycle: with dotCycle 2 and totalTime 5 it hits
				// at seconds 2 and 4, and the loop ends at 5.
				if (elapsedTime % dotCycle == 0) {
					target.hurtOnce(dotDamage,false,false);
				}
			}

			if (elapsedTime >= totalTime) {
				break;
			}
		}
		
		// Speed goes back to multiplier 1 and colour to white, whatever other debuffs are still on
		// the target.
		if (moveSlow > 0) {
			target.setMoveSpeedMultiplier(1);
			material.SetColor("_Color",Color.white);
		}
		if (dotDamage > 0) {
			material.SetColor("_Color",Color.white);
		}
		
		removeSelf();
	}


}

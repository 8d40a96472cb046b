/*
 * Keeps a timed buff on the scene: on Start it renames its GameObject, removes any buff already in
 * MainSceneController.current.buffList with the same name, adds itself to that shared list, and
 * starts a coroutine that counts whole seconds. When elapsedTime reaches totalTime, removeSelf
 * takes the buff off the list and destroys its GameObject.
 */
using UnityEngine;
using System.Collections;

public class Buff : MonoBehaviour {

	public string buffName;
	public float attackFast;	//攻击速度
	public float reduceHurt;	//减伤
	public float dodge;			//闪避
	public int hotHeal;			//每回合回血
	public int hotCycle;		//回血轮数	1秒1轮
	public int elapsedTime;			//已流经时间
	public int totalTime;			//持续时间 1秒1轮

	public bool pursue;			//追击buff


	IEnumerator _buffTask;

	void Start() {
		if (Utils.isValidString(buffName)) {
			gameObject.name = buffName;
		}

		removeSameBuff();
		MainSceneController.current.buffList.Add(this);
		_buffTask = buffTask();
		StartCoroutine(_buffTask);

	}
	
	void Update() {
	}

	protected void OnDestroy() {
	}

	public void removeSelf() {
		MainSceneController.current.buffList.Remove(this);
		Destroy(gameObject);
	}


	void removeSameBuff() {
		
		Buff sameBuff = null;
		// Only the first match is removed, which is enough as long as every buff goes through this
		// step, so one buff per name stays in the list.
		foreach (Buff buff in MainSceneController.current.buffList) {
			if (buff.buffName == buffName) {
				sameBuff = buff;
				break;
			}
		}
		
		if (sameBuff != null) {
			sameBuff.removeSelf();
		}
	}



	IEnumerator buffTask() {
	
		while (true) {
			yield return new WaitForSeconds(1.0f);

			elapsedTime += 1;

			// The check runs after each one-second wait: with totalTime 3, elapsedTime goes 1, 2,
			// 3 and then stops, so the buff lasts about three seconds; a totalTime of 0 or less
			// still lasts one second.
			if (elapsedTime >= totalTime) {
				break;
			}
		}

		removeSelf();
	}



}

/*
 * Base component for skills: it holds an id and a kind, and destroys itself on any frame in which
 * MainSceneController reports that the game is not running. It also gives subclasses two enemy
 * searches over the Enemy components under enemyNode. findNearEnemies returns every enemy within a
 * range, dead ones included. findNearestEnemy returns the single closest living enemy that passes
 * the screen and ignore filters, or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill : MonoBehaviour {
	
	public enum kType {
		circle,
		line,
		rain,
		bolt
	}
	
	
	public int skillId;
	public kType type;
	
	
	// Use this for initialization
	protected virtual void Start () {
		
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		if (!MainSceneController.current.isGaming) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// All enemies within range are returned, in GetComponentsInChildren order; subclasses call
	/// this from the skill's current position.
	/// </summary>
	protected List<Enemy> findNearEnemies(float range, bool ignoreHeight = false) {

		List<Enemy> enemyList = new List<Enemy>();


		Enemy[] enemies = MainSceneController.current.enemyNode.GetComponentsInChildren<Enemy>();
		if (enemies != null) {
			for (int i = 0; i < enemies.Length; i++) {
				Enemy target = enemies[i];
				Vector3 targetPos = target.transform.position;

				if (ignoreHeight) {
					// With ignoreHeight the enemy point is taken at height 0 and the skill's own
					// height is left as it is.
					targetPos.y = 0;
				} else {
					// The height used is clamped into the enemy's span from y to y+height, so
					// distance is measured to the nearest point of that span: a skill at height 1
					// next to an enemy spanning 0 to 2 is measured level with it.
					targetPos.y = Mathf.Clamp(transform.position.y,targetPos.y,targetPos.y+target.height);					
				}

				float dis = Vector3.Distance(transform.position,targetPos);
				if (dis <= range) {
					enemyList.Add(target);
				}
			}
		}


		return enemyList;
	}


	protected Enemy findNearestEnemy(float range, bool inScreen = false, List<Enemy> ignoreList = null) {
		
		Enemy nearestEnemy = null;
		// Starting the best distance at range makes range the cutoff. Because the comparison is
		// <=, an enemy exactly at range can match, and among equal distances the later enemy wins.
		float nearestDis = range;
		
		
		MainSceneController msc = MainSceneController.current;
		Enemy[] enemies = msc.enemyNode.GetComponentsInChildren<Enemy>();
		if (enemies != null) {
			for (int i = 0; i < enemies.Length; i++) {
				Enemy target = enemies[i];
				if (target.hp <= 0) {
					continue;	//跳过死亡的
				}
				if (ignoreList != null && ignoreList.Contains(target)) {
					continue;
				}
				
				if (inScreen && !CommonUI.isObjectInView(target.gameObject)) {
					continue;	//不在屏幕内视野内
				}
				
				float dis = Vector3.Distance(transform.position,target.transform.position);
				if (dis <= nearestDis) {
					nearestEnemy = target;
					nearestDis = dis;
				}
			}
		}
		return nearestEnemy;
	}

	
	
}

/*
 * Behavior tree action that stops navigation, turns the enemy toward the game camera and plays its
 * attack. A coroutine waits half a second, and if the enemy is neither dying nor hurting by then,
 * it shows the effect, damages the base and resets the tree's attackInterval variable. OnUpdate
 * stays Running until the coroutine sets attackDone, then reports Success or Failure.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("EnemyAI")]
public class EnemyAI_Attack : Action
{
	private Enemy enemy;
	private MainSceneController sceneController;
	private bool attackDone;
	private bool attackSuccess;
	
	public override void OnStart ()
	{
		enemy = GetComponent<Enemy> ();
		enemy.agent.Stop ();
		sceneController = MainSceneController.current;
		StartCoroutine (doAttackTask ());
	}
	
	public override TaskStatus OnUpdate ()
	{		
		if (attackDone) {
			if (attackSuccess) {
				return TaskStatus.Success;
			}
			
			return TaskStatus.Failure;
		} else {
			return TaskStatus.Running;
		}
	}
	
	public override void OnEnd ()
	{
	}
	
	#region coroutine methods
	
	private IEnumerator doAttackTask ()
	{		
		// Cleared on every start so OnUpdate never reports a previous run's result.
		attackDone = false;
		attackSuccess = false;
		
		if (enemy.isDying || enemy.isHurting) {
			attackDone = true;
			attackSuccess = false;
			yield break;
		}
		
		enemy.lookAt (sceneController.gameCamera.transform.position);
		
		enemy.model.attack ();
		
		//hurt in half way of attack action.
		float period = 0;
		while (true) {
			period += Time.deltaTime;
			//受伤时不能击打
			if (enemy.isDying || enemy.isHurting) {
				attackSuccess = false;
				break;
			}
			
			if (period >= 0.5f) {
				attackSuccess = true;
				break;
			}
			
			yield return 0;
		}
		
		if (attackSuccess) {
			//do effect
			enemy.showAttackEffect ();
			//do attack
			sceneController.myBase.hurt (enemy.attackPower, enemy);
			//reset attack interval
			Owner.GetVariable ("attackInterval").SetValue (enemy.attackInterval);
		} else {
			Debug.Log ("硬直");
		}
		attackDone = true;
	}
	
	#endregion
}

/*
 * Hurt action. A coroutine stops navigation, plays the hurt animation and waits one second, then
 * clears isHurting. Unless the enemy is dying, it then runs the subclass hook, restores the action
 * state and resumes navigation. OnUpdate reports Running until isHurting is false.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("EnemyAI")]
public class EnemyAI_Hurt : Action
{
	protected Enemy enemy;
	
	public override void OnStart ()
	{
		enemy = GetComponent<Enemy> ();
		StartCoroutine (doHurtTask ());
	}
	
	public override TaskStatus OnUpdate ()
	{
		if (enemy.isHurting) {
			return TaskStatus.Running;
		} else {
			return TaskStatus.Success;
		}
	}
	
	public override void OnEnd ()
	{
	}
	
	#region inheritance methods

	protected virtual void doHurtInternal ()
	{
	}
	
	#endregion
		
	#region corutine methods
	
	private IEnumerator doHurtTask ()
	{
		enemy.agent.Stop ();
		enemy.model.hurt ();	
		//wait for hurt action done
		yield return new WaitForSeconds (1f);
		// Cleared before the dying check so the task ends either way.
		enemy.isHurting = false;
		//敌人处于死亡状态时，不需要执行接下来的逻辑;
		if (!enemy.isDying) {
			doHurtInternal ();
			enemy.model.recoverActState ();
			enemy.agent.Resume ();
		}
	}
	#endregion
}

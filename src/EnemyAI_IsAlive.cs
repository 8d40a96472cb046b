/*
 * Condition that succeeds while the enemy's hp is above zero; zero or negative fails.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("EnemyAI")]
public class EnemyAI_IsAlive : Conditional
{
	private Enemy enemy;
	public override void OnStart ()
	{
		enemy = GetComponent<Enemy> ();
	}
	
	public override TaskStatus OnUpdate ()
	{
		if (enemy.hp > 0) {
			return TaskStatus.Success;
		} else {
			return TaskStatus.Failure;
		}
	}
	public override void OnEnd ()
	{
	}
}

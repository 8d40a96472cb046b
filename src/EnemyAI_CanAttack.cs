/*
 * Condition that fails while any debuff has coma set; otherwise it succeeds when the target is
 * within attack range, inclusive.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("EnemyAI")]
public class EnemyAI_CanAttack : Conditional
{
	private Enemy enemy;
	public override void OnStart ()
	{
		enemy = GetComponent<Enemy> ();
	}
	
	public override TaskStatus OnUpdate ()
	{
		//处于昏迷中时不能攻击
		foreach (Debuff d in enemy.debuffList) {
			if (d.coma) {
				return TaskStatus.Failure;
			}
		}
		float distance = Vector3.Distance (transform.position, enemy.target.transform.position);
		if (distance <= enemy.attackRange) {
			return TaskStatus.Success;
		} else {
			return TaskStatus.Failure;
		}
	}
	public override void OnEnd ()
	{
	}
}

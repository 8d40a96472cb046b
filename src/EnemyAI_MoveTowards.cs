/*
 * Move action that starts the walk animation and sends the enabled agent toward the base position
 * taken at start. It runs until the enemy is dying, and on end stops walking and navigation.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("EnemyAI")]
public class EnemyAI_MoveTowards : Action
{
	private Enemy enemy;
	
	public override void OnStart ()
	{
		enemy = GetComponent<Enemy> ();
		enemy.model.setWalking (true);
		enemy.agent.enabled = true;
		enemy.agent.Resume ();
		enemy.agent.SetDestination (enemy.sceneController.myBase.transform.position);
		
	}
	public override TaskStatus OnUpdate ()
	{
		if (enemy.isDying) {
			return TaskStatus.Failure;
		}
		
		return TaskStatus.Running;
	}
	public override void OnEnd ()
	{
		enemy.model.setWalking (false);
		enemy.agent.Stop ();
	}
}

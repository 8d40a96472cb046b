/*
 * Marks the enemy as dying, starts its dying animation, destroys the object after two seconds and
 * plays a sound named by enemy type, then succeeds at once.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("EnemyAI")]
public class EnemyAI_Die : Action
{
	protected Enemy enemy;
	
	public override void OnStart ()
	{
		enemy = GetComponent<Enemy> ();
		enemy.isDying = true;
		enemy.model.setDying (true);		
		Object.Destroy (gameObject, 2);
		AudioPlayer.current.playSound (string.Format ("EnemyDie_{0}", enemy.enemyType), 0.5f);
	}
	
	public override TaskStatus OnUpdate ()
	{
		//task done
		return TaskStatus.Success;
	}
	
	public override void OnEnd ()
	{
	}
}

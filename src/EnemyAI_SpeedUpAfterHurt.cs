/*
 * Hurt action whose post-hurt hook doubles the enemy's move speed once per task instance and
 * copies it to the nav agent. It also attaches a 12-second angry effect, and it skips all of this
 * while the enemy is in a coma.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using DG.Tweening;

[TaskCategory("EnemyAI")]
public class EnemyAI_SpeedUpAfterHurt : EnemyAI_Hurt
{
	/// <summary>
	/// Keeps repeated hurts from stacking the speed-up on this task instance.
	/// </summary>
	bool speedUp = false; //加速状态
	float accelerationFactor = 2;
	
	#region inheritance methods
	
	protected override void doHurtInternal ()
	{
		//if become coma
		if (enemy.isComa ()) {
			return;
		}
		accelerate ();
	}
	
	private void accelerate ()
	{
		if (!speedUp) {
			// A move speed of 3 becomes 6.
			enemy.moveSpeed *= accelerationFactor;
			enemy.agent.speed = enemy.moveSpeed;
			speedUp = true;
			playAloneEffect ("AngryEffect", 12);
		}
	}
	
	private void playAloneEffect (string effectName, float duration)
	{
		GameObject effectPrefab = CommonUI.loadPrefabFromAssetBundle ("Effects", effectName);
		if (effectPrefab != null) {
			GameObject effect = (GameObject)Object.Instantiate (effectPrefab, 
					enemy.model.transform.position, enemy.model.transform.rotation);
			// Parented to the enemy so the effect moves with it.
			effect.transform.parent = enemy.transform;
			Object.Destroy (effect, duration);
		}
	}
	
	#endregion
}

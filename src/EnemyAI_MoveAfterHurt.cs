/*
 * Hurt action that plays the hurt animation and pauses one second. Then, unless the enemy is dying
 * or in a coma, it turns the enemy a quarter turn and walks it forward for up to two seconds.
 * OnUpdate stays Running until isHurting is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using DG.Tweening;

[TaskCategory("EnemyAI")]
public class EnemyAI_MoveAfterHurt : Action
{
	private Enemy enemy;
	private const float moveDuration = 2;
	private const float moveDistance = 1.5f;
	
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
	
	private void doHurtMove ()
	{
		// Steps away along X: left when the enemy is right of the base, otherwise right, 1.5 units
		// over two seconds.
		Vector3 direction = (enemy.transform.position.x > enemy.sceneController.myBase.transform.position.x) ? Vector3.left : Vector3.right;		
		Vector3 targetPos = enemy.transform.position + direction.normalized * moveDistance;
		enemy.lookAt (targetPos);
		Tween tween = enemy.transform.DOMove (targetPos, moveDuration).SetEase (Ease.Linear);
		enemy.model.setWalking (true);
		// When the tween ends, the agent is placed at the target, turned back toward the base, and
		// taken out of walking and hurting.
		tween.OnComplete (() => {
			enemy.agent.transform.position = targetPos;
			enemy.lookAt (enemy.sceneController.myBase.transform.position);
			enemy.model.setWalking (false);
			enemy.model.recoverActState ();
			enemy.isHurting = false;
		});
	}
	
	#region corutine methods
	
	private IEnumerator doHurtTask ()
	{
		enemy.agent.Stop ();
		enemy.model.hurt ();	
		//wait for hurt action done
		yield return new WaitForSeconds (1f);
		//敌人处于死亡状态时，不需要执行接下来的逻辑;
		//敌人处于昏迷状态时，不执行受击后位移
		if (!enemy.isDying && !enemy.isComa ()) {
			// A +90 degree Y turn is clockwise seen from above; the sign depends on which side of
			// the base the enemy is on.
			if (enemy.transform.position.x > MainSceneController.current.myBase.transform.position.x) {
				enemy.transform.Rotate (0, 90, 0);
			} else {
				enemy.transform.Rotate (0, -90, 0);
			}
			
			enemy.model.setWalking (true);
			float time = 0;
			while (time < moveDuration) {
				//if enemy became coma
				if (enemy.isComa ()) {
					break;
				}
				// The step follows the agent's speed each frame, so the shift is about speed times
				// two seconds; speed 3 gives roughly 6 units.
				float delta = Time.deltaTime * enemy.agent.speed;
				enemy.transform.Translate (0, 0, delta);
				time += Time.deltaTime;
				yield return 0;
			}
			enemy.model.setWalking (false);
			enemy.isHurting = false;
		} else {
			enemy.isHurting = false;
		}
	}
	
	#endregion
}

/*
 * Die action that also adds the enemy's drop coins to the current user, refreshes the money
 * display and spawns a coin effect at the model that is removed after two seconds.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("EnemyAI")]
public class EnemyAI_CollectMoneyAfterDie : EnemyAI_Die
{
	public override void OnStart ()
	{
		base.OnStart ();
		UserData.current.coin += enemy.dropCoin;
		MoneyNode.refresh ();
		showCoinEffect ();
	}
	
	private void showCoinEffect ()
	{
		// Any drop above one coin uses the multi-coin effect.
		string effectName = enemy.dropCoin > 1 ? "MultipleCoinEffect" : "OneCoinEffect";
		GameObject effectPrefab = CommonUI.loadPrefabFromAssetBundle ("Effects", effectName);
		if (effectPrefab != null) {
			GameObject effect = Object.Instantiate<GameObject> (effectPrefab, 
					enemy.model.transform.position, enemy.model.transform.rotation);
			Object.Destroy (effect, 2);
		}
	}
}

using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// An enemy walking to the base; its stats come from the Enemy table by enemyType, its actions
/// from the behaviour tree EnemyAIManager builds.
/// </summary>
public class Enemy : Player
{
	public int enemyType;
	public int hp;
	public int hpMax;
	public int attackPower;
	public float attackRange;
	public float attackInterval;
	public float moveSpeed;
	public float height = 2f;
	public int dropCoin;
	public NavMeshAgent agent;
	public MyBase target;

	public bool isDying = false;
	public bool isHurting = false;

	// enemyType is set after Instantiate, so the stats are read here and not in Awake.
	protected override void Start()
	{
		base.Start();
		EnemyManager manager = EnemyManager.sharedManager();
		hpMax = manager.getHpMax(enemyType);
		hp = hpMax;
		attackPower = manager.getAttackPower(enemyType);
		attackRange = manager.getAttackRange(enemyType);
		attackInterval = manager.getAttackInterval(enemyType);
		moveSpeed = manager.getMoveSpeed(enemyType);
		height = manager.getHeight(enemyType);
		dropCoin = manager.getDropCoin(enemyType);

		if (null == sceneController) {
			sceneController = MainSceneController.current;
		}
		target = sceneController.myBase;
		if (null != agent) {
			agent.speed = moveSpeed;
		}
		initShadow();
		adjustNameBoardHeight(height);
		Debug.Log(string.Format("enemy {0} created", enemyType));
	}

	public void hurtOnce(int damage, bool headShot, bool instantKill)
	{
		if (isDying || hp <= 0) {
			return;
		}
		hp = Mathf.Max(hp - damage, 0);
		Debug.Log(string.Format("enemy {0} hurt {1}{2}, hp {3}", enemyType, damage, headShot ? " (head)" : "", hp));
		if (null != nameBoard) {
			nameBoard.showDamageByPlayer(damage, false, headShot);
			nameBoard.setHpPercent(hpMax > 0 ? (float)hp / hpMax : 0f);
		}
		if (hp > 0) {
			isHurting = true;
			return;
		}

		// Killed: the behaviour tree plays the death, the round and the profile count it here.
		Debug.Log(string.Format("enemy {0} killed", enemyType));
		MainSceneController.current.addScore(EnemyManager.sharedManager().getScore(enemyType));
		UserData userData = UserData.current;
		userData.totalKill++;
		if (null != GameCenterController.current) {
			foreach (AchievementInfo info in GameCenterController.current.achievementList) {
				info.refresh(userData.totalKill);
			}
		}
	}

	public Transform findEnemyHead()
	{
		return findPart("Head");
	}

	public Transform findEnemyBody()
	{
		return findPart("Body");
	}

	// Falls back to the enemy itself, so callers always get a transform.
	Transform findPart(string partName)
	{
		Transform part = findChild(transform, partName);
		return null != part ? part : transform;
	}

	static Transform findChild(Transform parent, string childName)
	{
		foreach (Transform child in parent) {
			if (child.name == childName) {
				return child;
			}
			Transform found = findChild(child, childName);
			if (null != found) {
				return found;
			}
		}
		return null;
	}

	public void setMoveSpeedMultiplier(float multiplier)
	{
		if (null != agent) {
			agent.speed = moveSpeed * multiplier;
		}
	}

	public void showAttackEffect()
	{
		GameObject effectPrefab = CommonUI.loadPrefabFromAssetBundle("Effects", "EnemyAttackEffect");
		if (effectPrefab != null) {
			GameObject effect = Object.Instantiate<GameObject>(effectPrefab, model.transform.position, model.transform.rotation);
			Object.Destroy(effect, 1f);
		}
	}
}

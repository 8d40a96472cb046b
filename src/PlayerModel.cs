/*
 * Extends Model so a player can ride a mount. While onMount is set, idle, attack, hurt and death
 * use the Drive animation names, and walking is handed to mountModel. When onMount is not set,
 * each of these calls falls back to the base model. playActEffect maps the Drive names back to the
 * base act names so riding reuses the same effects. getAttackPreDelay gives a timing for each
 * character model.
 */
using UnityEngine;

public class PlayerModel : Model {

	protected const string keyStateOnMount = "onMount";
	protected const string keyActDriveIdle = "Drive";
	protected const string keyActDriveAttack = "DriveAttack";
	protected const string keyActDriveHurt = "DriveHit";
	/// <summary>
	/// Dying and kneeling while mounted share one animation name.
	/// </summary>
	protected const string keyActDriveDie = "DriveWorship";
	protected const string keyActDriveKneel = "DriveWorship";

	private const string keyEffectHit = "attack_hit";

	public bool onMount = false;
	public MountModel mountModel;

	public PlayerModel()
	{
	}

	/// <summary>
	/// Model ids not listed get 0.5 and none gets 0; for example, soldier_male maps to 0.6.
	/// </summary>
	public static float getAttackPreDelay(int modelId)
	{
		float val = 0f;
		switch ((kModelId)modelId)
		{
		case kModelId.none:
			val = 0f;
			break;
		case kModelId.bountyHunter_male:
		case kModelId.bountyHunter_female:
			val = 0.3f;
			break;
		case kModelId.soldier_male:
		case kModelId.soldier_female:
			val = 0.6f;
			break;
		case kModelId.ninja_male:
		case kModelId.ninja_female:
			val = 0.3f;
			break;
		case kModelId.mage_male:
			val = 0.5f;
			break;
		case kModelId.mage_female:
			val = 0.3f;
			break;
		case kModelId.angel_male:
		case kModelId.angel_female:
			val = 1f;
			break;
		case kModelId.rockStar_male:
		case kModelId.rockStar_female:
			val = 0.3f;
			break;
		case kModelId.knight_male:
		case kModelId.knight_female:
			val = 0.4f;
			break;
		case kModelId.dinosaur_male:
		case kModelId.dinosaur_female:
			val = 0.3f;
			break;
		case kModelId.succubus:
			val = 1f;
			break;
		case kModelId.werewolf:
			val = 0.3f;
			break;
		default:
			val = 0.5f;
			break;
		}

		return val;
	}

	protected override void playActEffect(string actName)
	{
		if(null==_skeleton)
		{
			return;
		}

		// Any running act effect is cancelled first, then each Drive name is mapped to its
		// unmounted counterpart.
		cancelAllActEffect();
		switch (actName)
		{
		case keyActDriveIdle:
			base.playActEffect(keyActIdle);
			break;
		case keyActDriveAttack:
			base.playActEffect(keyActAttack);
			break;
		case keyActDriveHurt:
			base.playActEffect(keyActHurt);
			break;
		case keyActDriveDie:
			base.playActEffect(keyActDie);
			break;
		default:
			base.playActEffect(actName);
			break;
		}
	}

	public void dropCube(int cube)
	{
		GameObject prefab = CommonUI.loadPrefabFromAssetBundle ("Effects", "mofang");
		if (null == prefab)
		{
			Debug.LogError("drop cube prefab is null");
			return;
		}

		if(null == UICamera.mainCamera)
		{
			return;
		}
		// The effect becomes a child of the UI camera, is placed over this model, and is destroyed
		// after 3 seconds.
		GameObject effectObj = NGUITools.AddChild(UICamera.mainCamera.gameObject, prefab);
		CommonUI.uiLayOnObj(effectObj, gameObject);
		Destroy (effectObj, 3f);
	}

	public override void setIdle()
	{
		if(onMount)
		{
			playAct(keyActDriveIdle);
		}
		else
		{
			base.setIdle();
		}
	}

	public override void setWalking(bool val)
	{
		if(onMount)
		{
			// While mounted, the rider's own walk state is left alone and the mount animates the
			// movement.
			mountModel.setWalking(val);
		}
		else
		{
			base.setWalking(val);
		}
	}

	public override void attack()
	{
		if (onMount)
		{
			playAct(keyActDriveAttack);
		}
		else
		{
			base.attack();
		}
	}

	public override bool isAttacking()
	{
		if (null == _animator)
		{
			return false;
		}

		// Checks animator layer 0 for either the normal or the mounted attack state.
		if(_animator.GetCurrentAnimatorStateInfo(0).IsName (keyActAttack) || _animator.GetCurrentAnimatorStateInfo(0).IsName(keyActDriveAttack))
		{
			return true;
		}
		return false;
	}

	public override void hurt()
	{
		if (onMount)
		{
			playAct(keyActDriveHurt);
			mountModel.hurt();
		}
		else
		{
			base.hurt();
		}
	}

	public override void setDying(bool val)
	{
		if (onMount)
		{
			// Mounted death sets isDying directly and plays the drive death act. Reviving returns
			// to the mounted idle through setIdle.
			isDying = val;

			if(val)
			{
				playAct(keyActDriveDie);
			}
			else
			{
				setIdle();
			}
		}
		else
		{
			base.setDying(val);
		}
	}
}

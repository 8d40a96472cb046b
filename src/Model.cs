using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character model: plays named acts on its Animator and switches the act effects on its skeleton.
/// </summary>
public class Model : MonoBehaviour {

	protected const string keyActIdle = "Idle";
	protected const string keyActWalk = "Walk";
	protected const string keyActAttack = "Attack";
	protected const string keyActHurt = "Hit";
	protected const string keyActDie = "Die";

	public bool isDying = false;
	protected bool isWalking = false;
	protected ModelSkeleton _skeleton;
	protected Animator _animator;

	protected virtual void Awake()
	{
		_animator = GetComponentInChildren<Animator>();
		_skeleton = GetComponentInChildren<ModelSkeleton>();
	}

	protected void playAct(string actName)
	{
		if (null != _animator)
		{
			_animator.Play(actName);
		}
		playActEffect(actName);
	}

	// Restarts the skeleton's effects named after the act.
	protected virtual void playActEffect(string actName)
	{
		if (null == _skeleton)
		{
			return;
		}
		foreach (GameObject effect in _skeleton.actEffects)
		{
			if (null != effect && effect.name == actName)
			{
				effect.SetActive(false);
				effect.SetActive(true);
			}
		}
	}

	public void cancelAllActEffect()
	{
		if (null == _skeleton)
		{
			return;
		}
		foreach (GameObject effect in _skeleton.actEffects)
		{
			if (null != effect)
			{
				effect.SetActive(false);
			}
		}
	}

	public virtual void setIdle()
	{
		isWalking = false;
		playAct(keyActIdle);
	}

	public virtual void setWalking(bool val)
	{
		isWalking = val;
		if (isDying)
		{
			return;
		}
		playAct(val ? keyActWalk : keyActIdle);
	}

	public virtual void attack()
	{
		if (!isDying)
		{
			playAct(keyActAttack);
		}
	}

	public virtual void hurt()
	{
		if (!isDying)
		{
			playAct(keyActHurt);
		}
	}

	public virtual void setDying(bool val)
	{
		isDying = val;
		if (val)
		{
			playAct(keyActDie);
		}
		else
		{
			setIdle();
		}
	}

	public virtual bool isAttacking()
	{
		return null != _animator && _animator.GetCurrentAnimatorStateInfo(0).IsName(keyActAttack);
	}

	// Back to walking or idle after an attack or hurt; a dying model stays dead.
	public void recoverActState()
	{
		if (isDying)
		{
			return;
		}
		if (isWalking)
		{
			setWalking(true);
		}
		else
		{
			setIdle();
		}
	}
}

/// <summary>
/// Bones a model exposes: the mount's hang point and the act effects, named after their acts.
/// </summary>
public class ModelSkeleton : MonoBehaviour {

	[Serializable]
	public class Mount
	{
		public Transform hangPoint;
	}

	public Mount mount = new Mount();
	public List<GameObject> actEffects = new List<GameObject>();
}

/*
 * Base behaviour for a character in the main scene. It owns a floating name board, sums buff and
 * debuff effects, and moves the character with DOTween. The name board follows a child placeholder
 * two units above the character and is destroyed with it. Every move goes through moveToPos, which
 * either tweens linearly at one unit per second or teleports. moveToPos keeps isMoving, the
 * model's walk animation and the active tween in step.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Player : MonoBehaviour
{
	public MainSceneController sceneController;
	public PlayerModel model;
	public PlayerNameBoard nameBoard;
	protected Tween _moveTween = null;

	public bool modelLoadDone = false;
	public bool disableTouch = false;
	public bool isMoving = false;

	public List<Debuff> debuffList = new List<Debuff>();
	public List<Buff> buffList = new List<Buff>();

	protected GameObject uiCamera;
	private GameObject nameBoardPlaceholder;

	public const float kScaleInRoom = 0.6f;
	public const float kMoveRangeDefault = 10f;

	protected virtual void Awake()
	{
		uiCamera = UICamera.mainCamera.gameObject;
	}

	protected virtual void Start()
	{
		createNameBoard();
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

	protected virtual void OnDestroy()
    {
        if(null!=nameBoard)
        {
            GameObject.Destroy(nameBoard.gameObject);
        }

        NotificationCenter.DefaultCenter().removeObserver(this);
    }

	void createNameBoard()
	{
		nameBoardPlaceholder = new GameObject ("NameBoardPlaceholder");
		CommonUI.addChild (gameObject, nameBoardPlaceholder);
		nameBoardPlaceholder.transform.localPosition = new Vector3 (0, 2f, 0);

		nameBoard = CommonUI.createUI<PlayerNameBoard>(null, null);
		// The board is created on its own and only follows the placeholder, so OnDestroy destroys
		// it explicitly.
		CommonUI.uiFollowObj (nameBoard.gameObject, nameBoardPlaceholder);
	}

	protected void adjustNameBoardHeight(float height)
	{
		if (null!=nameBoardPlaceholder)
		{
			nameBoardPlaceholder.transform.localPosition = new Vector3(0, height, 0);
		}
	}

	protected void initShadow()
	{
		GameObject prefab = CommonUI.loadPrefabFromAssetBundle ("Others", "Shadow01");
		if (null == prefab)
		{
			return;
		}

		GameObject shadowObj = GameObject.Instantiate<GameObject> (prefab);
		CommonUI.addChild (gameObject, shadowObj);
		shadowObj.name = "shadow";
	}

	public void lookAt(Vector3 worldPos)
	{
		Vector3 flatPos = worldPos;
		// Flattening the target to the character's own height turns it only about the vertical
		// axis, so it never tilts toward a higher or lower point.
		flatPos.y = transform.position.y;
		transform.LookAt(flatPos);
	}

	public float getDodge()
	{
		float val = 0f;
		for (int i = 0; i < buffList.Count; i++)
		{
			Buff buff = buffList[i];
			val += buff.dodge;
		}
		return val;
	}

	public bool isComa()
	{
		for (int i = 0; i < debuffList.Count; i++)
		{
			Debuff debuff = debuffList[i];
			if(debuff.coma)
			{
				return true;
			}
		}

		return false;
	}

	public virtual void stopMove(bool complete = false)
	{
		if(null!=_moveTween)
		{
			// With complete true, DOTween jumps to the end and runs OnComplete, so the move's
			// completion fires. With false, the character stays where it stopped. Either way
			// OnKill clears isMoving.
			_moveTween.Kill(complete);
		}
		model.setWalking (false);
	}

	public void pauseMove()
	{
		if(isMoving && null!=_moveTween && _moveTween.IsPlaying())
		{
			_moveTween.Pause();
		}
	}

	public void continueMove()
	{
		if(isMoving && null!=_moveTween && !_moveTween.IsPlaying())
		{
			_moveTween.Play();
		}
	}

	public virtual void moveToPos(Vector3 pos, Action completion = null, bool animated = true)
	{
		float distance = Vector3.Distance(transform.position, pos);
		// Already at the destination: the completion runs at once and the walk state is left
		// unchanged.
		if (Mathf.Approximately(distance, 0f))
		{
			if (null!=completion)
			{
				completion();
			}
			return;
		}

		lookAt(pos);

		if (animated)
		{
			float speed = 1f;

			// With speed 1, duration equals distance, so a 4.5-unit move takes 4.5 seconds.
			float duration = distance / speed;
			if (null!=_moveTween)
			{
				// Killing the old tween fires its OnKill, which clears isMoving just before it is
				// set again below. Its OnComplete does not run, so the old completion is dropped.
				_moveTween.Kill();
			}

			isMoving = true;
			model.setWalking (true);
			_moveTween = transform.DOMove(pos, duration).SetEase(Ease.Linear);
			_moveTween.OnComplete(() => {
					model.setWalking (false);
					if (null!=completion)
					{
						completion();
					}
			});
			_moveTween.OnKill(() => {
				isMoving = false;
			});
		}
		else
		{
			if(null!=_moveTween)
			{
				_moveTween.Kill();
				model.setWalking (false);
			}
			// Instant moves never set isMoving, and stop the walk of a move they cut short.
			transform.position = pos;
			if (null!=completion)
			{
				completion();
			}
		}
	}

	public void moveToTargetSide(GameObject target, float distance = 1.5f, Action completion = null, bool animated = true)
	{
		Vector3 intervalDir = target.transform.position - transform.position;
		// When the target is already closer than the requested distance, the character stops where
		// it is instead of backing away.
		if (intervalDir.magnitude < distance)
		{
			stopMove();
			if (null!=completion)
			{
				completion();
			}
			return;
		}
		intervalDir.Normalize();
		intervalDir *= distance;
		// Worked example: with the target 5 units away and distance 1.5, the destination lies 1.5
		// units short of the target along the line to it, 3.5 units from the start.
		Vector3 dest = target.transform.position - intervalDir;
		dest.y = transform.position.y;
		moveToPos(dest, completion, animated);			
	}

	public void moveNearTarget(GameObject target, float farDistance, Action completion = null, bool animated = true)
	{
		moveNearTargetPos (target.transform.position, farDistance, completion, animated);
	}

	public void moveNearTargetPos(Vector3 targetPos, float farDistance, Action completion = null, bool animated = true)
	{
		Vector2 insideCircle = UnityEngine.Random.insideUnitCircle * farDistance;
		Vector3 offset = new Vector3 (insideCircle.x, 0, insideCircle.y);
		Vector3 dest = targetPos + offset;
		dest.y = transform.position.y;

		moveToPos (dest, completion, animated);
	}

	public void playerAttack(GameObject target)
	{		
		model.attack ();

		// The attack animation plays even with no target; only the turn to face it is skipped.
		if(null==target)
		{
			return;
		}
		lookAt(target.transform.position);
	}
}

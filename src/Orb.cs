/*
 * A homing bullet. initModel attaches a visual prefab, and shoot starts a coroutine that moves the
 * object each frame in a straight line toward a point one unit above the target. On arrival it
 * plays the hit effect and sound, damages the Enemy found on the target or its parents, and
 * destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Orb : MonoBehaviour
{
	public GameObject model;
	public GameObject overlord;
	public Transform target;
	public Vector3 dstPos;
	public float speed;
	public int damage;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void initModel() 
	{
		// Removes any previously attached model so that repeated calls leave only one.
		if(model != null) {
			Destroy(model);
		}
		
		GameObject prefab = CommonUI.loadPrefabFromAssetBundle("Bullet", "300011");
		if(null == prefab) {
			return;
		}
		
		model = Instantiate(prefab) as GameObject;
		CommonUI.addChild(gameObject, model);
	}
	
	/// <summary>
	/// target must be assigned before this call, because the first destination is read from it
	/// directly.
	/// </summary>
	public void shoot() 
	{
		//初始目标位置
		dstPos = target.position + Vector3.up;
		
		//开始出发
		StartCoroutine(doPersueTask());
	}
	
	IEnumerator doPersueTask() 
	{
		while(gameObject.activeSelf) 
		{
			if(target != null) {
				// Keeps following a moving target. If the target is gone, the bullet flies on to
				// the last point it recorded.
				dstPos = target.position + Vector3.up;
			}
			
			transform.LookAt(dstPos);
			float step = speed * Time.deltaTime;
			Vector3 bulletPos = Vector3.MoveTowards(
				transform.position,
				dstPos,
				step);

			transform.position = bulletPos;
			
			// MoveTowards returns exactly dstPos once the remaining distance is within one step,
			// for example 0.5 units at speed 30 and 60 fps, so this exact comparison triggers.
			if(bulletPos.Equals(dstPos)) 
			{
				hitTarget();
			}
			
			yield return 0;
		}
	}
	
	void hitTarget()
	{
		//播放受击音效
		playHitEffect();
		AudioPlayer.current.playSound("HitEnemy", 1f);
		if(target != null) {
			Enemy enemy = target.GetComponentInParent<Enemy>();
			if(enemy != null) {
				enemy.hurtOnce(damage, false, false);
			}
		}
		
		Destroy(gameObject);
	}
	
	void playHitEffect() 
	{
		GameObject prefab = CommonUI.loadPrefabFromAssetBundle("Effects", "HitEnemyEffect");
		if(prefab != null) 
		{
			GameObject go = Instantiate(prefab) as GameObject;
			CommonUI.addChild(gameObject, go);
			
			// The effect is detached so it outlives Destroy(gameObject), and it is removed on its
			// own after one second.
			go.transform.parent = null;
			Destroy(go, 1f);
		}
	}
}

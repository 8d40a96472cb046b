/*
 * A projectile that flies on a ballistic arc toward a point one unit above its target. Flight time
 * is the straight-line distance from the launch point divided by speed, and it is recomputed every
 * frame as the target moves. Horizontal motion is uniform. Vertical motion uses constant
 * acceleration g, with the start velocity chosen so the arc reaches the target height exactly at
 * the end. On arrival it damages the target's Enemy and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Projectile : MonoBehaviour
{
	public GameObject model;
	public GameObject overlord;
	public Transform target;
	public Vector3 dstPos;
	public float speed;
	public int damage;
	/// <summary>
	/// Vertical acceleration added as 0.5*g*t². A negative value pulls downward and makes the arc
	/// rise above the straight line.
	/// </summary>
	public float g;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void initModel() 
	{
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
	
	//抛物线发射
	public void shoot() 
	{
		//初始目标位置
		dstPos = target.position + Vector3.up;
		//开始出发
		StartCoroutine(doPersueTask());
	}
	
	IEnumerator doPersueTask() 
	{
		// The launch point is captured once, and every position is computed from it and the
		// elapsed time t.
		Vector3 origin = transform.position;
		float t = 0;
		
		while(gameObject.activeSelf) 
		{
			//更新目标落点坐标
			if(target != null) {
				dstPos = target.position + Vector3.up;
			}
			
			//计算距离
			float distance = Vector3.Distance(dstPos, origin);
			float totalTime = distance/speed;
			// When the elapsed time reaches the flight time, the projectile snaps onto the
			// destination and hits.
			if(t >= totalTime) {
				transform.position = dstPos;
				hitTarget();
				break;
			}
			
			//计算飞行弧线，以目标点的Y值为基准算
			Vector3 start = new Vector3(origin.x, dstPos.y, origin.z);
			Vector3 toward = dstPos - start;
			float towardDistance = toward.magnitude;
			float vy = dstPos.y - origin.y;
			
			float vx = towardDistance/totalTime;
			// Initial vertical speed chosen so that h1 equals vy at t = totalTime. Example: vy=1,
			// totalTime=2, g=-10 gives g1 = 0.5 + 10 = 10.5, and h1(2) = 21 - 20 = 1.
			float g1 = vy/totalTime - 0.5f*g*totalTime;
			float h1 = g1*t + 0.5f*g*t*t;
			
			//更新位置
			Vector3 bulletPos = start + toward.normalized*vx*t;
			// Height is measured from the launch height, while horizontal progress runs from
			// start, which sits at the target's height.
			bulletPos.y = origin.y + h1;
			transform.position = bulletPos;
			
			//当前速度
			Vector3 horizonSpeed = toward.normalized*vx;
			float vy1 = g1 + g*t;
			Vector3 curSpeed = horizonSpeed + new Vector3(0, vy1, 0);
			
			//改变朝向
			transform.forward = curSpeed;
			yield return 0;
			
			// Time advances after the yield, so the first frame draws the projectile at t = 0.
			t += Time.deltaTime;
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
			
			go.transform.parent = null;
			Destroy(go, 1f);
		}
	}
}

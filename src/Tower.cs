/*
 * Base class for towers. Start launches doTowerTask, a placeholder coroutine for subclasses to
 * override. It also offers a range test against the current target and a search for the nearest
 * living enemy within range.
 */
using UnityEngine;
using System.Collections;

public class Tower : MonoBehaviour
{
	public Transform target;
	public Transform bulletOrigin;
	
	public int damage;
	public float range;
	public float interval;
	public float bulletSpeed;
	public float bulletGravity;
	
	public bool cding;
	
	// Use this for initialization
	protected virtual void Start () 
	{
		StartCoroutine(doTowerTask());
	}
	
	// Update is called once per frame
	protected virtual void Update () {
	
	}
	
	protected virtual IEnumerator doTowerTask()
	{
		yield return 0;
	}
	
	protected bool isTargetInRange()
	{
		// target must be non-null. The distance is measured between the two transforms' positions.
		float distance = Vector3.Distance(target.position, transform.position);
		return distance <= range;
	}
	
	protected Transform findTarget()
	{
		Transform ret = null;
		
		// Starting dis at range lets only enemies within range qualify. Each closer living one
		// then shrinks dis, so the nearest is kept, and on ties the earlier child stays. The
		// result is null when none qualifies.
		float dis = range;
		MainSceneController main = MainSceneController.current;
		Enemy[] enemys = main.enemyNode.GetComponentsInChildren<Enemy>();
		if(enemys != null)
		{
			for(int i = 0; i < enemys.Length; i++)
			{
				Enemy e = enemys[i];
				float d = Vector3.Distance(transform.position, e.transform.position);
				if(e.hp > 0 && d <= dis)
				{
					ret = e.transform;
					dis = d;
				}
			}
		}
		
		return ret;
	}
}

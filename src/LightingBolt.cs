/*
 * Draws a flickering lightning line from this object's position to target. Start sets the
 * LineRenderer's width, colour and segNum+1 points, starts a coroutine that redraws a jittered
 * path every interval seconds, and schedules the object's destruction after lifeTime, which also
 * stops the coroutine. If target or line is unset, Start returns and nothing is drawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LightingBolt : MonoBehaviour {
	//闪电效果组件

	public Transform target;	//闪电击中目标
	public LineRenderer line;	//闪电折线
	public float interval;		//刷新时间间隔
	public float lifeTime;		//存在时间，打击效果闪烁时长
	public int segNum;			//坐标点数目
	public float lineWidth;
	// Use this for initialization
	void Start () {
		if (target == null || line == null) {

			return;
		}


		if (lineWidth <= 0) {
			lineWidth = 0.02f;
		}
		line.SetWidth(lineWidth,lineWidth);
		line.SetColors(Color.white,Color.white);
		line.numPositions = segNum+1;
		

		StartCoroutine(doLightingTask());



		Destroy(gameObject,lifeTime);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator doLightingTask() {

		Vector3 dir = target.position - transform.position;
		// Direction and spacing are computed once, so interior points keep the first spacing while
		// the last point follows the target. A distance of 2 with segNum 20 gives 0.1 per segment.
		float segLen = dir.magnitude/segNum;
		dir.Normalize();
		// Pointing forward along the bolt makes transform.up and transform.right perpendicular to
		// it, so the offsets below push points sideways.
		transform.forward = dir;

		while (true) {
			line.SetPosition(0,transform.position);
			for (int i = 1; i < segNum; i++) {
				Vector3 pos = transform.position+dir*segLen*i;


				// Each interior point moves by up to 0.1 on each side axis, and new values are
				// drawn every refresh, which makes the line flicker.
				pos += transform.up*Random.Range(-0.1f,0.1f);
				pos += transform.right*Random.Range(-0.1f,0.1f);

				line.SetPosition(i,pos);
			}
			line.SetPosition(segNum,target.position);
			
			yield return new WaitForSeconds(interval);
		}

	}

}

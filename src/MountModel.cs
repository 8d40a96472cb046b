/*
 * Lets a mount attach another object to its skeleton's hang point, placing it at that point's
 * origin.
 */
using UnityEngine;

public class MountModel : Model {

	public MountModel()
	{
	}

	public void drivenBy(GameObject obj)
	{
		if (null == obj|| null==_skeleton || null==_skeleton.mount.hangPoint)
		{
			return;
		}

		obj.transform.parent = _skeleton.mount.hangPoint.transform;
		obj.transform.localPosition = Vector3.zero;
	}
}

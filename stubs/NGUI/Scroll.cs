// Stand-in for NGUI's scrolling parts: UIScrollView, UIGrid, UICenterOnChild (the scene or test fires the drag events).
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public OnDragNotification onDragStarted;
	public OnDragNotification onStoppedMoving;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }

	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i) list.Add(transform.GetChild(i));
		return list;
	}

	// Lays the active children out in child order, one cell apart: rightwards or downwards.
	public void Reposition()
	{
		int n = 0;
		foreach (Transform t in GetChildList()) {
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * n, 0f, z) : new Vector3(0f, -cellHeight * n, z);
			++n;
		}
	}
}

// Sits on the grid; CenterOn moves the scroll view (at once) so the child is at the panel's centre.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public delegate void OnFinished();

	public OnCenterCallback onCenter;
	public OnFinished onFinished;
	public GameObject centeredObject;

	public void CenterOn(Transform target)
	{
		UIScrollView scroll = GetComponentInParent<UIScrollView>();
		UIPanel panel = scroll.panel;
		Vector3[] corners = panel.worldCorners;
		Transform pt = panel.transform;
		Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint((corners[0] + corners[2]) * 0.5f);
		if (!scroll.canMoveHorizontally) offset.x = 0f;
		if (!scroll.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		centeredObject = target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
		pt.localPosition -= offset;
		panel.clipOffset += new Vector2(offset.x, offset.y);
		if (onFinished != null) onFinished();
	}
}

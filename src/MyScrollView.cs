/*
 * Wraps an NGUI scroll view and grid. While it scrolls or centres, items can scale up as they near
 * the panel centre, and listeners hear each frame of motion and each newly centred item. Start
 * caches the panel centre and size and hooks the scroller and UICenterOnChild events. Those events
 * toggle the scrolling flag, and Update checks that flag each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MyScrollView : MonoBehaviour
{
	public UIScrollView scroller;
	public UIGrid container;
	public bool adjustItemScale = false;
	public UICenterOnChild centerOnChild;
	public System.Action onScrolling = null;

	public bool scrolling = false;
	// if item is to center, play scale scale animation to midItemScale, otherwise original scale
	public float midItemScale = 1f;
	public GameObject centeringObj = null;
	public System.Action<GameObject> onCenterBegin = null;

	Vector3[] corners;
	Vector3 panelCenter;
	float panelWidth;

	protected void Awake()
	{
	}

	void Start()
	{
		corners = scroller.panel.worldCorners;
		panelCenter = transform.InverseTransformPoint((corners[2] + corners[0]) * 0.5f);

		if (scroller.canMoveHorizontally)
		{
			panelWidth = GetComponent<UIWidget>().localSize.x;
		} 
		else
		{
			// Vertical scrollers use the height, so panelWidth is always the length along the
			// scroll axis.
			panelWidth = GetComponent<UIWidget>().localSize.y;
		}

		centerOnChild.onCenter = onContainerBeginCenter;
		centerOnChild.onFinished = onContainerFinishCenter;
		scroller.onDragStarted = onScrollerDragStart;
		scroller.onStoppedMoving = onScrollerStopMoving;

		if (adjustItemScale)
		{
			doAdjustItemScale();
		}
	}

	void Update()
	{
		if (scrolling)
		{
			if (adjustItemScale)
			{
				doAdjustItemScale();
			}
			if (null!=onScrolling)
			{
				onScrolling();
			}
		}
	}

	void doAdjustItemScale()
	{
		List<Transform> itemList = container.GetChildList();

		foreach (Transform t in itemList)
		{
			if(!t.gameObject.activeSelf)
			{
				continue;
			}

			Vector3 toPos = transform.InverseTransformPoint(t.position);
			float dist = Vector3.Distance(toPos, panelCenter);

			// Items more than half a panel from the centre go back to their original scale.
			if (dist > panelWidth * 0.5f)
			{
				t.localScale = Vector3.one;
				continue;
			}

			// Worked example: with panelWidth 400 and midItemScale 1.5, an item 50 units from the
			// centre gives percent 1 - 50/200 = 0.75 and scale 1 + 0.5 * 0.75 = 1.375. An item at
			// the centre gets the full 1.5.
			float percent = 1f - dist / (panelWidth * 0.5f);
			float scaleDelta = midItemScale - 1f;
			float newScale = scaleDelta * percent;
			t.localScale = Vector3.one * (1f + newScale);

		}
	}

	public void reposition()
	{
		container.Reposition();
		if (adjustItemScale)
		{
			doAdjustItemScale();
		}
	}

	void onScrollerDragStart()
	{
		scrolling = true;
	}

	void onScrollerStopMoving()
	{
		scrolling = false;
	}

	void onContainerBeginCenter(GameObject obj)
	{
		scrolling = true;

		// onCenterBegin fires only when the centred item changes, not each time the same item is
		// centred again.
		if (null==centeringObj || !centeringObj.Equals(obj))
		{
			centeringObj = obj;
			if (null!=onCenterBegin)
			{
				onCenterBegin.Invoke(obj);
			}
		}
	}

	void onContainerFinishCenter()
	{
		scrolling = false;

		if (adjustItemScale)
		{
			doAdjustItemScale();
		}
	}
}

/*
 * Lets an object be dragged across the horizontal plane at its own height. On drag start it
 * records the object's screen depth. On each drag event it turns the mouse position into a world
 * point at that depth, then follows the line from the camera through that point down to the
 * object's current Y. The result can be rounded to whole units and clamped to an X/Z box.
 */
using UnityEngine;

public class DragObj : MonoBehaviour
{
	public bool snip;
	/// <summary>
	/// Screen point of the object at drag start; only its z, the depth, is used.
	/// </summary>
	private Vector3 _screenPoint;
	public bool clampRange;
	public float xMin;
	public float zMin;
	public float xMax;
	public float zMax;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	}
	
	public void OnDragStart ()
	{		
		if (!enabled)
			return;

		_screenPoint = Camera.main.WorldToScreenPoint (gameObject.transform.position);
	}

	public void OnDrag (Vector2 delta)
	{
		if (!enabled)
			return;
		
		Vector3 curScreenPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, _screenPoint.z);
		Vector3 curPosition = Camera.main.ScreenToWorldPoint (curScreenPoint);
		
		Vector3 final = get3rdPoint (curPosition, Camera.main.transform.position, transform.position.y, snip);
		if (clampRange) {
			transform.position = checkRange (final);
		} else {
			transform.position = final;
		}
	}
		
	private Vector3 get3rdPoint (Vector3 p1, Vector3 p2, float y, bool snip)
	{
		float x3rd = p1.x + (p2.x - p1.x) * (y - p1.y) / (p2.y - p1.y);
		float z3rd = p1.z + (p2.z - p1.z) * (y - p1.y) / (p2.y - p1.y);
		if (snip) {
			return new Vector3 (Mathf.RoundToInt (x3rd), Mathf.RoundToInt (y), Mathf.RoundToInt (z3rd));
		}
		return new Vector3 (x3rd, y, z3rd);		
	}
	
	private Vector3 checkRange (Vector3 pos)
	{
		float newX = Mathf.Clamp (pos.x, xMin, xMax);
		float newZ = Mathf.Clamp (pos.z, zMin, zMax);
		return new Vector3 (newX, pos.y, newZ);
	}
	
}

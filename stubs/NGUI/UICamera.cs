// Stand-in for NGUI's UICamera: the UI camera list, its main camera and the UI-layer raycast.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static List<UICamera> list = new List<UICamera>();
	public static RaycastHit lastHit;
	public static GameObject selectedObject;
	// Receives the events that hit nothing; set by the scene.
	public static GameObject fallThrough;

	static UICamera()
	{
		Engine.onReset.Add(() => {
			list.Clear();
			lastHit = new RaycastHit();
			selectedObject = null;
			fallThrough = null;
		});
	}

	public static Camera mainCamera
	{
		get {
			foreach (UICamera c in list) {
				if (c != null) return c.GetComponent<Camera>();
			}
			return null;
		}
	}

	// Hit-tests the colliders on the UI layer (5) under a screen point through the main UI camera.
	public static bool Raycast(Vector3 inPos)
	{
		Camera cam = mainCamera;
		if (cam != null && Physics.Raycast(cam.ScreenPointToRay(inPos), out lastHit, Mathf.Infinity, 1 << 5)) {
			selectedObject = lastHit.collider.gameObject;
			return true;
		}
		lastHit = new RaycastHit();
		selectedObject = fallThrough;
		return false;
	}

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }
}

/*
 * Extension and static helpers shared by UI and scene code: parenting that keeps scale, showing or
 * hiding by scale, graying out buttons, loading prefabs by Resources path, creating NGUI prefabs
 * under the UI camera, mapping between UI and world space, and small geometry helpers. Most
 * helpers read UICamera.mainCamera or Camera.main, so those cameras must exist when they run.
 */
using UnityEngine;

public static class CommonUI
{
	public static void addChild (this GameObject obj, GameObject child)
	{
		if (null == obj) {
			Debug.LogError ("CommonUI.addChild=> parent is null");
			return;
		}
		
		if (null == child) {
			Debug.LogError ("CommonUI.addChild=> child is null");
			return;
		}
		
		// Setting transform.parent keeps the world scale, which changes the local scale under a
		// scaled parent, so the saved local scale is put back afterwards.
		Vector3 locaScale = child.transform.localScale;
		child.transform.parent = obj.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localEulerAngles = Vector3.zero;
		child.transform.localScale = locaScale;
	}
	
	/// <summary>
	/// Hides by zero scale so the object stays active; showing resets scale to one, so any other
	/// scale set earlier is lost.
	/// </summary>
	public static void setVisible (this GameObject obj, bool val)
	{
		if (val) {
			obj.transform.localScale = Vector3.one;
		} else {
			obj.transform.localScale = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Turns press-scale and click sound off and tints gray when disabling, white when enabling;
	/// recursive mode tints every sprite and label below, otherwise only this object's sprite.
	/// </summary>
	public static void enableButton (this GameObject obj, bool ena, bool recursively = false)
	{
		UIButtonScale buttonScale = obj.GetComponent<UIButtonScale> ();
		if (buttonScale != null) {
			buttonScale.enabled = ena;
		}
		UIPlaySound playSound = obj.GetComponent<UIPlaySound> ();
		if (playSound != null) {
			playSound.enabled = ena;
		}
		if (recursively) {
			UISprite[] sprites = obj.GetComponentsInChildren<UISprite> ();
			if (sprites != null) {
				foreach (UISprite sprite in sprites) {
					if (ena) {
						sprite.color = Color.white;
					} else {
						sprite.color = Color.gray;
					}
				}
			}
			UILabel[] labels = obj.GetComponentsInChildren<UILabel> ();
			if (labels != null) {
				foreach (UILabel lab in labels) {
					if (ena) {
						lab.color = Color.white;
					} else {
						lab.color = Color.gray;
					}
				}
			}
		} else {
			UISprite sprite = obj.GetComponent<UISprite> ();
			if (sprite != null) {
				if (ena) {
					sprite.color = Color.white;
				} else {
					sprite.color = Color.gray;
				}
			}
		}
	}
	
	#region load object from AssetBundle
	
	public static GameObject loadPrefabFromAssetBundle (string subFolder, string prefabName)
	{
		// For example ("Effects", "OneCoinEffect") loads "bundles/Effects/Prefabs/OneCoinEffect"
		// from Resources, and the result is null if it is absent.
		string path = string.Format ("bundles/{0}/Prefabs/{1}", subFolder, prefabName);
		GameObject objPrefab = Resources.Load (path) as GameObject;
		if (objPrefab != null) {
			resetPrefabShader (objPrefab);
		}
		return objPrefab;
	}
	
	public static GameObject loadCharacterModelFromAssetBundle (int modelId, int color)
	{
		GameObject objPerfab = null;
		// Model 3 and color 2 give "bundles/Character/3/3Color2@Prefab", because {0} appears
		// twice.
		string path = string.Format ("bundles/Character/{0}/{0}Color{1}@Prefab", modelId, color); 
		objPerfab = Resources.Load (path) as GameObject;		
		if (objPerfab != null) {
			resetPrefabShader (objPerfab);
		}
		return objPerfab;
	}
	
	public static void resetPrefabShader (GameObject prefab)
	{
	}
	#endregion
	
	#region NGUI

	public static T createUI<T> (string prefabName = null, GameObject parent = null)
	{
		// With no name, the prefab is looked up by the component type's name, and default(T) is
		// returned if the prefab is missing.
		if (prefabName == null) {
			prefabName = typeof(T).Name;
		}
		GameObject objUI = createUI (prefabName, parent);
		if (null == objUI) {
			return default(T);
		}

		T ui = objUI.GetComponent<T> ();
		return ui;
	}
	
	// parent defaults to the UI camera
	public static GameObject createUI (string prefabName, GameObject parent = null)
	{
		string path = string.Format ("Prefab/UI/{0}", prefabName);
		GameObject prefabUI = Resources.Load (path) as GameObject;
		if (null == prefabUI) {
			return null;
		}
		
		if (null == parent) {
			parent = UICamera.mainCamera.gameObject;
		}
		GameObject objUI = NGUITools.AddChild (parent, prefabUI);
		return objUI;
	}
	
	#region label change
	
	public static void changeNumberTo (this UILabel label, long to, float duration, float preDly = 0)
	{
		// An existing LabelNumberChange on the label is reused, so repeated calls pass new targets
		// to the same component.
		LabelNumberChange scorer = NGUITools.AddMissingComponent<LabelNumberChange> (label.gameObject);
		scorer.startChange (to, duration, preDly);
	}
	#endregion
	
	public static Vector3 uiPosTo3dPos (Vector3 uiPos)
	{
		Vector3 screenPos = UICamera.mainCamera.WorldToScreenPoint (uiPos);
		// z is the distance in front of Camera.main, so the result lies 4 world units along the
		// view ray through the UI point.
		screenPos.z = 4;
		screenPos = Camera.main.ScreenToWorldPoint (screenPos);		
		return screenPos;
	}
	
	public static void changeLayer (this GameObject obj, int layer, bool recursively)
	{
		obj.layer = layer;
		if (recursively) {
			foreach (Transform child in obj.transform) {
				child.gameObject.changeLayer (layer, true);
			}
		}
	}	
	#region node lay ui
	
	public static void uiLayOnObj (GameObject ui, GameObject obj3d)
	{
		// OverlayPosition places the widget over the object's screen position, and z is then
		// zeroed to keep the widget on the UI plane.
		NGUIMath.OverlayPosition (ui.transform, obj3d.transform.position, Camera.main, UICamera.mainCamera);
		Vector3 pos = ui.transform.localPosition;
		pos.z = 0;
		ui.transform.localPosition = pos;
	}
	
	public static void uiFollowObj (GameObject ui, GameObject obj3d)
	{
		uiLayOnObj (ui, obj3d);
		UIFollowTarget follow = NGUITools.AddMissingComponent<UIFollowTarget> (ui);
		follow.target = obj3d.transform;
		follow.uiCamera = UICamera.mainCamera;
		follow.gameCamera = Camera.main;
	}
	
	public static bool isLastTouchHitAnything ()
	{
		// Anything selected other than NGUI's fallThrough object counts as a hit.
		if (UICamera.selectedObject != null && UICamera.selectedObject != UICamera.fallThrough) {
			return true;
		}
		return false;
	}
	
	#endregion
	
	public static Vector2 getUIRootSize ()
	{
		UIRoot root = UIRoot.list [0];
		if (root != null) {
			// Converts screen width into UI units at the root's active height: a 1920x1080 screen
			// with active height 720 gives a factor of 0.667 and a size of 1280x720.
			float pixelSizeAdjustment = (float)root.activeHeight / Screen.height;
			int width = Mathf.RoundToInt (Screen.width * pixelSizeAdjustment);
			int height = Mathf.RoundToInt (root.activeHeight);
			Vector2 rootSize = new Vector2 (width, height);
			return rootSize;
		}
		return Vector2.zero;
	}
	
	#endregion
	
	#region 只有在镜头内的对象才能操作
	
	public static bool isObjectInView (GameObject obj)
	{
		Vector3 pos = Camera.main.WorldToViewportPoint (obj.transform.position);
		// Viewport x and y between 0 and 1 are on screen, and a negative z means the object is
		// behind the camera.
		if (pos.x < 0 || pos.x > 1 || pos.y < 0 || pos.y > 1 || pos.z < 0) {

			return false;
		}
		
		return true;
	}
	#endregion
	
	//this version used to solve z in look at
	public static void xlookAt (this GameObject obj, Vector3 worldPos)
	{
		Vector3 pos = worldPos;
		obj.transform.LookAt (pos);
		// LookAt points local +Z at the target, and the -90 degree local Y turn then leaves local
		// +X pointing at it.
		obj.transform.Rotate (new Vector3 (0, -90, 0));
	}
	
	public static Vector3 get3rdPointWithY (Vector3 p1, Vector3 p2, float y, bool snip = false)
	{
		// Finds where the line through p1 and p2 reaches height y: p1 (0,0,0), p2 (2,4,6) and y 2
		// give t 0.5 and (1,2,3). snip rounds each axis.
		float x3rd = p1.x + (p2.x - p1.x) * (y - p1.y) / (p2.y - p1.y);
		float z3rd = p1.z + (p2.z - p1.z) * (y - p1.y) / (p2.y - p1.y);
		if (snip) {
			return new Vector3 (Mathf.RoundToInt (x3rd), Mathf.RoundToInt (y), Mathf.RoundToInt (z3rd));
		}
		return new Vector3 (x3rd, y, z3rd);
	}

}

// Stand-in for NGUI's helper classes NGUITools and NGUIMath.
using UnityEngine;

public static class NGUITools
{
	// Kept in PlayerPrefs under "Sound", as NGUI does.
	public static float soundVolume
	{
		get { return PlayerPrefs.GetFloat("Sound", 1f); }
		set { PlayerPrefs.SetFloat("Sound", value); }
	}

	// An empty child with identity local transform, on the parent's layer.
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("New Game Object");
		go.transform.SetParent(parent.transform, false);
		go.layer = parent.layer;
		return go;
	}

	// A copy of prefab under parent, named as the prefab, keeping its local transform values, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = parent != null ? Object.Instantiate(prefab, parent.transform) : Object.Instantiate(prefab);
		go.name = prefab.name;
		if (parent != null) go.layer = parent.layer;
		return go;
	}

	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}

	public static void DestroyChildren(Transform t)
	{
		while (t.childCount != 0) {
			Transform child = t.GetChild(0);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}

	// "RRGGBBAA" hex digits starting at offset.
	public static Color ParseColor(string text, int offset)
	{
		float[] v = new float[4];
		for (int i = 0; i < 4; ++i) v[i] = System.Convert.ToInt32(text.Substring(offset + i * 2, 2), 16) / 255f;
		return new Color(v[0], v[1], v[2], v[3]);
	}
}

public static class NGUIMath
{
	// Puts t where worldPos appears: its screen point under worldCam, turned into the world through uiCam; t keeps its z.
	public static void OverlayPosition(Transform t, Vector3 worldPos, Camera worldCam, Camera uiCam)
	{
		Vector3 s = worldCam.WorldToScreenPoint(worldPos);
		s.z = uiCam.WorldToScreenPoint(t.position).z;
		Vector3 p = uiCam.ScreenToWorldPoint(s);
		p.z = t.position.z;
		t.position = p;
	}
}

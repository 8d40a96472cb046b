// Stand-in for NGUI's moving UI: TweenAlpha, UIFollowTarget and HUDText.
using System.Collections.Generic;
using UnityEngine;

// Fades the UIRect on its object from `from` to `to` over duration seconds of game time while enabled, then disables itself.
public class TweenAlpha : MonoBehaviour
{
	public float from = 1f;
	public float to = 1f;
	public float duration = 1f;
	public float tweenFactor;

	public float value { get { return GetComponent<UIRect>().alpha; } set { GetComponent<UIRect>().alpha = value; } }

	public void ResetToBeginning()
	{
		tweenFactor = 0f;
		value = from;
	}

	public void PlayForward() { enabled = true; }

	void Update()
	{
		tweenFactor = duration > 0f ? Mathf.Clamp01(tweenFactor + Time.deltaTime / duration) : 1f;
		value = Mathf.Lerp(from, to, tweenFactor);
		if (tweenFactor >= 1f) enabled = false;
	}
}

// Keeps its object over the target each frame: the target's spot on the game camera's screen, seen through the UI camera.
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;

	void Update()
	{
		if (target != null && gameCamera != null && uiCamera != null) {
			NGUIMath.OverlayPosition(transform, target.position, gameCamera, uiCamera);
		}
	}
}

// Floating texts: each Add shows a child UILabel for stayDuration plus the fade time, then removes it.
public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public string text;
		public Color color;
		public float expires;
		public UILabel label;
	}

	public const float fadeTime = 3f;
	public List<Entry> entries = new List<Entry>();

	// A number shows with its sign ("+5", "-3"); zero shows nothing.
	public void Add(object obj, Color c, float stayDuration)
	{
		string text = obj as string;
		if (text == null) {
			float val = System.Convert.ToSingle(obj);
			if (val == 0f) return;
			text = (val < 0f ? "" : "+") + Mathf.RoundToInt(val);
		}
		Entry e = new Entry { text = text, color = c, expires = Time.time + stayDuration + fadeTime };
		e.label = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
		e.label.text = text;
		e.label.color = c;
		entries.Add(e);
	}

	void Update()
	{
		for (int i = entries.Count - 1; i >= 0; --i) {
			if (entries[i].expires > Time.time) continue;
			if (entries[i].label != null) Destroy(entries[i].label.gameObject);
			entries.RemoveAt(i);
		}
	}
}

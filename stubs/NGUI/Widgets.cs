// Stand-in for NGUI's widgets and roots: UIRect, UIWidget, UISprite, UILabel, UIPanel, UIRoot.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	public Vector2 localSize { get { return new Vector2(width, height); } }

	// Centre of the widget's rectangle in its own space: (0,0) for a centred pivot.
	public Vector3 localCenter
	{
		get {
			int p = (int)pivot;
			float px = p % 3 * 0.5f, py = 1f - p / 3 * 0.5f;
			return new Vector3((0.5f - px) * width, (0.5f - py) * height, 0f);
		}
	}
}

public class UISprite : UIWidget
{
	float mFill = 1f;

	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	// Clip rectangle: x, y = centre, z, w = size, in the panel's space; clipOffset moves it.
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 1280f, 720f);
	public Vector2 clipOffset;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	// Bottom-left, top-left, top-right, bottom-right of the clip rectangle, in world space.
	public Vector3[] worldCorners
	{
		get {
			float x0 = clipOffset.x + baseClipRegion.x - 0.5f * baseClipRegion.z;
			float y0 = clipOffset.y + baseClipRegion.y - 0.5f * baseClipRegion.w;
			float x1 = x0 + baseClipRegion.z, y1 = y0 + baseClipRegion.w;
			return new Vector3[] {
				transform.TransformPoint(new Vector3(x0, y0, 0f)), transform.TransformPoint(new Vector3(x0, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y1, 0f)), transform.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	public int manualHeight = 720;

	static UIRoot() { Engine.onReset.Add(() => list.Clear()); }

	public int activeHeight { get { return manualHeight; } }

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }
}

// Stand-in for NGUI's event side: UIEventListener, EventDelegate, UIToggle, UIButtonScale, UIPlaySound, and UIInput (the host's clicks and presses).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

// Delivers NGUI's input events as its UICamera would: only to active objects; press sets selectedObject.
public static class UIInput
{
	public static void press(GameObject go, bool pressed)
	{
		if (!go.activeInHierarchy) return;
		if (pressed) UICamera.selectedObject = go;
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener != null && listener.onPress != null) listener.onPress(go, pressed);
	}

	public static void click(GameObject go)
	{
		if (!go.activeInHierarchy) return;
		UICamera.selectedObject = go;
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null && toggle.enabled) toggle.value = !toggle.value;
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener != null && listener.onClick != null) listener.onClick(go);
	}
}

// A callback, or a target component and the name of its parameterless method (called by reflection).
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute()
	{
		if (mCallback != null) {
			mCallback();
		} else if (target != null) {
			target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Invoke(target, null);
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive;

	// Setting a new value runs onChange once, with current set to this toggle.
	public bool value
	{
		get { return mIsActive; }
		set {
			if (mIsActive == value) return;
			mIsActive = value;
			if (current != null) return;
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIPlaySound : MonoBehaviour
{
}

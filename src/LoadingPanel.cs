using UnityEngine;

/// <summary>
/// Blocking wait panel under the first UIRoot; it shows after a delay and removes itself after
/// maxTime.
/// </summary>
public class LoadingPanel : MonoBehaviour {

	public static LoadingPanel current;

	private float _maxTime;
	private float _delay;
	private float _elapsedTime;

	public static void show(float maxTime, float delay)
	{
		if (null == current) {
			GameObject parent = UIRoot.list.Count > 0 ? UIRoot.list[0].gameObject : null;
			current = CommonUI.createUI<LoadingPanel>("LoadingPanel", parent);
			if (null == current) {
				return;
			}
		}
		current._maxTime = maxTime;
		current._delay = delay;
		current._elapsedTime = 0f;
		// Hidden until the delay passes, so a quick answer never flashes the panel.
		current.gameObject.setVisible(delay <= 0f);
	}

	public static void remove()
	{
		if (null != current) {
			Destroy(current.gameObject);
			current = null;
		}
	}

	void Update()
	{
		_elapsedTime += Time.deltaTime;
		if (_elapsedTime >= _delay) {
			gameObject.setVisible(true);
		}
		if (_elapsedTime >= _maxTime) {
			remove();
		}
	}

	protected void OnDestroy()
	{
		if (current == this) {
			current = null;
		}
	}
}

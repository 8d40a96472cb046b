using UnityEngine;

/// <summary>
/// Counts a UILabel from the number it shows to a new one over a duration, after a delay.
/// </summary>
public class LabelNumberChange : MonoBehaviour {

	private UILabel _label;
	private long _from;
	private long _to;
	private float _duration;
	private float _preDelay;
	private float _elapsedTime;
	private bool _changing = false;

	public void startChange(long to, float duration, float preDelay)
	{
		_label = GetComponent<UILabel>();
		// A change started midway counts on from the number shown now.
		if (!long.TryParse(_label.text, out _from)) {
			_from = 0;
		}
		_to = to;
		_duration = duration;
		_preDelay = preDelay;
		_elapsedTime = 0f;
		_changing = true;
		if (duration <= 0f && preDelay <= 0f) {
			finish();
		}
	}

	void Update()
	{
		if (!_changing) {
			return;
		}
		if (_preDelay > 0f) {
			_preDelay -= Time.deltaTime;
			return;
		}
		_elapsedTime += Time.deltaTime;
		if (_elapsedTime >= _duration) {
			finish();
			return;
		}
		long val = _from + (long)((_to - _from) * (double)(_elapsedTime / _duration));
		_label.text = val.ToString();
	}

	private void finish()
	{
		_label.text = _to.ToString();
		_changing = false;
	}
}

/*
 * Animates a UISprite's fillAmount from srcPercent to dstPercent over duration, shaped by an
 * AnimationCurve, then runs a completion. startProgress sets the range, resets the elapsed time
 * and fetches the sprite that Update writes to.
 */
using System;
using UnityEngine;

public class RadialProgress : MonoBehaviour
{
	public float srcPercent;
	public float dstPercent = 1f;
	public float duration = 3f;
	public AnimationCurve curve;
	public Action completion;

	public bool isActing = true;
	UISprite _sprite;

	float _delta;
	float _elaspedTime;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isActing)
		{
			if (duration <= 0f)
			{
				_sprite.fillAmount = dstPercent;
				isActing = false;
				if(null!=completion)
				{
					completion();
				}
			}
			else
			{
				// Worked example: going from 0.2 to 0.8 over 2 seconds with a linear 0-to-1 curve,
				// after 1 second ratio is 0.5 and the fill is 0.2 + 0.5 * 0.6 = 0.5.
				float ratio = _elaspedTime / duration;
				if (ratio > 1f)
				{
					ratio = 1f;
				}

				float increase = curve.Evaluate(ratio);
				if (increase > 1f)
				{
					increase = 1f;
				}
				_sprite.fillAmount = srcPercent + increase * _delta;
				_elaspedTime += Time.deltaTime;

				// The animation ends only when the fill reaches dstPercent, which needs the curve
				// to reach 1 at some ratio.
				if (Mathf.Approximately(_sprite.fillAmount, dstPercent))
				{
					_sprite.fillAmount = dstPercent;
					isActing = false;
					if(null!=completion)
					{
						completion();
					}
				}
			}
		}
	}

	protected void OnEnable()
	{
	}

	public void startProgress(float src, float dst, float duration, Action completion)
	{
		srcPercent = src;
		dstPercent = dst;
		this.duration = duration;
		this.completion = completion;

		_delta = dst - src;
		_sprite = GetComponent<UISprite>();
		_elaspedTime = 0f;

		isActing = true;
	}
}

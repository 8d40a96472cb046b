/*
 * Keeps one fade panel under the first UI root. show creates the panel on demand and sets its mask
 * fully dark or fully clear. fadeIn and fadeOut tween the alpha between 0 and 1, and remove
 * destroys the panel and clears current.
 */
using UnityEngine;

public class SceneFadePanel : MonoBehaviour
{
	static public SceneFadePanel current;
	public UISprite darkMask;
    public TweenAlpha tweenFade;

	static public void show(bool dark)
	{
		if (null == current)
		{
			current = CommonUI.createUI<SceneFadePanel>("SceneFadePanel", UIRoot.list[0].gameObject);
		}

		if (dark)
		{
			current.darkMask.alpha = 1f;
		}
		else
		{
			current.darkMask.alpha = 0f;
		}
	}

	static public void remove()
	{
		if (null != current)
		{
			current.removeSelf();
			current = null;
		}
	}

	void Start()
	{
	}
	
	void Update()
	{
	}

	public void fadeIn()
	{		
        tweenFade.enabled = true;
        tweenFade.from = 0f;
        tweenFade.to = 1f;
        // Resetting first makes each fade restart from its from value, even if a previous fade was
        // partway through.
        tweenFade.ResetToBeginning();
        tweenFade.PlayForward();
	}

	public void fadeOut()
	{		
        tweenFade.enabled = true;
        tweenFade.from = 1f;
        tweenFade.to = 0f;
        tweenFade.ResetToBeginning();
        tweenFade.PlayForward();
	}

	public void removeSelf()
	{
		DestroyObject (gameObject);
	}
}

/*
 * Floating head-up display for a character. It has an HP bar shown briefly on each change, and
 * pop-up HUDText lines for damage, misses, crits, experience, heals and dropped cubes. Awake hides
 * the bar and the optional labels; setHpPercent reveals the bar and hides it again after a delay.
 */
using System;
using UnityEngine;

public class PlayerNameBoard : MonoBehaviour {

	public UILabel playerNameLabel;
	public UILabel guildNameLabel;
	public UILabel levelLabel;
	public UISprite bossRankIcon;
	public UISprite levelIcon;
	public UISprite hpBar;
	public UISprite hpBarBg;
	public HUDText normalHudText; // damage
	public HUDText criticalHudText;
	public HUDText npcNormalHudText;
	public HUDText expHudText;
	public HUDText cubeHudText;

	protected void Awake()
	{
		hpBarBg.enabled = false;
		hpBar.enabled = false;
		bossRankIcon.enabled = false;
		levelLabel.enabled = false;
		guildNameLabel.enabled = false;
		levelIcon.enabled = false;
	}

	void Start()
	{
	}

	void Update()
	{
	}

	public void setHpPercent(float percent, float duration = 1f, float delay = 1f, Action completion = null)
	{
		hpBarBg.enabled = true;
		hpBar.enabled = true;
		if (duration > 0f)
		{
			// Expects a RadialProgress on the hpBar object, which animates fillAmount from the
			// current fill to percent.
			RadialProgress processBar = hpBar.GetComponent<RadialProgress> ();
			processBar.startProgress (hpBar.fillAmount, percent, duration, () => {
				// The delay counts from the end of the fill animation, so a 1-second fill with
				// delay 1 hides the bar 2 seconds after the call.
				Utils.runAfterDelay (() => {
					// Unity's overloaded null check is true once the board is destroyed, so the
					// delayed action then does nothing and skips the completion.
					if (null == this){
						return;
					}
					hpBarBg.enabled = false;
					hpBar.enabled = false;

					if (null!=completion)
					{
						completion();
					}
				}, delay);
			});
		}
		else
		{
			hpBar.fillAmount = percent;
			Utils.runAfterDelay (() => {
				if(null==this){
					return;
				}
				hpBarBg.enabled = false;
				hpBar.enabled = false;

				if(null!=completion)
				{
					completion();
				}
			}, delay);
		}
	}

	public void showDamageByPlayer(long damage, bool miss, bool critical)
	{
		if(miss)
		{
			normalHudText.Add ("miss", Color.white,0);
		}
		else
		{
			if (critical)
			{
				string str = string.Format("critical\n\n{0}", damage);
				criticalHudText.Add (str, Color.white,0);
			}
			else
			{		
				normalHudText.Add (damage.ToString (), Color.white,0);
			}
		}
	}

	public void showDamageByNpc(long damage, bool miss, bool critical)
	{
		if(miss)
		{
			// Misses from NPC damage use the normal damage text, not the NPC one.
			normalHudText.Add ("miss", Color.white,0);
		}
		else
		{
			npcNormalHudText.Add (damage.ToString (), Color.white,0);
		}
	}

	public void showCritical()
	{
		string str = "critical";
		criticalHudText.Add (str, Color.white,0);
	}

	public void showExpGain(int exp)
	{
		string str = string.Format("Exp +{0}", exp);
		expHudText.Add (str, Color.white,0);
	}

	public void showHeal(int healHp)
	{
		string str = string.Format("+{0}",healHp);
		expHudText.Add (str, Color.white,0);
	}

	public void showDropCube(int cube)
	{
		cubeHudText.Add (cube, Color.white,0);
	}
}

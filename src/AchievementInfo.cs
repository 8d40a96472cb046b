/*
 * Tracks one achievement's current value against its goal, gives a percentage clamped to 0–100,
 * and reports the record to the game center controller once the goal is reached.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementInfo
{
	public AchievementInfo ()
	{		
	}
	public AchievementInfo (string id, int goal)
	{
		this.id = id;
		this.goal = goal;
	}
	
	public string id;
	public int goal;
	public int data;
	public bool completed;

	public float progress {
		get {
			if (goal > 0) {
				// Data 30 with goal 40 gives 75.
				float val = 100f * data / goal;
				val = Mathf.Clamp (val, 0, 100);
				return val;
			}
			return 0;
		}
	}
	
	public void refresh (int dataNew)
	{
		if (completed) {
			return;
		}	
		
		data = dataNew;
		Debug.LogFormat ("achieve id:{0}, data:{1}", id, data);
		if (data >= goal) {
			//reprot achievement
			GameCenterController.current.reportAchievement (this);
		}
	}
}

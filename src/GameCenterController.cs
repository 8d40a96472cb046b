/*
 * Connects to the platform social service through Unity's Social API for leaderboards and
 * achievements, but only when isValid accepts AppDelegate's publisher. Start authenticates, waits
 * until the local user is authenticated and then fills achievementList, merging the service's
 * achievement records with a local table of goals. The report methods each recheck isValid and
 * authentication before calling Social. reportAchievement writes the callback's result back into
 * the AchievementInfo it was given.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;


using System.Collections.Generic;

/// <summary>
/// Game center controller.
/// </summary>
public class GameCenterController : MonoBehaviour
{
	public static GameCenterController	current	= null;

	/// <summary>
	/// Filled asynchronously by loadAchievements: first the entries the service returned, then the
	/// local goals the service did not return.
	/// </summary>
	public List<AchievementInfo>		achievementList = new List<AchievementInfo>();

	public
	GameCenterController() {

	}

	//	Awake
	protected
	void	Awake() {
		current						= this;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	/// <returns>The start.</returns>
	private
	IEnumerator Start()
	{
		if(isValid())
		{
			Social.localUser.Authenticate(didAuthenticate);
			// If authentication never succeeds, the coroutine stays suspended here and
			// achievements are not loaded.
			yield return new WaitUntil(()=>Social.localUser.authenticated);

			Debug.Log("Start:GameCenter authenticate success!");

			loadAchievements();
		}
	}
	
	//	Update is called once per frame
	void	Update () {
		
	}

	protected
	void	OnDestroy() {
		// Clears current so that callers see null once this object is destroyed.
		current						= null;
	}

	public static
	bool	isValid() {
		bool	ret				= false;

		// With getPublisher as shown, only the iPhone player yields true; Android maps to
		// androidTaptap, which falls to default.
		switch(AppDelegate.current.getPublisher())
		{
		case AppDelegate.kPublisher.iOSAppStore:
		case AppDelegate.kPublisher.androidGooglePlay:
			{
				ret				= true;
				break;
			}
		default:
			{
				ret				= false;
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// Didauthenticate the specified success.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	private
	void	didAuthenticate(bool success) {
		if (success)
		{

		}
		else
		{
		}
	}

	/// <summary>
	/// Reports the best time.
	/// </summary>
	/// <param name="bestTime">Best time.</param>
	public
	void	reportBestTime(int bestTime)
	{
		if(!isValid())
		{
			return;
		}

		if(!Social.localUser.authenticated)
		{
			return;
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Each platform reports the same score under its own leaderboard id.
			Social.ReportScore(bestTime,"survive",didReportBestTime);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			Social.ReportScore(bestTime,"CgkIlbbtpvcbEAIQAQ",didReportBestTime);
		}
	}

	private
	void	didReportBestTime(bool success) {
		if (success)
		{

		}
		else
		{
		}
	}

    public void reportHighCombo(int highCombo)
    {
        if (!isValid())
        {
            return;
        }

        if (!Social.localUser.authenticated)
        {
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
        }
    }

    private void didReportHighCombo(bool success)
    {
        if (success)
        {

        }
        else
        {
        }
    }

    /// <summary>
    /// Shows the leader board.
    /// </summary>
    public
	void	showLeaderBoard()
	{
		// Calls Social directly, without the isValid or authentication checks used by the report
		// methods.
		Social.ShowLeaderboardUI(); 
	}

	/// <summary>
	/// Shows the achievement board.
	/// </summary>
	public
	void	showAchievementBoard()
	{
		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// Loads the achievements.
	/// </summary>
	void	loadAchievements()
	{
		// Local goals keyed by achievement id. Entries matched by a returned achievement are
		// removed, so the later loop adds only the rest; for example, if only the first key is
		// returned, the second is added with goal 300.
		Dictionary<string, int> achievementDict	= new Dictionary<string, int>
		{
			{"CgkIlbbtpvcbEAIQAw", 100},
			{"CgkIlbbtpvcbEAIQBA", 300},
		};

		Social.LoadAchievements((IAchievement[] achievements) => {
			// Returning here skips the fallback loop as well, so achievementList gets no entries.
			if(null == achievements)
			{
				return;
			}
			
			Debug.Log("Active achievement number = " + achievements.Length);
			
			if(achievements.Length > 0) {
				string tempStr	= "My achievements:\n";
				
				foreach (IAchievement achievement in achievements) {
					tempStr		+= "\t"+
						achievement.id+" "+
						achievement.percentCompleted+" "+
						achievement.completed+" "+
						achievement.lastReportedDate+"\n";

					AchievementInfo info		= new AchievementInfo();
					info.id		= achievement.id;
					info.completed	= achievement.completed;
					// Every achievement's data is set to the same kill total.
					info.data	= UserData.current.totalKill;

					// When the id has no local goal, TryGetValue leaves goal at its default of 0.
					if(achievementDict.TryGetValue(info.id, out info.goal))
					{
						achievementDict.Remove(info.id);
					}

					achievementList.Add(info);
				};
				
				Debug.Log(tempStr);
			}

			//	补齐
			foreach(KeyValuePair<string,int> entry in achievementDict)
			{
				AchievementInfo info			= new AchievementInfo(entry.Key, entry.Value);
				achievementList.Add(info);
			}

			Debug.Log("Total achievement number = " + achievementList.Count);
		});
	}

	/// <summary>
	/// Reports the achievement.
	/// </summary>
	/// <param name="achievement">Achievement.</param>
	public
	void	reportAchievement(AchievementInfo achievement)
	{
		if (!isValid())
		{
			return;
		}

		if (string.IsNullOrEmpty(achievement.id))
		{
			return;
		}

		if (!Social.localUser.authenticated)
		{
			return;
		}

		// completed is set from the report's success, not from whether progress reached full
		// completion.
		Social.ReportProgress(achievement.id, achievement.progress, (bool success) => {
			achievement.completed	= success;
			Debug.LogFormat("achieve id:{0} report success:{1}",achievement.id,success);
		});
	}
}

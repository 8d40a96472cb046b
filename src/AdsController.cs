/*
 * Shows rewarded video ads through one of two ad SDKs, chosen by the publisher that AppDelegate
 * reports, and turns each ad's outcome into a success or failure callback. Awake publishes the
 * instance in the static current field, and Start initialises the SDK that fits the publisher.
 * playAds stores the caller's two callbacks and then hands off to the show routine for that SDK.
 * Both SDKs' result handlers end in runSuccessCallback or runFailureCallback, which call the
 * stored delegate and clear it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before the component wakes and after it
	/// is destroyed.
	/// </summary>
	static public AdsController current;
	public string gameId;
	public bool enableTestMode = true;

    /// <summary>
    /// Held from playAds until the SDK reports a result. The callback that runs is cleared, and the
    /// other stays until the next playAds overwrites it.
    /// </summary>
    private AdsCallback successCallback;
    private AdsCallback failureCallback;

    public delegate void AdsCallback();

    public enum kRewardType
    {
        revive = 0,
        coin,
    }

	protected void Awake()
	{
		current = this;
	}

	void Start()
	{
		switch (AppDelegate.current.getPublisher())
		{
		case AppDelegate.kPublisher.editor:
		case AppDelegate.kPublisher.iOSAppStore:
			{
				gameId = "YOUR_UNITY_ADS_GAME_ID_IOS";
				// Unity Ads is only initialised where it reports support. Elsewhere playUnityAds
				// finds it uninitialised and only logs.
				if (Advertisement.isSupported)
				{
					Advertisement.Initialize(gameId, enableTestMode);
				}
				break;
			}
			
		case AppDelegate.kPublisher.androidGooglePlay:
			{
				gameId = "YOUR_UNITY_ADS_GAME_ID_ANDROID";
				if (Advertisement.isSupported)
				{
					Advertisement.Initialize(gameId, enableTestMode);
				}
				break;
			}

        case AppDelegate.kPublisher.androidTaptap:
            {
                Vungle.init("YOUR_VUNGLE_APP_ID", string.Empty, string.Empty);
                // Subscribed once in Start, this handler forwards the end of any Vungle ad to
                // whichever callbacks playAds stored last.
                Vungle.onAdFinishedEvent += (AdFinishedEventArgs args) =>
                {
                    if (args.IsCompletedView)
                    {
                        runSuccessCallback();
                    }
                    else
                    {
                        runFailureCallback();
                    }
                };
                break;
            }

        default:
			break;
		}
	}

    protected void OnDestroy()
    {
        current = null;
    }

    public void playAds(kRewardType type, AdsCallback success, AdsCallback failure)
    {
        successCallback = success;
        failureCallback = failure;

        // For publishers not listed here, which Start also leaves uninitialised, no ad is shown
        // and neither callback is called.
        switch (AppDelegate.current.getPublisher())
        {
            case AppDelegate.kPublisher.editor:
            case AppDelegate.kPublisher.iOSAppStore:
            case AppDelegate.kPublisher.androidGooglePlay:
                playUnityAds(type, success, failure);
                break;
            case AppDelegate.kPublisher.androidTaptap:
                playVungleAds(type, success, failure);
                break;
        }
	}

	void playUnityAds(kRewardType type, AdsCallback success, AdsCallback failure)
	{
		// When no ad is ready, neither callback runs, so the caller gets no answer to this
		// request.
		if(Advertisement.isInitialized && Advertisement.IsReady("rewardedVideo"))
		{		
			ShowOptions showOptions = new ShowOptions();

			// Skipped and Failed results both count as failure; only a fully watched ad runs the
			// success callback.
			showOptions.resultCallback = (ShowResult result) => {
				if(result == ShowResult.Finished)
				{
                    runSuccessCallback();
				}
				else
				{
                    runFailureCallback();
				}
			};

			Advertisement.Show("rewardedVideo", showOptions);
		}
		else
		{
			Debug.Log("ad not ready");
		}
	}

    void playVungleAds(kRewardType type, AdsCallback success, AdsCallback failure)
    {
        string alertTitle = string.Empty;
        string alertText = string.Empty;
        switch (type)
        {
            case kRewardType.revive:
                alertTitle = "免费复活";
                alertText = "如果您此时退出广告，将无法获得复活";
                break;
            case kRewardType.coin:
                alertTitle = "免费金币";
                alertText = "如果您此时退出广告，将无法获得金币";
                break;
        }
        // The ad is marked incentivized, with alert texts chosen by reward type. A type not in the
        // switch leaves the title and text empty. The outcome arrives through the
        // onAdFinishedEvent handler set in Start.
        Dictionary<string,object> extra = new Dictionary<string, object> {{"incentivized", true}, {"alertTitle", alertTitle}, {"alertText", alertText}, {"closeText", "残忍退出"}, {"continueText", "继续观看"}};
        Vungle.playAdWithOptions(extra);
    }

    private void runSuccessCallback()
    {
        if(successCallback != null)
        {
            successCallback();
		    successCallback = null;
        }
    }

    private void runFailureCallback()
    {
        if(failureCallback != null)
        {
            failureCallback();
		    failureCallback = null;
        }
    }
}

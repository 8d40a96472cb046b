/*
 * Shows the round's time and score, stores new records in UserData, serializes it once in Start
 * and reports the time to GameCenterController. Buttons are wired in Awake: retry restarts the
 * round and destroys this panel, menu swaps to the menu scene, the ad button grants a one-time
 * coin reward and rate opens a store page.
 */
using UnityEngine;

public class GameOverPanel : MonoBehaviour {

    public UILabel timeLabel;
    public UILabel scoreLabel;
    public UILabel bestLabel;
    public UILabel adsLabel;
    public GameObject retryBtn;
    public GameObject menuBtn;
    public GameObject adBtn;
    public GameObject rateBtn;

    private bool alreadyWatchAds = false;
    private const int adsRewardCoin = 50;

    protected void Awake()
    {
        UIEventListener.Get (retryBtn).onClick = didPressRetryBtn;
        UIEventListener.Get (menuBtn).onClick = didPressMenuBtn;
        UIEventListener.Get (adBtn).onClick = didPressAdBtn;
        UIEventListener.Get (rateBtn).onClick = didPressRateBtn;
        // Hidden until Start finds a new high score.
        bestLabel.gameObject.SetActive (false);
    }

    // Use this for initialization
    void Start () {
        int time = MainSceneController.current.gameTime;
        int score = MainSceneController.current.score;
        timeLabel.text = time.ToString ();
        scoreLabel.text = string.Format ("score:{0}", score);
        UserData userData = UserData.current;
        // Strictly greater: tying the record shows no best label.
        if (score > userData.highScore) {
            bestLabel.gameObject.SetActive (true);
            userData.highScore = score;
        }
        if (time > userData.bestTime) {
            userData.bestTime = time;
        }
        // Reported on every game over, record or not.
        GameCenterController.current.reportBestTime(time);
        userData.serialize ();
    }
    
    // Update is called once per frame
    void Update () {
    
    }

    private void didPressRetryBtn(GameObject btn)
    {
        MainSceneController.current.gameStart ();
        Destroy (gameObject);
    }

    private void didPressMenuBtn(GameObject btn)
    {
        Director.replaceScene ("MenuScene");
    }

    private void didPressAdBtn(GameObject btn)
    {
        if (alreadyWatchAds)
            return;
        // The reward callback adds 50 coins, refreshes the coin display and locks the button; the
        // second callback is empty, so the button stays usable in that case.
        AdsController.current.playAds(AdsController.kRewardType.coin, ()=> {
            UserData.current.coin += adsRewardCoin;
            MoneyNode.refresh();
            disableAdBtn();
        },()=> {
    
        });
    }

    private void didPressRateBtn(GameObject btn)
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.elronia.pixelzombie");
    }

    /// <summary>
    /// alreadyWatchAds makes later presses return early. The second UILocalize under the button, if
    /// present, is enabled, and the press scale and click sound are switched off.
    /// </summary>
    private void disableAdBtn()
    {
        alreadyWatchAds = true;
        UILocalize[] localize = adBtn.GetComponentsInChildren<UILocalize>();
        if (localize.Length > 1) {
            localize [1].enabled = true;
        }
        UIButtonScale scale = adBtn.GetComponent<UIButtonScale> ();
        scale.enabled = false;
        UIPlaySound playSound = adBtn.GetComponent<UIPlaySound> ();
        playSound.enabled = false;
    }
}

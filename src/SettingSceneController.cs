/*
 * Controls the settings screen. Awake wires the button handlers, Start copies the stored
 * sensitivity and sound values into the label and toggle, and every change is written straight
 * through Setting. PlayerPrefs are flushed to disk when the scene object is destroyed. The add and
 * reduce buttons keep sensitivity within 1 to 6.
 */
using UnityEngine;

public class SettingSceneController : MonoBehaviour 
{
	public GameObject senAddBtn;
	public GameObject senReduceBtn;
	public GameObject backBtn;
	public GameObject restoreBtn;
	
	public UIToggle soundToggle;
	public UILabel sensitivityLabel;
	
	/// <summary>
	/// Serialized so the current values show in the inspector. They are overwritten from Setting in
	/// Start.
	/// </summary>
	[SerializeField]
	int sensitivity;
	
	[SerializeField]
	bool soundEnable;
	
	const int senMin = 1;
	const int senMax = 6;
	
	protected void Awake()
	{
		UIEventListener.Get(senAddBtn).onClick = didPressSenAddBtn;
		UIEventListener.Get(senReduceBtn).onClick = didPressSenReduceBtn;
		UIEventListener.Get(backBtn).onClick = didPressBackBtn;
		UIEventListener.Get(restoreBtn).onClick = didPressRestoreBtn;
		
		// The restore button is visible only when the current publisher is iOSAppStore.
		restoreBtn.SetActive(AppDelegate.kPublisher.iOSAppStore == AppDelegate.current.getPublisher());
	}
	
	// Use this for initialization
	void Start () 
	{
		sensitivity = Setting.getSensitivity();
		sensitivityLabel.text = sensitivity.ToString();
		
		soundEnable = Setting.isSoundEnable();
		soundToggle.value = soundEnable;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	protected void OnDestroy() {
		// Setting only calls PlayerPrefs.SetInt, so this flush is what writes the values to disk
		// when the screen closes.
		PlayerPrefs.Save();
	}
	
	public void onSoundToggleChange()
	{
		soundEnable = soundToggle.value;
		Setting.setSoundEnable(soundEnable);
	}
	
	private void didPressSenAddBtn(GameObject btn) 
	{
		// At 6 the press does nothing. A stored value outside 1 to 6 is shown as it is and can
		// only step back toward the range.
		if(sensitivity < SettingSceneController.senMax) {
			++sensitivity;
			sensitivityLabel.text = sensitivity.ToString();
			Setting.setSensitivity(sensitivity);
		}
	}
	
	private void didPressSenReduceBtn(GameObject btn)
	{
		if(sensitivity > SettingSceneController.senMin) {
			--sensitivity;
			sensitivityLabel.text = sensitivity.ToString();
			Setting.setSensitivity(sensitivity);
		}
	}
	
	private void didPressBackBtn(GameObject btn) 
	{
		// Leaves the screen by popping the scene by name. Values are persisted in OnDestroy.
		Director.popScene("SettingScene");
	}
	
	private void didPressRestoreBtn(GameObject btn)
	{
		IapController.current.RestorePurchases();
	}
}

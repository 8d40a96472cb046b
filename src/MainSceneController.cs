/*
 * Holds the round state and drives one round from gameStart to gameOver. gameStart clears enemies
 * and buffs, reloads the gun with the profile's chosen gun, and starts every spawn point and a
 * one-second clock coroutine. gameOver stops fire, spawning and the clock, then opens the
 * game-over panel. Other scripts reach the controller through current to add score, charge the
 * skill and flash the hit marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the round: enemies spawn at the points and walk to the base, the player shoots them from
/// the base, and the round ends when the base falls.
/// </summary>
public class MainSceneController : MonoBehaviour {

	/// <summary>
	/// Set in Awake, and cleared in OnDestroy only if it still points here.
	/// </summary>
	public static MainSceneController current;

	public FirstPersonCamera gameCamera;
	public MyBase myBase;
	public Gun gun;
	public Transform bulletOrigin;
	public GameObject bulletCacheNode;
	public GameObject bulletPrefab;
	public GameObject enemyNode;
	public List<EnemyPoint> enemyPoints = new List<EnemyPoint>();

	public GameObject fireBtn;
	public GameObject skillBtn;
	public UISprite skillBar;
	public GameObject hitMarker;
	public UILabel timeLabel;
	public UILabel scoreLabel;

	public List<Buff> buffList = new List<Buff>();
	public bool isGaming = false;
	public int gameTime;
	public int score;
	public float skillCharge;	//0..1, full casts the skill

	private Coroutine timeTask;
	private Coroutine hitMarkerTask;

	protected void Awake()
	{
		current = this;
		// Fire starts on press and stops on release; the skill reacts to a click.
		UIEventListener.Get(fireBtn).onPress = didPressFireBtn;
		UIEventListener.Get(skillBtn).onClick = didPressSkillBtn;
	}

	// Use this for initialization
	void Start () {
		gameStart();
	}

	protected void OnDestroy()
	{
		if (current == this) {
			current = null;
		}
	}

	public void gameStart()
	{
		NGUITools.DestroyChildren(enemyNode.transform);
		// A copy is looped over, so the loop survives if removeSelf changes buffList.
		foreach (Buff buff in buffList.ToArray()) {
			buff.removeSelf();
		}
		buffList.Clear();
		score = 0;
		gameTime = 0;
		skillCharge = 0;
		myBase.hp = myBase.hpMax;
		isGaming = true;

		gun.stopFire();
		gun.reload(UserData.current.gunInUse);
		foreach (EnemyPoint point in enemyPoints) {
			point.startSpawn();
		}
		// The previous clock is stopped first; otherwise a restarted round would have two
		// coroutines adding seconds.
		if (null != timeTask) {
			StopCoroutine(timeTask);
		}
		timeTask = StartCoroutine(doTimeTask());

		if (null != hitMarker) {
			hitMarker.SetActive(false);
		}
		refreshLabels();
		refreshSkillBar();
		Debug.Log("game start");
	}

	public void gameOver()
	{
		// Only the first call ends the round; later calls return here.
		if (!isGaming) {
			return;
		}
		isGaming = false;
		gun.stopFire();
		foreach (EnemyPoint point in enemyPoints) {
			point.stopSpawn();
		}
		if (null != timeTask) {
			StopCoroutine(timeTask);
			timeTask = null;
		}
		Debug.Log(string.Format("game over, time {0}, score {1}", gameTime, score));
		CommonUI.createUI<GameOverPanel>();
	}

	public void addScore(int val)
	{
		score += val;
		refreshLabels();
	}

	public void chargeSkill(float val)
	{
		if (!isGaming) {
			return;
		}
		// Kept within 0..1, so 0.9 plus 0.25 gives 1.
		skillCharge = Mathf.Clamp01(skillCharge + val);
		refreshSkillBar();
	}

	public void showAimStartHit()
	{
		if (null == hitMarker) {
			return;
		}
		// Restarting drops the older timer, so it can't hide a marker that was just shown.
		if (null != hitMarkerTask) {
			StopCoroutine(hitMarkerTask);
		}
		hitMarkerTask = StartCoroutine(doHitMarkerTask());
	}

	private void didPressFireBtn(GameObject btn, bool pressed)
	{
		// No fire before the gun is loaded or after the round.
		if (pressed && isGaming && null != gun.gunInfo) {
			gun.startFire();
		} else {
			gun.stopFire();
		}
	}

	private void didPressSkillBtn(GameObject btn)
	{
		if (!isGaming || skillCharge < 1f) {
			return;
		}
		gun.castSkill();
		skillCharge = 0;
		refreshSkillBar();
	}

	private void refreshLabels()
	{
		if (null != timeLabel) {
			timeLabel.text = gameTime.ToString();
		}
		if (null != scoreLabel) {
			scoreLabel.text = string.Format("score:{0}", score);
		}
	}

	private void refreshSkillBar()
	{
		if (null != skillBar) {
			skillBar.fillAmount = skillCharge;
		}
	}

	private IEnumerator doTimeTask()
	{
		while (isGaming) {
			yield return new WaitForSeconds(1f);
			// Checked again after the wait, so no second is counted once the round has ended.
			if (!isGaming) {
				break;
			}
			gameTime++;
			refreshLabels();
		}
	}

	private IEnumerator doHitMarkerTask()
	{
		hitMarker.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		hitMarker.SetActive(false);
	}
}

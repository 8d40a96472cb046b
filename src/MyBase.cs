using UnityEngine;

/// <summary>
/// The defence tower the player stands on; the round is over when its hp runs out.
/// </summary>
public class MyBase : Tower
{
	public int hp;
	public int hpMax;

	public void hurt(int damage, Enemy attacker)
	{
		MainSceneController sceneController = MainSceneController.current;
		if (!sceneController.isGaming || hp <= 0) {
			return;
		}
		hp = Mathf.Max(hp - damage, 0);
		Debug.Log(string.Format("base hurt {0}, hp {1}", damage, hp));
		if (hp <= 0) {
			sceneController.gameOver();
		}
	}

	// part is a fraction of hpMax, e.g. 0.4f gives back 40%.
	public void heal(float part)
	{
		hp = Mathf.Min(hpMax, hp + Mathf.RoundToInt(hpMax * part));
	}
}

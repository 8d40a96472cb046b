/*
 * Keeps a coin label in step with UserData.current.coin. It shows the value at once when the node
 * is enabled, and animates toward it when the didChangeMyInfo notification arrives or when the
 * static refresh walks every UI root.
 */
using UnityEngine;

public class MoneyNode : MonoBehaviour
{
	public UILabel coinLabel;
	public UILabel diamondLabel;

	public UISprite coinBar;
	public UISprite cubeBar;
	public UISprite coinIcon;
	public UISprite diamondIcon;

	public GameObject coinNode;
	public GameObject diamondNode;

	protected void Awake()
	{
		// Registered in Awake and removed in OnDestroy, so a disabled node still receives the
		// notification.
		NotificationCenter.DefaultCenter().addObserver(this, "didChangeMyInfo", didChangeMyInfo);
	}

	void Start()
	{
	}

	protected void OnEnable()
	{
		refreshDisplay(false);
	}

	void OnDestroy()
	{
		NotificationCenter.DefaultCenter().removeObserver(this, "didChangeMyInfo");
	}

	void Update()
	{
		
	}

	public static void refresh()
	{
		foreach (UIRoot uiRoot in UIRoot.list)
		{
			MoneyNode[] nodes = uiRoot.GetComponentsInChildren<MoneyNode>();
			if(null!=nodes)
			{
				foreach(MoneyNode node in nodes)
				{
					node.refreshDisplay(true);
				}
			}
		}
	}

	void refreshDisplay(bool animated)
	{
		long coin = UserData.current.coin;

		if(animated)
		{
			if (null!=coinLabel)
			{
				// Animates over one second with no delay.
				CommonUI.changeNumberTo (coinLabel, coin, 1.0f, 0.0f);
			}
		}
		else
		{
			if (null!=coinLabel)
			{
				coinLabel.text = coin.ToString();
			}
		}
	}

	void didChangeMyInfo(Notification noti)
	{
		refreshDisplay(true);
	}
}

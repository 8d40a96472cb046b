/*
 * Builds modal message boxes with a title, a body and one or two buttons. The static helpers fill
 * in given or localized text and all end in ShowOsd or createUI. Start wires the buttons to
 * didPressBtn1 and didPressBtn2. Each of these runs the caller's block if one is set and otherwise
 * destroys the box.
 */
using System;
using UnityEngine;

public class OSD : MonoBehaviour
{
	public UISprite bg;
	public GameObject btn1;
	public GameObject btn2;
	public UILabel titleLabel;
	public UILabel contextLabel;
	public UILabel btn1Label;
	public UILabel btn2Label;
	public UISprite icon;
	public System.Action<GameObject> btn1Block = null;
	public System.Action<GameObject> btn2Block = null;

	void Start()
	{
		if(null!=btn1)
		{
			UIEventListener.Get(btn1).onClick = didPressBtn1;
		}
		if(null!=btn2)
		{
			UIEventListener.Get(btn2).onClick = didPressBtn2;
		}
	}

	void Update()
	{
		
	}
		
	public void didPressBtn1(GameObject btn)
	{
		if(null!=btn1Block)
		{
			// When a block is set, the box is not destroyed here; it stays open unless the block
			// closes it.
			btn1Block(btn1);
		}
		else
		{
			DestroyObject(gameObject);
		}
	}

	public void didPressBtn2(GameObject btn)
	{
		if(null!=btn2Block)
		{
			btn2Block(btn2);
		}
		else
		{
			DestroyObject(gameObject);
		}
	}

	public static OSD ShowOsd(string title, string context, string btn1Title = null, string btn2Title = null)
	{
		OSD osd = CommonUI.createUI<OSD>(null, null);
		osd.titleLabel.text = title;
		osd.contextLabel.text = context;
		// A null or empty first title falls back to the localized "ok" text.
		if (string.IsNullOrEmpty(btn1Title))
		{
			osd.btn1Label.text = Localization.Get("ok");
		}
		else
		{
			osd.btn1Label.text = btn1Title;
		}
		if (string.IsNullOrEmpty(btn2Title))
		{
			// With no second title, the second button is removed and the first is moved to the
			// background's horizontal centre, keeping its height.
			Destroy(osd.btn2);
			Vector3 pos = osd.btn1.transform.localPosition;
			osd.btn1.transform.localPosition = new Vector3(osd.bg.localCenter.x, pos.y, pos.z);
		}
		else
		{
			osd.btn2Label.text = btn2Title;
		}

		return osd;
	}

	public static OSD showLocalizedOsd(string titleKey, string contextKey, string btn1TitleKey = null, string btn2TitleKey = null)
	{
		string title = Localization.Get(titleKey);
		string context = Localization.Get(contextKey);

		string btn1Title = null;
		// An empty key leaves the title null, so ShowOsd applies its own default instead of
		// looking up an empty key.
		if(!string.IsNullOrEmpty(btn1TitleKey))
		{
			btn1Title = Localization.Get(btn1TitleKey);
		}
		string btn2Title = null;
		if (!string.IsNullOrEmpty(btn2TitleKey))
		{
			btn2Title = Localization.Get(btn2TitleKey);
		}

		return ShowOsd(title, context, btn1Title, btn2Title);
	}
		
	public static OSD showConfirmOsd(string content)
	{
		string title = Localization.Get("hint");
		string btn1Title = Localization.Get("ok");
		string btn2Title = Localization.Get("cancel");

		return ShowOsd(title, content, btn1Title, btn2Title);
	}

	public static OSD showConfirmOsd(string title, string content)
	{
		string btn1Title = Localization.Get("ok");
		string btn2Title = Localization.Get("cancel");

		return ShowOsd(title, content, btn1Title, btn2Title);
	}

	public static OSD showHintOsd(string content)
	{
		string title = Localization.Get("hint");
		string btn1Title = Localization.Get("ok");

		return ShowOsd(title, content, btn1Title);
	}

	public static OSD showWarningOsd(string content)
	{
		// Uses the "Warning" layout and sets only the body text, leaving the title and buttons as
		// the prefab has them.
		OSD osd = CommonUI.createUI<OSD>("Warning", null);
		osd.contextLabel.text = content;
		return osd;
	}
}

/*
 * Sprite-name constants for the money types and a lookup from kMoneyType to them; any unlisted
 * type yields an empty string.
 */
using UnityEngine;

public class IconName
{
	public const string coin = "ui_common_MMcoinbtm";
	public const string cube = "ui_common_magiccubebtm";
	public const string diamond = "ui_common_diamondbtm";
	public const string heart = "friendship";
	
	public static string getMoneyIconName (kMoneyType moneyType)
	{
		string name = string.Empty;
		switch (moneyType) {
		case kMoneyType.coin:
			name = coin;
			break;
		case kMoneyType.cube:
			name = cube;
			break;
		case kMoneyType.diamond:
			name = diamond;
			break;
		case kMoneyType.heart:
			name = heart;
			break;
		default:
			break;
		}
		return name;
	}
}

/*
 * Keeps the rows of the "Enemy" CSV table in one shared instance, which the static constructor
 * loads when the type is first used. Every getter goes through getEnemyInfo, which scans the rows
 * for a matching enemyType, and then reads one typed column. An unknown type falls back to 0, an
 * empty string, or 2 for height. Name and description columns hold localization keys, which are
 * resolved through Localization.Get.
 */
using System.Collections;
using System.Collections.Generic;

public class EnemyManager  
{
	/// <summary>
	/// The field initializer runs before the static constructor body, so the instance already
	/// exists when loadDataList is called on it.
	/// </summary>
	static EnemyManager instance = new EnemyManager();
	public List<Hashtable> dataList;
	
	static EnemyManager() 
	{
		instance.loadDataList();
	}
	
	public static EnemyManager sharedManager() 
	{
		return instance;
	}
	
	private void loadDataList() 
	{
		dataList = Utils.readCommonDataCSV("Enemy");
    }
	
	public int getEnemyTypeNum()
	{
		if(null == dataList) {
			return 0;
		}
		return dataList.Count;
	}
	
	public Hashtable getEnemyInfo(int enemyType)
	{
		// The row count is re-read on each pass, and the first row with a matching enemyType is
		// returned.
		for(int i=0; i<getEnemyTypeNum(); i++) {
			Hashtable row = dataList[i];
			if(row.intForKey("enemyType") == enemyType) {
				return row;
			}
		}
		return null;
	}
	
	public string getEnemyName(int enemyType)
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return string.Empty;
		}
		// The column holds a localization key, not display text.
		string localizedKey = enemyInfo.strForKey("name");
		return Localization.Get(localizedKey);
	}
	
	public string getDescription(int enemyType)
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return string.Empty;
		}
		string localizedKey = enemyInfo.strForKey("description");
		return Localization.Get(localizedKey);
	}
	
	public int getHpMax(int enemyType)
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return 0;
		}
		return enemyInfo.intForKey("hpMax");
	}
	
	public int getAttackPower(int enemyType)
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return 0;
		}
		return enemyInfo.intForKey("attackPower");
	}
	
	/// <summary>
	/// Range, interval and speed are read as floats, while the other stats are read as integers.
	/// </summary>
	public float getAttackRange(int enemyType)
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return 0;
		}
		return enemyInfo.floatForKey("attackRange");
	}
	
	public float getAttackInterval(int enemyType) 
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return 0;
		}
		return enemyInfo.floatForKey("attackInterval");
	}
	
	public float getMoveSpeed(int enemyType)
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return 0;
		}
		return enemyInfo.floatForKey("moveSpeed");
	}
	
	public int getScore(int enemyType)
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return 0;
		}
		return enemyInfo.intForKey("score");
	}
	
	public int getDropCoin(int enemyType)
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return 0;
		}
		return enemyInfo.intForKey("dropCoin");
	}
	
	public float getHeight(int enemyType) 
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			// The fallback for an unknown type is 2, the same value passed to floatForKey below.
			return 2;
		}
		return enemyInfo.floatForKey("height", 2f);
	}
}

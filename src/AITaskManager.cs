/*
 * Keeps the rows of the "AITask" CSV table in one shared instance, which the static constructor
 * fills once and which callers reach through sharedManager. Each getter finds the row for an enemy
 * type and reads one integer column from it. An unknown type gives 0.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Ai task manager.保存AI任务的配置数据,为了节约内存,这个类极其简单.
/// 怪物走及攻击频率等参数从AITask.csv中读取,由外部代码调用
/// </summary>
public class AITaskManager 
{
	public List<Hashtable> dataList;
	
	const string csvFileName = "AITask";
	static AITaskManager instance = new AITaskManager();

	static AITaskManager() 
	{
		instance.loadDataList();
	}
	
	private AITaskManager() 
	{
	}
	
	private void loadDataList() 
	{
		dataList = Utils.readCommonDataCSV(csvFileName);
    }
	
	public int getEnemyTypeNum()
	{
		// A missing table counts as zero rows, so lookups return null instead of throwing.
		return null==dataList ? 0 : dataList.Count;
	}
	
	public Hashtable getEnemyInfo(int enemyType)
	{
		// Linear scan. If two rows share an enemyType, the first one wins.
		for(int i=0; i<getEnemyTypeNum(); i++) {
			Hashtable row = dataList[i];
			if(row.intForKey("enemyType") == enemyType) {
				return row;
			}
		}
		return null;
	}
	
	public int getMove(int enemyType)
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return 0;
		}
		return enemyInfo.intForKey("move");
	}
	
	public int getHurt(int enemyType)
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return 0;
		}
		return enemyInfo.intForKey("hurt");
	}
	
	public int getAttack(int enemyType)
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return 0;
		}
		return enemyInfo.intForKey("attack");
	}
	
	public int getDie(int enemyType)
	{
		Hashtable enemyInfo = getEnemyInfo(enemyType);
		if(null == enemyInfo) {
			return 0;
		}
		return enemyInfo.intForKey("die");
	}
	
	public static AITaskManager sharedManager() 
	{
		return instance;
	}
}

/*
 * Read-only access to stage definitions loaded once from the "Stage" CSV data into a list of row
 * hashtables. Lookups by stage id scan the rows, and a missing stage yields an empty string or
 * zero rather than an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defined stage property
/// </summary>
public class StageManager {
	static StageManager instance;
	public List<Hashtable> dataList;

	/// <summary>
	/// Runs before the first use of the class, so sharedManager returns an instance whose data is
	/// already loaded.
	/// </summary>
	static StageManager() {
		instance = new StageManager();
        instance.loadDataList();
	}

	public StageManager() {
	}

	public static StageManager sharedManager() {
		return instance;
	}
	
	void loadDataList() {
		dataList = Utils.readCommonDataCSV("Stage");
	}

	public int getStageNum() {
		if (dataList == null) return 0;
		return dataList.Count;
	}

    public Hashtable getStageInfo(int stageId) {
		for (int i = 0; i < getStageNum(); ++i) {
			Hashtable info = dataList[i];
			// Linear scan that returns the first row whose stageId column matches; rows without
			// that column read as 0.
			if (info.intForKey("stageId", 0) == stageId) {
				return info;
			}
		}
		return null;
	}

    public int getStageId(int idx) {
		int id = 0;
        // An index past the end gives 0, and UserData skips ids of 0 or less when building its
        // stage list.
        if (idx < getStageNum()) {
            Hashtable info = dataList[idx];
            id = info.intForKey("stageId", 0);
        }
		return id;
	}

	public string getStageName(int stageId) {
		Hashtable info = getStageInfo(stageId);
		if (info == null) return string.Empty;
		string key = info.strForKey("name", string.Empty);
		// The name column holds a localization key, not display text.
		return Localization.Get(key);
	}

	public string getDescription(int stageId) {
		Hashtable info = getStageInfo(stageId);
		if (info == null) return string.Empty;
		string key = info.strForKey("description", string.Empty);
		return Localization.Get(key);
	}

	public int getUnlockPrice(int stageId) {
		Hashtable info = getStageInfo(stageId);
		if (info == null) return 0;
		return info.intForKey("unlockPrice", 0);
	}

	public int getUnlockRmb(int stageId) {
		Hashtable info = getStageInfo(stageId);
		if (info == null) return 0;
		return info.intForKey("rmb", 0);
	}
}

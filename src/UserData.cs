/*
 * Player profile component: Awake publishes the instance as UserData.current and restores saved
 * values, and OnDestroy writes them back before clearing it. Values are stored with
 * BinaryFormatter as one Hashtable keyed by field name, in a single file under the persistent data
 * path. After loading, the gun and stage lists are built from, or reordered to match, the
 * GunManager and StageManager tables, so those must be usable when Awake runs. updateMyInfo copies
 * server values by mask and announces the change through NotificationCenter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class UserData : MonoBehaviour {
	public static UserData current;

	public string userId;
	public long coin;
	public int highScore;
	public int bestTime;
	public int highCombo;

	public int gunInUse;
	public List<GunInfo> gunList;

	public int totalKill;

	public int stageInUse;
	public List<StageInfo> stageList;

	public class ProfileUpdateMask {
		/// <summary>
		/// Bit flags for updateMyInfo; all sets every bit, so any flag tested against it passes.
		/// </summary>
		public const ulong none	 = 0x0000;
		public const ulong coin	 = 0x0001;
		public const ulong all   = ulong.MaxValue;
	}

	public UserData() {
	}

	protected void Awake() {
		current = this;
		deserialize();
	}

	protected void OnDestroy() {
		serialize();
		current = null;
	}

	string getFilePath() {
		string dirPath = Application.persistentDataPath + "/UserCache/";
		if (!Directory.Exists(dirPath)) {
			Directory.CreateDirectory(dirPath);
		}
        // The directory is created first, but a null userId yields no path, which makes serialize
        // and deserialize skip file access; the file name does not depend on the id.
        if (userId == null) return null;
		string savePath = dirPath + "UserData";
		return savePath;
	}

	public void serialize() {
		Hashtable userInfo = new Hashtable();
		userInfo["highScore"] = highScore;
		userInfo["bestTime"] = bestTime;
		userInfo["highCombo"] = highCombo;
		userInfo["coin"] = coin;

		userInfo["gunInUse"] = gunInUse;
		userInfo["gunList"] = gunList;

		userInfo["totalKill"] = totalKill;

		userInfo["stageInUse"] = stageInUse;
		userInfo["stageList"] = stageList;
		
		string savePath = getFilePath();
        if (savePath == null) return;
        
        Debug.LogFormat("UserData=> 正在序列化数据到本地文件:{0}", savePath);
		// FileMode.Create truncates any earlier save; only SerializationException is caught, so
		// other I/O errors reach the caller.
		FileStream fs = new FileStream (savePath, FileMode.Create);
        BinaryFormatter serializer = new BinaryFormatter();
		try {
			serializer.Serialize(fs, userInfo);
		} catch (SerializationException e) {
			Debug.LogError("UserData=> Fail to serialize, reason:" + e.Message);
		} finally {
			fs.Close();
		}
	}

	public void deserialize() {
		Hashtable userInfo = null;
		string savePath = getFilePath();
		if (!string.IsNullOrEmpty(savePath) && File.Exists(savePath)) {
			FileStream fs = new FileStream(savePath, FileMode.Open); 
			try {
				BinaryFormatter serializer = new BinaryFormatter();
				userInfo = (Hashtable)serializer.Deserialize(fs);
			} catch (SystemException e) {
				Debug.LogError("UserData=> Fail to deserialize, reason:" + e.Message);
				fs.Close();
				// A corrupt or unreadable save deletes the whole UserCache directory, and the
				// fields keep their current values.
				cleanCache();
				userInfo = null;
			} finally {
				fs.Close();
			}
		}

		if (userInfo != null) {
			coin = userInfo.longForKey("coin", 0L);
			bestTime = userInfo.intForKey("bestTime", 0);
			highCombo = userInfo.intForKey("highCombo", 0);
			highScore = userInfo.intForKey("highScore", 0);
			gunInUse = userInfo.intForKey("gunInUse", 0);
			gunList = userInfo.valueForKey<List<GunInfo>>("gunList", null);
			totalKill = userInfo.intForKey("totalKill", 0);
			stageInUse = userInfo.intForKey("stageInUse", 0);
			stageList = userInfo.valueForKey<List<StageInfo>>("stageList", null);
		}
		
		// Runs whether or not a file was read, so a profile without saved lists gets them built
		// from the data tables.
		if (gunList == null || gunList.Count == 0) {
			createGunProfile();
		} else {
			checkGunProfile();
		}

        if (stageList == null || stageList.Count == 0) {
			createStageProfile();
		} else {
			checkStageProfile();
		}
	}

	public static void cleanCache() {
		string dirPath = Application.persistentDataPath + "/UserCache/";
		if (Directory.Exists(dirPath)) {
			DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
			dirInfo.Delete(true);
		}
	}

	public void updateMyInfo(Hashtable info, ulong mask = ProfileUpdateMask.all) {
		if (info == null) return;
		if ((mask & ProfileUpdateMask.coin) != 0x0000) {
			if (info.ContainsKey("coin")) {
				// The notification is posted whenever info is non-null, even when the mask is none
				// and nothing changed.
				coin = info.valueForKey<long>("coin", 0);
			}
		}
		NotificationCenter.DefaultCenter().postNotification("didChangeMyInfo", null);
	}

	void createGunProfile() {
		if (gunList == null) gunList = new List<GunInfo>();
		gunList.Clear();
		GunManager dataMgr = GunManager.sharedManager();
		for (int i = 0; i < dataMgr.getGunNum(); ++i) {
			int gunId = dataMgr.getGunId(i);
			// Ids of 0 or less are skipped; the first remaining gun becomes the one in use and
			// starts unlocked.
			if (gunId <= 0) continue;
			GunInfo info = new GunInfo(gunId);
			gunList.Add(info);
		}
		if (gunList.Count > 0) {
			gunInUse = gunList[0].gunId;
			gunList[0].unlock = true;
		}
	}

	void checkGunProfile() {
		GunManager dataMgr = GunManager.sharedManager();
		for (int i = 0; i < dataMgr.getGunNum(); ++i) {
			int gunId = dataMgr.getGunId(i);
			// Moves each saved entry to its id's index in the table and inserts new entries for
			// unsaved ids; for example, table [3,5] and saved [5,7] become [3,5,7], with saved ids
			// unknown to the table left after.
			GunInfo info = gunList.Find((GunInfo _info) => (_info.gunId == gunId));
			if (info != null) {
				gunList.Remove(info);
				gunList.Insert(i, info);
			} else {
				gunList.Insert(i, new GunInfo(gunId));
			}
		}
	}

    void createStageProfile() {
		if (stageList == null) stageList = new List<StageInfo>();
		stageList.Clear();
		StageManager dataMgr = StageManager.sharedManager();
		for (int i = 0; i < dataMgr.getStageNum(); ++i) {
			int stageId = dataMgr.getStageId(i);
			if (stageId <= 0) continue;
			StageInfo info = new StageInfo(stageId);
			stageList.Add(info);
		}
		if (stageList.Count > 0) {
			stageInUse = stageList[0].stageId;
			stageList[0].unlock = true;
		}
	}

	void checkStageProfile() {
		StageManager dataMgr = StageManager.sharedManager();
		for (int i = 0; i < dataMgr.getStageNum(); ++i) {
			int stageId = dataMgr.getStageId(i);
			// Same reconciliation as checkGunProfile, applied to stages.
			StageInfo info = stageList.Find((StageInfo _info) => (_info.stageId == stageId));
			if (info != null) {
				stageList.Remove(info);
				stageList.Insert(i, info);
			} else {
				stageList.Insert(i, new StageInfo(stageId));
			}
		}
	}
}

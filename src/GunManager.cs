/*
 * Serves per-gun settings read from the "Gun" common CSV data, with rows looked up by their gunId
 * column. The static constructor creates the one shared instance and loads its rows, so callers
 * going through sharedManager get a filled instance. Each getter first finds the row through
 * getGunInfo with a linear scan, then reads one column. When the gun or the column is missing, the
 * getter returns a fixed fallback. Level-dependent stats build the column name from a prefix plus
 * the level number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GunManager{
  /// <summary>
  /// Set and loaded only by the static constructor; instances made with the public constructor have
  /// no rows loaded.
  /// </summary>
  private static GunManager instance;
  /// <summary>
  /// One Hashtable per CSV row, keyed by column name; a null list is treated as empty by getGunNum.
  /// </summary>
  public List<Hashtable> dataList;

  static GunManager(){
    instance = new GunManager();
    instance.loadDataList();
  }

  public GunManager(){}

  public static GunManager sharedManager(){return instance;}

  private void loadDataList(){
    dataList = Utils.readCommonDataCSV("Gun");
  }

  public int getGunNum(){
    // Counting null as zero makes every lookup loop run zero times instead of throwing.
    return dataList == null ? 0 : dataList.Count;
  }

  /// <summary>
  /// Returns the first row whose gunId matches, so a duplicate id never reaches later rows. A row
  /// without a gunId column reads as 0, so asking for id 0 can match it. Returns null when nothing
  /// matches.
  /// </summary>
  public Hashtable getGunInfo(int gunId){
    Hashtable ret;
    for(int i=0;i<getGunNum();i++){
      ret = dataList[i];
      int id = ret.intForKey("gunId", 0);
      if(id == gunId){return ret;}
    }
    return null;
  }

  public int getGunId(int idx){
    int ret = 0;
    // An index at or past the row count returns 0.
    if(idx < getGunNum()){
      Hashtable ht = dataList[idx];
      ret = ht.intForKey("gunId", 0);
    }
    return ret;
  }

  public string getGunName(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return string.Empty;}
    string key = ht.strForKey("name", string.Empty);
    // The name column holds a localization key, and Localization.Get turns it into display text;
    // an unknown gun returns an empty string without any lookup.
    return Localization.Get(key);
  }

  public string getDescription(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return string.Empty;}
    string key = ht.strForKey("description", string.Empty);
    return Localization.Get(key);
  }

  public int getUnlockPrice(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    return ht.intForKey("unlockPrice", 0);
  }

  public int getBulletId(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    return ht.intForKey("bulletId", 0);
  }

  public int getBulletGravity(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    return ht.intForKey("bulletGravity", 0);
  }

  public int getBulletNumPerFire(int gunId){
    Hashtable ht = getGunInfo(gunId);
    // The fallback here is 1 rather than 0, both for an unknown gun and for a missing column.
    if(ht == null){return 1;}
    return ht.intForKey("bulletNumPerFire", 1);
  }

  public int getShootRange(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    return ht.intForKey("shootRange", 0);
  }

  public float getAimingWide(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    return ht.floatForKey("aimingWide", 0);
  }

  public float getExplodeRange(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    return ht.floatForKey("explodeRange", 0);
  }

  public int getDamageLvMax(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 1;}
    return ht.intForKey("damageLvMax", 1);
  }

  public int getDamage(int gunId, int level){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    // For example, level 3 reads the column "damage_3", and a level with no such column gives 0.
    string key = string.Format("damage_{0}", level);
    return ht.intForKey(key, 0);
  }

  public int getDamageUpgradePrice(int gunId, int level){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    string key = string.Format("damageUpPrice_{0}", level);
    return ht.intForKey(key, 0);
  }

  public int getIntervalLvMax(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 1;}
    return ht.intForKey("intervalLvMax", 1);
  }

  public float getInterval(int gunId, int level){
    Hashtable ht = getGunInfo(gunId);
    // Missing gun or column both give 1.0.
    if(ht == null){return 1.0f;}
    string key = string.Format("interval_{0}", level);
    return ht.floatForKey(key, 1.0f);
  }

  public int getIntervalUpgradePrice(int gunId, int level){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    string key = string.Format("intervalUpPrice_{0}", level);
    return ht.intForKey(key, 0);
  }

  public int getChargeTimeLvMax(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 1;}
    return ht.intForKey("chargeTimeLvMax", 1);
  }

  public float getChargeTime(int gunId, int level){
    Hashtable ht = getGunInfo(gunId);
    // Missing gun or column both give 1.8.
    if(ht == null){return 1.8f;}
    string key = string.Format("chargeTime_{0}", level);
    return ht.floatForKey(key, 1.8f);
  }

  public int getChargeTimeUpgradePrice(int gunId, int level){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    string key = string.Format("chargeTimeUpPrice_{0}", level);
    return ht.intForKey(key, 0);
  }

  public int getShootPowerLvMax(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 1;}
    // The shoot-power getters read columns named with the gunPower prefix, not shootPower.
    return ht.intForKey("gunPowerLvMax", 1);
  }

  public int getShootPower(int gunId, int level){
    Hashtable ht = getGunInfo(gunId);
    // Missing gun or column both give 100.
    if(ht == null){return 100;}
    string key = string.Format("gunPower_{0}", level);
    return ht.intForKey(key, 100);
  }

  public int getShootPowerUpgradePrice(int gunId, int level){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    string key = string.Format("gunPowerUpPrice_{0}", level);
    return ht.intForKey(key, 0);
  }

  public GunInfo.kSpeciality getSpeciality(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return GunInfo.kSpeciality.none;}
    // The stored integer is cast straight to the enum, and a missing column casts 0.
    return (GunInfo.kSpeciality)(ht.intForKey("speciality", 0));
  }

  public float getSpecialityChance(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    return ht.floatForKey("specialityChance", 0);
  }

  public int getUnlockRmb(int gunId){
    Hashtable ht = getGunInfo(gunId);
    if(ht == null){return 0;}
    // Reads the column named "rmb".
    return ht.intForKey("rmb", 0);
  }

}

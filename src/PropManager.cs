/*
 * Keeps the rows of the "Prop" CSV table in one shared instance, loaded by the static constructor.
 * getPropInfo finds the row for a prop id by linear scan. The getters read typed columns from that
 * row with valueForKey and return fixed fallbacks when the id is unknown. Text columns hold
 * localization keys resolved through Localization.Get. Two methods expand numbered column groups:
 * up to three acquisition-way keys, and up to four resource id/count pairs that make up a
 * production cost.
 */
using System.Collections;
using System.Collections.Generic;

public class PropManager  
{
	private static PropManager _instance = new PropManager();
    private List<Hashtable> _propList;
    
    static PropManager()
    {
		// The static constructor runs after the field initializer has created _instance, so
		// _instance can be used here.
		if(null == _instance._propList) {
        	_instance.loadPropList();
		}
    }
    
    public static PropManager sharedManager() 
    {
        return _instance;
    }
    
    private void loadPropList()
    {
        _propList = Utils.readCommonDataCSV("Prop");
    }
    
    public int getPropNum()
    {
		if(null == _propList) {
			return 0;
		}
        return _propList.Count;
    }
    
    public Hashtable getPropInfo(int propId)
    {
		for(int i=0; i<getPropNum(); i++) {
			Hashtable row = _propList[i];
			// The first row whose id column matches is returned. Later duplicates are never
			// reached.
			if(row.valueForKey<int>("id") == propId) {
				return row;
			}
		}
		return null;
    }
    
    public string getPropName(int propId)
    {
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			return string.Empty;
		}
		// The column holds a localization key. A missing column gives an empty key.
		string localizedKey = propInfo.valueForKey<string>("name", string.Empty);
		return Localization.Get(localizedKey);
    }
	
	public string getPropIconName(int propId)
	{
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			// An unknown id yields "none", the same fallback used when the fileName column is
			// absent.
			return "none";
		}
		string nameKey = "fileName";
		return propInfo.valueForKey<string>(nameKey, "none");
	}
    
    public string getPropDescription(int propId)
    {
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			return string.Empty;
		}
		string localizedKey = propInfo.valueForKey<string>("description", string.Empty);
		string ret = Localization.Get(localizedKey);
        return ret;
    }
    
    public int getProduceNumber(int propId)
    {
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			return 0;
		}
		return propInfo.valueForKey<int>("prodNumber");
    }
    
    public int getPower(int propId)
    {
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			return 0;
		}
		return propInfo.valueForKey<int>("power");
    }
    
    public int getProduceTime(int propId)
    {
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			return 0;
		}
		return propInfo.valueForKey<int>("prodTime");
    }
    
    public int getPropPrice(int propId)
    {
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			return 0;
		}
		// Keys must match the CSV header text exactly, including its capitalisation.
		return propInfo.valueForKey<int>("Price");
    }
    
    public int getDisplayOrder(int propId)
    {
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			return 0;
		}
		return propInfo.valueForKey<int>("order");
    }
    
    public PropInfo.kQuality getQuality(int propId)
    {
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			return PropInfo.kQuality.white;
		}
		// Both an unknown id and a missing quality column give white.
		return propInfo.valueForKey<PropInfo.kQuality>("quality", PropInfo.kQuality.white);
    }
    
    public int getLuxury(int propId)
    {
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			return 0;
		}
		return propInfo.valueForKey<int>("luxury");
    }
	
	public List<string> getPropApproach(int propId) 
	{
		List<string> approachs = new List<string>();
		
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			return approachs;
		}
		
		// Checks GetWay1 through GetWay3. An empty column or an empty translation is skipped, so
		// the list may hold fewer than three entries, or none for an unknown id.
		const int maxApproachNum = 3;
		for(int i=1; i<=maxApproachNum; i++) {
			string key = string.Format ("GetWay{0}", i);
			// key is reused here: it now holds the localization key read from the column, not the
			// column name.
			key = propInfo.valueForKey<string>(key, string.Empty);
			if(!string.IsNullOrEmpty(key)) {
				string description = Localization.Get(key);
				if(!string.IsNullOrEmpty(description)) {
					approachs.Add(description);
				}
			}
		}
		return approachs;
	}
	
	public List<PropInfo> getProduceConsume(int propId) 
	{
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			// An unknown id gives null, whereas getPropApproach gives an empty list, so callers
			// must check for null.
			return null;
		}
		
		List<PropInfo> consume = new List<PropInfo>();
		// Reads the pairs Rsc1/RscNumber1 through Rsc4/RscNumber4. A pair is dropped when its id
		// or its count is 0, so Rsc2=5 with RscNumber2=0 adds nothing.
		for(int i=1; i<=4; i++) {
			string key = string.Format("Rsc{0}", i);
			int id = propInfo.valueForKey<int>(key);
			if(id == 0) {
				continue;
			}
			
			key = string.Format("RscNumber{0}", i);
			int number = propInfo.valueForKey<int>(key);
			if(number == 0) {
				continue;
			}
			
			PropInfo info = new PropInfo(id, number);
			consume.Add(info);
		}
		
		return consume;
	}
	
	public int getProduceWorkbench(int propId) 
	{
		Hashtable propInfo = getPropInfo(propId);
		if(null == propInfo) {
			return 0;
		}
		return propInfo.valueForKey<int>("workbench");
	}
}

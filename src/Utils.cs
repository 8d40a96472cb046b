/*
 * Static helpers for a Unity game: keyed lookups with defaults, and parsers that turn CSV,
 * integer-matrix and key-value text assets into typed collections. It also holds Unix-epoch time
 * conversions, some measured against NetworkTime.Now, along with an MD5 hex digest, debug
 * printers, UI hit tests, currency rounding, reflective field copying and platform queries. The
 * CSV readers take the first line as column names and turn each cell into an int, else a float,
 * else leave it a string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;
using System.Security.Cryptography;
using System.Reflection;
using System.Linq;
using System.Runtime.InteropServices;


public static class Utils{


	/// <summary>
	/// Native entry point for the iOS build; only getSystemLanuage calls it, and only when running
	/// on iOS.
	/// </summary>
	[DllImport("__Internal", EntryPoint="ios_getSystemLanguage")]
	private static extern string ios_getSystemLanguage();



	/// <summary>
	/// Returns the stored value whenever the key exists, even a null one; defaultValue only covers
	/// a missing key.
	/// </summary>
	public static T2 objectFromDict<T1,T2>(Dictionary<T1,T2> dict, T1 key, T2 defaultValue) {

		if (dict.ContainsKey(key)) {
			return dict[key];
		}
		return defaultValue;
	}



	public static object objectFromHashtable(Hashtable hash, string key, object defaultValue) {

		if (hash.ContainsKey(key)) {
			return hash[key];
		}
		return defaultValue;
	}


	/// <summary>
	/// The cast unboxes exactly, so a stored int read as float throws InvalidCastException instead
	/// of converting.
	/// </summary>
	public static T valueFromHashtable<T>(Hashtable hash, string key, T defaultValue) {
		
		if (hash.ContainsKey(key)) {
			return (T)hash[key];
		}
		return defaultValue;
	}


	/// <summary>
	/// Returns one dictionary per data row, keyed by the header cells.
	/// </summary>
	public static List<Dictionary<string,object>> readCSV_Dict(TextAsset csv) {

		List <Dictionary<string,object>> results = new List<Dictionary<string,object>>();

		// A comma splits only when an even number of quotes follows it, so commas inside quoted
		// fields stay in the field: a,"b,c",d gives three cells.
		string regexMode = ",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))";
		string splitMode = @"\r\n|\n\r|\n|\r";  
		char[] trimChar = {'\"'};

		string[] lines = Regex.Split(csv.text, splitMode);    
		// Text with only a header line yields an empty list.
		if (lines.Length <= 1) {            
			return results;
		}          

		string[] columns = Regex.Split(lines[0], regexMode);
		for (int i = 1; i < lines.Length; i++) {
			string[] contents = Regex.Split(lines[i], regexMode);
			// Rows whose first cell is empty, including blank lines, are skipped.
			if (contents.Length == 0 || contents[0] == string.Empty) {  
				continue; 
			}


			Dictionary<string,object> line = new Dictionary<string, object>();

			// Cells beyond the header's width are dropped, and a short row simply has fewer keys.
			for (int j = 0; j < columns.Length && j < contents.Length; j++) {

				string content = contents[j];
				// Surrounding quotes are stripped and every backslash is removed.
				content = content.TrimStart(trimChar).TrimEnd(trimChar).Replace("\\",string.Empty);


				object obj = content;
				int ivalue;
				// int is tried first, so "3" becomes int 3, "3.5" becomes float 3.5 and "abc"
				// stays a string.
				if (int.TryParse(content,out ivalue)) {
					obj = ivalue;
				} else {
					float fvalue;
					if (float.TryParse(content,out fvalue)) {
						obj = fvalue;
					}
				}



				// A repeated column name overwrites the earlier cell of the same row.
				line[columns[j]] = obj;
			}
			results.Add(line);
		}
		return results; 
	}


	public static List<Hashtable> readCSV(TextAsset csv) {  

		List <Hashtable> results = new List<Hashtable>();

		string regexMode = ",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))";
		string splitMode = @"\r\n|\n\r|\n|\r";  
		char[] trimChar = {'\"'};

		string[] lines = Regex.Split(csv.text, splitMode);    
		if (lines.Length <= 1) {            
			return results;
		}          

		string[] columns = Regex.Split(lines[0], regexMode);
		for (int i = 1; i < lines.Length; i++) {
			string[] contents = Regex.Split(lines[i], regexMode);
			if (contents.Length == 0 || contents[0] == string.Empty) {  
				continue; 
			}


			Hashtable line = new Hashtable();

			for (int j = 0; j < columns.Length && j < contents.Length; j++) {
				
				string content = contents[j];
				content = content.TrimStart(trimChar).TrimEnd(trimChar);
				// Unlike readCSV_Dict, backslashes are kept except in the two-character sequence
				// backslash-n, which becomes a newline; doubled quotes become one quote.
				content = content.Replace("\\n", "\n").Replace("\"\"","\"");



				object obj = content;
				int ivalue;
				if (int.TryParse(content,out ivalue)) {
					obj = ivalue;
				} else {
					float fvalue;
					if (float.TryParse(content,out fvalue)) {
						obj = fvalue;
					}
				}



				line[columns[j]] = obj;
			}
			results.Add(line);
		}
		return results; 
	}

	public static TextAsset loadCSVFromAssetBundle(string csvPath) {
		TextAsset textAsset = null;

		string path = string.Format("CommonData/{0}", csvPath);
		// A missing asset gives null.
		textAsset = Resources.Load(path) as TextAsset;
		return textAsset;
	}

	/// <summary>
	/// Returns null, not an empty list, when the asset is not found.
	/// </summary>
	public static List<Hashtable> readCommonDataCSV(string csvPath) {
		List<Hashtable> hashList = null;
		TextAsset csv = Utils.loadCSVFromAssetBundle(csvPath);
		if (csv != null) {
			hashList = Utils.readCSV(csv);
		}
		return hashList;
	}



	public static List < List<int> > readMatrix(TextAsset matrix) {
		List < List<int> > results = new List< List<int> >();

		string[] strArr = new string[]{"\r\n","\n\r","\n"};
		// Empty lines are dropped, and a lone carriage return is not treated as a line break here.
		string[] lines = matrix.text.Split(strArr,StringSplitOptions.RemoveEmptyEntries);

		for (int i = 0; i < lines.Length; i++) {
			string[] valueStrs = lines[i].Split(',');

			List<int> rowList = new List<int>();
			for (int j = 0; j < valueStrs.Length; j++) {

				// Each cell must be an integer; an empty or non-numeric cell, such as one left by
				// a trailing comma, throws FormatException.
				int intValue = Convert.ToInt32(valueStrs[j]);
				rowList.Add(intValue);
			}
			results.Add(rowList);
		}
		
		return results;
	}



	public static Dictionary<string,object> readDictionary(TextAsset csv) {

		Dictionary<string,object> results = new Dictionary<string, object>();

		string splitMode = @"\r\n|\n\r|\n|\r";  

		string[] lines = Regex.Split(csv.text, splitMode);    
		if (lines.Length < 1) {            
			return results;
		}          

		for (int i = 0; i < lines.Length; i++) {
			if (isValidString(lines[i])) {
			
				// Each non-empty line is key,value. Only the first two fields are used, and a line
				// without a comma throws IndexOutOfRangeException.
				string[] strArr = lines[i].Split(',');
				string key = strArr[0];
				string content = strArr[1];

				object value = content;
				int ivalue;
				if (int.TryParse(content,out ivalue)) {
					value = ivalue;
				} else {
					float fvalue;
					if (float.TryParse(content,out fvalue)) {
						value = fvalue;
					}
				}

				// A repeated key keeps the last value.
				results[key] = value;
			}
		}

		return results; 
	}


	public static UInt64 swapEndian32(UInt64 input) {
		// Reverses the low four bytes and drops any higher bits: 0x11223344 becomes 0x44332211.
		UInt64 output = ((input & 0xff000000) >> 24) | ((input & 0x00ff0000)  >> 8) | ((input & 0x0000ff00) << 8) | ((input & 0x000000ff) << 24);
		return output;
	}



	public static DateTime utcSecondsToDate(double seconds) {
		DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		// The epoch has Unspecified kind, which ToLocalTime treats as UTC before shifting to local
		// time.
		DateTime date = start.AddSeconds(seconds).ToLocalTime();
		return date;
	}



	public static DateTime localSecondsToDate(double seconds) {
		DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		// Same sum, with no time-zone shift applied.
		DateTime date = start.AddSeconds(seconds);
		return date;
	}



	public static DateTime timestampToDate(double timestamp) {
		DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		// Takes milliseconds, not seconds.
		DateTime date = start.AddMilliseconds(timestamp).ToLocalTime();
		return date;
	}




	public static TimeSpan getTimeSpanByNow() {
		DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		TimeSpan span = NetworkTime.Now - start;
		return span;
	}



	//根据utc毫秒时间得到剩余秒数
	public static long dueTimeToLeftTime(double dueTime) {

		// The millisecond input is turned into seconds. The remaining time is rounded and floored
		// at zero: 2.6 seconds left gives 3, and a past due time gives 0.
		DateTime dueDate = utcSecondsToDate(dueTime/1000);
		
		TimeSpan span = dueDate - NetworkTime.Now;
		int leftSec = Mathf.RoundToInt((float)span.TotalSeconds);
		if (leftSec < 0) {
			leftSec = 0;
		}

		return leftSec;
	}

	//根据utc秒时间得到剩余秒数
	public static long dueTimeToLeftTime(double dueTime,double currentTime) {
		
		// Both values are in the same unit: due 100 and current 98.4 give 2, and a due time
		// already passed gives 0.
		int leftSec = Mathf.RoundToInt((float)(dueTime - currentTime));
		if (leftSec < 0) {
			leftSec = 0;
		}
		
		return leftSec;
	}

	public static long dateToTimestamp(DateTime date) {
		DateTime direct = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		TimeSpan span = date.ToUniversalTime().Subtract(direct);
		// Reverse of timestampToDate: the date is taken to UTC, and the result is milliseconds
		// since the epoch, truncated.
		return (long)span.TotalMilliseconds;
	}

	public static bool isTimeArrived(double timestamp) {
		// A zero or negative timestamp counts as already arrived; otherwise the millisecond
		// timestamp is compared with NetworkTime.Now.
		if (timestamp <= 0) {
			return true;
		}

		DateTime dueDate = utcSecondsToDate(timestamp/1000);
		int compare = DateTime.Compare(NetworkTime.Now,dueDate);
		if (compare >= 0) {
			return true;
		}
		return false;
	}



	public static List<int> jsonDataToIntList(JsonData data) {
		IList<JsonData> jsonList = data.ValueAsArray();
		List<int> list = new List<int>();
		
		for (int i = 0; i < jsonList.Count; i++) {
			list.Add(jsonList[i].ValueAsInt());
		}
		return list;
	}




	public static string md5Encrypt(string input) {
		
		MD5 md5 = new MD5CryptoServiceProvider();
		// ASCII encoding replaces characters outside ASCII before hashing; the result is 32
		// uppercase hex digits.
		byte[] bytes = Encoding.ASCII.GetBytes(input);
		byte[] hash = md5.ComputeHash(bytes);   
		
		StringBuilder sb = new StringBuilder();     
		for (int i = 0; i < hash.Length; i++) { 
			sb.Append(hash[i].ToString("X2"));       
		}   
		
		return sb.ToString();  
	}



	public static void printByte(byte[] buffer, int readLen, string byteName) {
		string str = "printByte===>\n";
		if (byteName != null && byteName.Length > 0) {
			str += "Byte Name: "+byteName+"\n";
		}
		for (int i = 0; i < readLen; i++) {
			str += buffer[i].ToString("X2");
			str += ",";
		}
		// This cuts the comma after the last byte; with readLen 0 it cuts the header's newline
		// instead.
		str = str.Substring(0,str.Length-1);
		Debug.Log(str);
	}



	public static void printAssetBundle(AssetBundle bundle, string bundleName) {
		string str = "printAssetBundle===>\n";
		if (bundleName != null && bundleName.Length > 0) {
			str += "BundleName Name: "+bundleName+"\n";
		}
		if (bundle != null) {
			// Loads every asset in the bundle just to list them.
			UnityEngine.Object[] arr = bundle.LoadAllAssets();
			foreach (UnityEngine.Object obj in arr) {
				str += obj+"\n";
			}
		}
		Debug.Log(str);
	}




	public static void printHashtable(Hashtable hash, string hashName) {
		string str = "printHashtable===>\n";
		if (hashName != null && hashName.Length > 0) {
			str += "Hashtable Name: "+hashName+"\n";
		}
		if (hash != null) {
			foreach (DictionaryEntry de in hash) {
				str += de.Key+"="+de.Value+"\n";
			}
		}
		Debug.Log(str);
	}




	public static void printDictionary<T1, T2>(Dictionary<T1,T2> dict, string dictName) {
		string str = "printDictionary===>\n";
		if (dictName != null && dictName.Length > 0) {
			str += "dictName Name: "+dictName+"\n";
		}
		if (dict != null) {
			foreach (KeyValuePair<T1,T2> pair in dict) {
				str += pair.Key+"="+pair.Value+"\n";
			}
		}
		Debug.Log(str);
	}



	public static void printArrayList(ArrayList list, string listName) {
		string str = "printArrayList===>\n";
		if (listName != null && listName.Length > 0) {
			str += "ArrayList Name: "+listName+"\n";
		}
		if (list != null) {
			foreach (object item in list) {
				str += item+"\n";
			}
		}
		Debug.Log(str);
	}

	public static void printList<T>(List<T> list, string listName) {
		string str = "printList===>\n";
		if (listName != null && listName.Length > 0) {
			str += "List Name: "+listName+"\n";
		}
		if (list != null) {
			foreach (T item in list) {
				str += item+"\n";
			}
		}
		Debug.Log(str);
	}




	/// <summary>
	/// Same as !string.IsNullOrEmpty, so a string of only spaces counts as valid.
	/// </summary>
	public static bool isValidString(string str) {

		if (str == null) {
			return false;
		}
		
		if (str.Length == 0) {
			return false;
		}

		return true;
	}


	
	public static bool isTouchOnUI() {
		foreach (Touch touch in Input.touches) {
			if (UICamera.Raycast(touch.position)) {
				// lastHit is read right after each successful Raycast, so it refers to that touch.
				if (LayerMask.NameToLayer("UI") == UICamera.lastHit.collider.gameObject.layer) {
					return true;
				}
			}
		}
		return false;
	}


	public static bool isMouseOnUI() {
		if (UICamera.Raycast(Input.mousePosition)) {
			// Layer 5 is Unity's built-in UI layer, the same one isTouchOnUI looks up by name.
			if (UICamera.lastHit.collider.gameObject.layer == 5) {
				return true;
			}
		}
		return false;
	}

	public static void runAfterDelay(Action act, float delay) {
		// A null action is ignored; otherwise it is queued to run on the main thread after delay.
		if (act != null) {
			Loom.QueueOnMainThread(()=>{
				act();
			},delay);
		}
	}



	public static int leftTimeToDiamond(long leftTime) {
		// Rounds up, so 31 seconds gives 2 and 0 gives 0.
		int number = Mathf.CeilToInt(leftTime/30.0f);	//1分钟2钻
		return number;
	}

	public static long coinToDiamond(long coin) {
		// Rounds up, so 1201 coins cost 2.
		long number = Mathf.CeilToInt(coin/1200.0f);	//1钻1200金
		return number;
	}

	public static long coinToCube(long coin) {
		// Rounds up, so 601 coins give 2.
		long number = Mathf.CeilToInt(coin/600.0f);	//1城堡幸运碎片600金
		return number;
	}


	public static void propertyCopy(System.Object src, System.Object dst) {
		BindingFlags flags = BindingFlags.Public|
			BindingFlags.NonPublic|BindingFlags.Instance|BindingFlags.Static;

		FieldInfo[] dstFields = dst.GetType().GetFields(flags);
		FieldInfo[] srcFields = src.GetType().GetFields(flags);
		foreach (FieldInfo srcField in srcFields) {
			// Fields are matched by name and exact type; constants are skipped, and fields that
			// dst lacks are ignored. Static fields are included, so matching statics are
			// overwritten, while private fields of base classes are not returned by GetFields.
			FieldInfo dstField = dstFields.FirstOrDefault(field => field.Name == srcField.Name);
			if (dstField != null && !dstField.IsLiteral && srcField.FieldType==dstField.FieldType) {
				dstField.SetValue(dst,srcField.GetValue(src));
			}
		}
	}


	public static SystemLanguage getSystemLanuage() {
		SystemLanguage language = Application.systemLanguage;
		// When Unity reports plain Chinese on iOS, the native language code decides: a code
		// starting with zh-Hans gives Simplified, and any other gives Traditional.
		if (Application.platform == RuntimePlatform.IPhonePlayer && language == SystemLanguage.Chinese) {
			string systemLang = ios_getSystemLanguage();
			if (systemLang.StartsWith("zh-Hans")) {
				return SystemLanguage.ChineseSimplified;
			} else {
				return SystemLanguage.ChineseTraditional;
			}
		}
		return language;
	}


	public static int getStrLength(string str) {
		
		if (string.IsNullOrEmpty(str)) {
			return 0;
		}

		int len = 0;
		// In big-endian UTF-16 a character up to U+00FF has a zero first byte, which is skipped.
		// So such characters count 1 and others count 2: "ab" plus one CJK character gives 4.
		byte[] bytes = Encoding.BigEndianUnicode.GetBytes(str);


		for (int i = 0; i < bytes.Length; i++) {
			if (bytes[i] == 0 && i%2 == 0) {
				continue;
			}
			len += 1;
		}
		return len;
	}


	public static void openInAppWeb(string url) {
	}




	public static bool isMobileDevice() {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			return true;
		}
		return false;
	}


}

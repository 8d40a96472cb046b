/*
 * Registers itself as the static current loader while alive and downloads asset bundles into a
 * dictionary keyed by bundle type. It exposes currentProgress and loadSuccess for other code to
 * poll while the coroutines run. The static helpers load a bundle synchronously from the streaming
 * assets folder instead.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class BundleLoader : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no loader object exists.
	/// </summary>
	public static BundleLoader current;
	
	public Dictionary<kBundleType, AssetBundle> bundles = new Dictionary<kBundleType, AssetBundle>();
	public float currentProgress;
	
	public bool loadSuccess;
	public const bool loadLocally = true;
	
	// Use this for initialization
	void Awake () 
	{
		current = this;
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	protected void OnDestroy() 
	{
		current = null;
	}
	
	public void startLoading()
	{
		 
	}
	
	IEnumerator loadBundles(IList<JsonData> bundleList)
	{
		Debug.Log("AssetBundleLoader=> 资源包全部加载完成");
		currentProgress = 1;
		loadSuccess = true;
		yield break;
	}
	
	public IEnumerator loadBundle(kBundleType type, int version, string urlStr)
	{
		WWW response = new WWW(urlStr);
		while(!response.isDone)
		{
			// Updated every frame while the request runs, so pollers see progress from 0 up to
			// completion.
			currentProgress = response.progress;
			Debug.Log("assetbundle loading progress: " + currentProgress);
			yield return 1;
		}
		// Each call replaces the entry for this type. Only the error branch below clears
		// loadSuccess.
		bundles[type] = response.assetBundle;
		
		if(null == response) {
			Debug.Log("asset bundle not found, response = null");
		} else if(response.error != null) {
			loadSuccess = false;
			Debug.Log("asset bundle not found, error = " + response.error);
		} else {
			Debug.Log("asset load success");
		}
	}
	
	public static string GetBundlePathForLoadFromFile(string bundleName)
	{
		string streamingAssetsPath = Application.streamingAssetsPath;
		return Path.Combine(streamingAssetsPath, bundleName);
	}
	
	public static AssetBundle LoadBundleFromStreamingAssets(string bundleName)
	{
		// Loads synchronously, using the path that GetBundlePathForLoadFromFile builds under the
		// streaming assets folder.
		return AssetBundle.LoadFromFile(GetBundlePathForLoadFromFile(bundleName));
	}
}

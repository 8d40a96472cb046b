/*
 * Static scene-switching helpers: each one first stops the current sound through
 * AudioPlayer.current, then replaces the scene, loads one additively on top, or starts unloading
 * one by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 导演类
/// </summary>
public class Director  {
	static Director _singleton;
	
	static Director() {
		_singleton = new Director();
	}
	
	/// <summary>
	/// Gets the director singleton
	/// </summary>
	/// <returns>
	/// The director
	/// </returns>
	public static Director SharedDirector() {
		return _singleton;
	}

	public static void replaceScene(string sceneName) {
		Debug.Log("Director=> load Scene:" + sceneName);
		AudioPlayer.current.stopSound();
		SceneManager.LoadScene(sceneName);
	}

	public static void pushScene(string sceneName) {
		AudioPlayer.current.stopSound();
		SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
	}

	public static void popScene(string sceneName) {
		AudioPlayer.current.stopSound();
        // Unloading is asynchronous, so the scene may still exist when this method returns.
        SceneManager.UnloadSceneAsync(sceneName);
	}
}

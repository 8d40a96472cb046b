using UnityEngine;

/// <summary>
/// Launch scene entry: loads bundled stage content, then hands off to the menu.
/// </summary>
public class LaunchSceneController : MonoBehaviour {
    void Start() {
        string _filename = "stage_android";
        // Bundle load comes before the scene switch in Start.
        BundleLoader.LoadBundleFromStreamingAssets(_filename);
        Director.replaceScene("MenuScene");
    }
       

    // Update is called once per frame
    void Update () {
	
	}
}

using UnityEngine;


/// <summary>
/// Memory warning.
/// </summary>
public class MemoryWarning : MonoBehaviour {

	public 
	MemoryWarning() {
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public
	void	ReceivedMemoryWarning(string message)
	{
		Debug.LogError("MemoryWarning =>RECEIVED LOW MEMORY WARNING!");

		// See http://docs.unity3d.com/Documentation/ScriptReference/Resources.UnloadUnusedAssets.html for more information about when UnloadUnusedAssets gets called internally in Unity.
		Resources.UnloadUnusedAssets();
	}
	
	public
	void	AppEnterForeground(string message) 
	{
		Debug.Log("MemoryWarning=> AppEnterForeground");
	}

}

using UnityEngine;

using Tacticsoft;

/// <summary>
/// Coroutine helper.
/// </summary>
public class CoroutineHelper : MonoBehaviour {

	public static CoroutineHelper	current			= null;
	
	public
	CoroutineHelper() {
	}
	
	//	Awake
	protected
	void	Awake() {
		current						= this;
	}
	
	//	Start use this for initialization
	void	Start () {
		
	}
	
	//	Update is called once per frame
	void	Update () {
		
	}
}

/*
 * Keeps the attached GameObject alive across scene loads by calling DontDestroyOnLoad in Awake.
 */
using UnityEngine;

/// <summary>
/// 保证组件在启用时不会被销毁
/// </summary>
public class NotDestroy : MonoBehaviour {

	public 
	NotDestroy() {
	}

	protected
	void	Awake() {
		DontDestroyOnLoad(gameObject);
	}
}

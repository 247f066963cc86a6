/*
 * Keeps its game object alive across scene loads once Start runs.
 */
using UnityEngine;

/// <summary>
/// 从头到尾都不能让优雅的你消失的脚本。
/// </summary>
public class DontDie : MonoBehaviour {

	void Start () {
		DontDestroyOnLoad (this.gameObject);
	}

}

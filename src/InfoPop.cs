/*
 * Shows timed messages by cloning the InfoPopItem prefab under the registered instance; static
 * show calls do nothing until one has started, and default to 3 seconds at the local origin.
 */
using UnityEngine;

/// <summary>
/// 一般用在屏中央提示用户。
/// </summary>
public class InfoPop : MonoBehaviour {

	private static InfoPop currentInstance;
	[SerializeField]
	private InfoPopItem popItem;

	public static void show(string info){
		show (info, 3);
	}
	public static void show(string info, float showSecond){
		show (info, showSecond, Vector3.zero);
	}
	public static void show(string info, float showSecond, Vector3 pos){
		if (currentInstance == null) {
			return;
		}
		currentInstance._show (info, showSecond,pos);
	}

	void Start(){
		// Only the first instance to start registers; later ones persist but are ignored.
		if (currentInstance == null) {
			currentInstance = this;
		}
		DontDestroyOnLoad (this.gameObject);
	}

	void OnDestroy(){
		if (currentInstance == this) {
			currentInstance = null;
		}
	}
	public void _show(string info, float showSecond,Vector3 pos){
		InfoPopItem item = Instantiate<InfoPopItem> (popItem);
		// Parenting first makes pos relative to this object.
		item.transform.parent = this.transform;
		item.transform.localPosition = pos;
		item.transform.localScale = Vector3.one;

		if(item != null){
			item.show (info, showSecond);
		}else{
			Destroy(item);
		}
	}
}

/*
 * Shows one message panel through static calls that forward to the instance registered in Start,
 * which survives scene loads, and reports YES or NO to an optional callback.
 */
using UnityEngine;

/// <summary>
/// 显示简单的提示。
/// </summary>
public class Alert : MonoBehaviour {

	public static readonly int YES=1,NO=2;

	[SerializeField]
	private GameObject alertPanel;

	private static Alert currentInstance;
	private AlertCallBack alertCallBack;

	public static void alert(string info){
		currentInstance._alert(info,null);
	}

	public static void alert(string info, string title){
		
		currentInstance._alert (info,null);
	}

	public static void alert(string info, AlertCallBack acb){
		currentInstance._alert(info,acb);
	}

	/// <summary>
	/// Opening while a message is shown replaces its text and callback; the earlier callback is
	/// dropped uncalled.
	/// </summary>
	internal void _alert(string info, AlertCallBack acb){
		alertPanel.SetActive (true);
		alertCallBack = acb;

		alertPanel.transform.FindChild("info").gameObject.GetComponent<UnityEngine.UI.Text> ().text = info;
	}

	/// <summary>
	/// Closes first, then calls back, so an alert opened from inside the callback stays open.
	/// </summary>
	public void onYes(){
		AlertCallBack acb = alertCallBack;
		close ();

		if (acb != null)
			acb (YES);
	}
	public void onNo(){
		AlertCallBack acb = alertCallBack;
		close ();

		if (acb != null)
			acb (NO);
	}

	public void close(){
		alertCallBack = null;

		alertPanel.SetActive (false);
	}

	void Start(){
		currentInstance = this;
		DontDestroyOnLoad (this.gameObject);
	}
	/// <summary>
	/// Clears the static only if it still points here, so a newer instance keeps its registration.
	/// </summary>
	void OnDestroy(){
		if (currentInstance == this) {
			currentInstance = null;
		}
	}

}

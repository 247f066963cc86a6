/*
 * Text-entry prompt: static alert overloads forward to the instance registered in Start, fill the
 * optional title, info and input fields, and store a callback that onYes or onNo invokes with the
 * choice and the entered text. The instance persists across scene loads, and closing clears the
 * stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 有输入框的提示。
/// </summary>
public class AlertInput : MonoBehaviour {

	public static readonly int YES=1,NO=2;

	[SerializeField]
	private GameObject alertPanel;

	[SerializeField]
	private Text titleTf;
	[SerializeField]
	private Text infoTf;
	[SerializeField]
	private InputField inputText;

	private static AlertInput currentInstance;
	private AlertInputCallBack alertCallBack;

	public static void alert(string info){
		currentInstance._alert(info,null);
	}

	public static void alert(string info, string title){
		// Title-only variant: with no callback the choice and text are discarded, and the input
		// starts empty.
		currentInstance._alert (info,null,title,string.Empty);
	}

	public static void alert(string info, AlertInputCallBack acb){
		currentInstance._alert(info,acb);
	}

	public static void alert(string info, string title, AlertInputCallBack acb){
		currentInstance._alert(info,acb,title,string.Empty);
	}

	public static void alert(string info, string title,string defalutInput, AlertInputCallBack acb){
		currentInstance._alert(info,acb,title,defalutInput);
	}
	/// <summary>
	/// Shorter overloads arrive here and get an empty title and an empty default input.
	/// </summary>
	internal void _alert(string info, AlertInputCallBack acb){
		_alert (info, acb, string.Empty,string.Empty);
	}

	/// <summary>
	/// Each text component is null-checked, so a panel may leave any of them unassigned.
	/// </summary>
	internal void _alert(string info, AlertInputCallBack acb, string title,string defInput){
		alertPanel.SetActive (true);
		alertCallBack = acb;

		if (infoTf != null) {
			infoTf.text = info;
		}
		if (titleTf != null) {
			titleTf.text = title;
		}

		if (inputText != null) {
			inputText.text = defInput;
		}
	}

	/// <summary>
	/// The current input text (empty without an input field) is passed along with the choice.
	/// The prompt closes before the callback, so a prompt opened from inside the callback stays open.
	/// </summary>
	public void onYes(){
		AlertInputCallBack acb = alertCallBack;
		close ();

		if (acb != null)
			acb (YES,inputText != null ? inputText.text : string.Empty);
	}
	public void onNo(){
		AlertInputCallBack acb = alertCallBack;
		close ();

		if (acb != null)
			acb (NO,inputText != null ? inputText.text : string.Empty);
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
	/// Only clears the static if no newer instance has replaced it.
	/// </summary>
	void OnDestroy(){
		if (currentInstance == this) {
			currentInstance = null;
		}
	}

}

/*
 * One popup: sets its text, fits the background, and destroys its own game object after the given
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 一般用在屏中央提示用户。
/// </summary>
public class InfoPopItem : MonoBehaviour {
	
	[SerializeField]
	private Text text;
	[SerializeField]
	private RectTransform bgSize;
	[SerializeField]
	private float minBgWidth=500;
	private Coroutine endCor;

	void Start () {
		
	}

	public void show(string info, float showTime){
		text.text = info;

		Vector2 size = bgSize.sizeDelta;
		// Text 300 wide gives max(500, 340) = 500; text 600 wide gives 640.
		size.x = Mathf.Max (minBgWidth,text.preferredWidth+40);
		bgSize.sizeDelta = size;

		// A repeat call restarts the countdown.
		if(endCor != null){
			StopCoroutine(endCor);
		}
		endCor = StartCoroutine (timeEnd (showTime));
	}
	IEnumerator timeEnd(float sec){
		yield return new WaitForSeconds (sec);

		Destroy (this.gameObject);
	}
}

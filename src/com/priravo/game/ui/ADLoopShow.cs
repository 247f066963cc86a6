using UnityEngine;
using System.Collections;

using com.priravo.uicomp;

namespace com.priravo.game.ui{
	/// <summary>
	/// 轮播通知显示.
	/// </summary>
	public class ADLoopShow : MonoBehaviour {
			

		[SerializeField]
		private HScrollShow text;
		[SerializeField]
		private string[] infos;
		[SerializeField]
		private float time;
		/// <summary>
		/// 如果从网络服取获取数据,请求的网址符.
		/// </summary>
		[SerializeField]
		private string url;

		void Start () {
			if (infos.Length > 0) {
				StartCoroutine (checkShow ());
			}
			if (url != null && url!= string.Empty) {
				StartCoroutine (loadConfig ());
			}
		}

		void OnDestroy(){
			StopAllCoroutines ();
		}

		/// <summary>
		/// Queues every line, then waits time seconds per line before repeating. For example, 4
		/// lines at 5 s repeat every 20 s.
		/// </summary>
		IEnumerator checkShow(){
			int i = 0;
			int t = infos.Length;
			while (i<t) {
				text.addText (infos [i]);
				i++;
			}
			if(t == 0)t = 1;
			yield return new WaitForSeconds (time*t);

			StartCoroutine (checkShow ());
		}

		IEnumerator loadConfig(){
			// Response lines replace the inspector list; a cycle already running shows them from
			// its next round, so only a list that was empty starts one.
			WWW myWWW = new WWW (GameConfig.WEB_ROOT+url);
			yield return myWWW;

			bool cycling = infos.Length > 0;
			infos = myWWW.text.Split ('\n');

			if (!cycling && infos.Length > 0) {
				StartCoroutine (checkShow ());
			}
		}
	}
}

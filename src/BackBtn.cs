/*
 * Button handlers that route navigation to GameControler.instance, some only after a yes or no
 * confirmation shown through Alert.
 */
using UnityEngine;

using com.priravo.game;

public class BackBtn : MonoBehaviour {
	
	void Start () {
	
	}

	public void alertBack (){
		Alert.alert (GlobalLgConfig.ALERT_EXITGAME_ASK, (int codes) => {
			if (codes == Alert.YES)
				GameControler.instance.back ();
		});
	}

	public void backNoAlert ()
	{
		GameControler.instance.back ();
	}
	
	public void back (){
		GameControler.instance.back ();
	}

	/// <summary>
	/// With a message, asks first and on YES calls itself with null, which goes back at once.
	/// </summary>
	public void back(string alertInfo){
		if(alertInfo != null){
			Alert.alert(alertInfo,(int yn)=>{
				if(yn == Alert.YES){
					back (null);
				}
			});
		}else{
			GameControler.instance.back();
		}
	}

	public void backHome(){
		GameControler.instance.backHome();
	}

	public void backHall(){
		GameControler.instance.backHall();
	}

	public void logout(){
		GameControler.instance.logout();
	}

	/// <summary>
	/// Quits only on YES.
	/// </summary>
	public void exit(){
		Alert.alert(GlobalLgConfig.ALERT_EXITGAME_ASK,(int codes)=>{
			if(codes == Alert.YES)
				Application.Quit();
		});
	}
}

/*
 * Copies inspector-set unit names and scales into GameUnitConversion, and keepMoney into
 * GameConfig.protectMoney, when the object starts.
 */
using UnityEngine;

/// <summary>
/// 初始化一些比较不变的参数.
/// </summary>
public class ClientVersionConfigInit : MonoBehaviour {

	[SerializeField]
	private int keepMoney;
	[SerializeField]
	private string scoreName="元";
	[SerializeField]
	private float scoreScale=100;
	[SerializeField]
	private string moneyName="元";
	[SerializeField]
	private float moneyScale=100;
	
	/// <summary>
	/// Code reading these statics before this Start runs sees their earlier values.
	/// </summary>
	void Start () {
		//设定游戏单位.类型.
		GameUnitConversion.scoreName = scoreName;
		GameUnitConversion.scoreScale = scoreScale;
		GameUnitConversion.moneyName = moneyName;
		GameUnitConversion.moneyScale = moneyScale;

		com.priravo.game.GameConfig.protectMoney = keepMoney;
	}

}

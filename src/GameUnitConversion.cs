using System;
using System.Globalization;

/// <summary>
/// 游戏单位换算: amounts typed by the player are in money units; the game counts in
/// money units x moneyScale.
/// </summary>
public class GameUnitConversion
{
	public static string scoreName = "元";
	public static float scoreScale = 100;
	public static string moneyName = "元";
	public static float moneyScale = 100;

	/// <summary>
	/// The typed amount times moneyScale; 0 when the text is not a number the game can hold.
	/// </summary>
	public static int getMoney (string text)
	{
		decimal amount;
		if (!decimal.TryParse (text, NumberStyles.Number, CultureInfo.InvariantCulture, out amount))
			return 0;
		decimal m = Math.Round (amount * (decimal)moneyScale);
		return m > int.MaxValue || m < int.MinValue ? 0 : (int)m;
	}

	public static string getMoneyString (int m)
	{
		return ((decimal)m / (decimal)moneyScale).ToString (CultureInfo.InvariantCulture);
	}

	public static string getMoneyNameString (int m)
	{
		return getMoneyString (m) + moneyName;
	}
}

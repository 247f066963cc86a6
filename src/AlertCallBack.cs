/// <summary>
/// 提示框回调: Alert.YES or Alert.NO.
/// </summary>
public delegate void AlertCallBack(int code);

/// <summary>
/// 输入提示框回调: AlertInput.YES or AlertInput.NO, with the text typed.
/// </summary>
public delegate void AlertInputCallBack(int code, string input);

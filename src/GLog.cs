/*
 * Static logger: each message can be sent to the server over GameSocket, printed to the Unity
 * console, and appended to a shared buffer that readLog drains one line at a time.
 */
using UnityEngine;
using System;
using com.priravo.net;

public class GLog
{
	public static bool enablePrint = false;

	public static bool testMode = false;

	public static bool printNetCode = false;

	public const Int32 ERROR = 1;
	public const Int32 LOG = 2;
	/// <summary>
	/// 标识是否允许远程发送错误信息
	/// </summary>
	/// <value>Allow flag.</value>
	public static Int32 SendErrorRemoteAllows = 0x00;

	static ByteBufferV0 kBuf = ByteBufferV0.Allocate (8192);

	public static void log (string info)
	{
		// The LOG bit (2) gates remote sending and is checked before enablePrint, so messages are
		// sent even with printing off, and without a timestamp.
		if((SendErrorRemoteAllows & LOG) == LOG && GameSocket.instance.isConnected){
			GameSocket.instance.send(new MsgOneString (44,info));
		}

		if (!enablePrint)
			return;

		info = "[" + System.DateTime.Now + "]" + info;
		Debug.Log ("GLog:\n" + info);
		lock (kBuf) {
			kBuf.writeUTFString (info);
		}
	}

	/// <summary>
	/// Unlike log, errors are stamped first and are printed and buffered whatever enablePrint is.
	/// </summary>
	public static void error (string info)
	{
		info = "[" + System.DateTime.Now + "]" + info;

		if((SendErrorRemoteAllows & ERROR) == ERROR && GameSocket.instance.isConnected){
			GameSocket.instance.send(new MsgOneString (42,info));
		}

		Debug.Log ("GLog:\n" + info);
		lock (kBuf) {
			kBuf.writeUTFString (info);
		}

	}

	public static void error(System.Object err){
		error (err.ToString ());
	}

	public static void log (System.Object info)
	{
		if (info == null) {
			log ("null");
			return;
		}

		log (info.ToString ());
	}

	//读取一行日志
	public static string readLog (){
		string log;
		lock (kBuf) {
			// An exhausted buffer is cleared and null is returned.
			if (kBuf.ReadableBytes () <= 0) {
				kBuf.Clear ();
				log = null;
			} else {
				log = kBuf.readUTFString ();
			}
		}
		return log;
	}
}

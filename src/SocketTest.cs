/*
 * Network test screen driven by input fields: Start checks a ByteBufferV0 write and read-back and
 * hooks GameSocket events, test opens a raw TCP connection on a worker thread, and other buttons
 * connect, close or enter a room through GameSocket.
 */
using UnityEngine;
using System.Threading;
using System.Net;
using System.Net.Sockets;

using UnityEngine.UI;

using com.priravo.net;

public class SocketTest : MonoBehaviour
{
	[SerializeField]
	private InputField ipIF;
	[SerializeField]
	private InputField portIF;
	[SerializeField]
	private InputField roomID;

	private Thread t;
	private bool loopSend=false;
	private int index=0;

	void Start ()
	{
		ByteBufferV0 buffer = ByteBufferV0.Allocate (256);
		buffer.WriteInt (23);
		buffer.WriteShort (87);
		byte[] bytes = buffer.ToArray ();
		Debug.Log (bytes.Length + " " + buffer.ReadInt () + " " + buffer.ReadShort ());

		// Handlers added here are removed in OnDestroy, which closes the socket first.
		GameSocket.instance.onConnect += onConnect;
		GameSocket.instance.onDisconnect += onDisconnect;
		GameSocket.instance.onClose += onClose;
	}

	void OnDestroy ()
	{
		GameSocket.instance.close ();
		GameSocket.instance.onConnect -= onConnect;
		GameSocket.instance.onDisconnect -= onDisconnect;
		GameSocket.instance.onClose -= onClose;
	}

	void Update ()
	{
		// While loopSend is on, every frame calls sendPCode, which increments index.
		if (loopSend) {
			sendPCode (true);
		} else {
		}
	}

	public void close ()
	{
		loopSend = false;
		GameSocket.instance.close ();
	}

	public void test ()
	{
		// The blocking Connect runs off the main thread; the using block closes the socket once it
		// returns.
		t = new Thread (testSocket);
		t.Start ();
	}

	void testSocket ()
	{
		Debug.Log ("...");
		using (var socket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)) {
			socket.Connect (IPAddress.Parse (ipIF.text), int.Parse (portIF.text));
		}
	}

	public void testKSocketClient ()
	{		
		// int.Parse throws FormatException if the port field is not a number.
		GameSocket.instance.connect (ipIF.text, int.Parse (portIF.text));
	}

	public void sendPCode (bool loop)
	{
		loopSend = loop;
		index++;
	}

	public void onConnect (KSocketClient ks)
	{
		Debug.Log ("test onConnect");
	}

	public void onDisconnect (KSocketClient ks)
	{
	}

	public void onClose (KSocketClient ks)
	{
		Debug.Log ("test onClose!");
	}

	public void intoRoom(){
		intoRoom (int.Parse(roomID.text));
	}
	public void intoRoom(int roomID){
		GameSocket.instance.send (new com.priravo.room.message.MsgRoomInto (roomID));
	}
}

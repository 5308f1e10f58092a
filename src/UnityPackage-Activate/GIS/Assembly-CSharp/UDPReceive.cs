/*
 * init binds a socket to ip:port and starts a background thread that queues each datagram as UTF-8
 * text. Update drains that queue on the main thread into VRController.HandCmmsMessage. Close ends
 * the blocked Receive by closing the socket, which also ends the thread.
 */
using UnityEngine;
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class UDPReceive : MonoBehaviour
{
	public string ip = "127.0.0.1";
	public int port = 8890;

	UdpClient client;
	ConcurrentQueue<string> messages = new ConcurrentQueue<string>();

	public void init()
	{
		Close();
		try
		{
			client = new UdpClient(new IPEndPoint(IPAddress.Parse(ip), port));
		}
		catch (SocketException e)
		{
			Debug.LogError("UDPReceive " + ip + ":" + port + " " + e.Message);
			return;
		}
		// A background thread does not keep the process alive; the client is passed in so the
		// thread keeps its own reference after the field is cleared.
		new Thread(ReceiveData) { IsBackground = true }.Start(client);
	}

	void ReceiveData(object state)
	{
		UdpClient udp = (UdpClient)state;
		IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
		try
		{
			while (true)
			{
				messages.Enqueue(Encoding.UTF8.GetString(udp.Receive(ref from)));
			}
		}
		catch (Exception) // 接收时被关闭
		{
		}
	}

	void Update()
	{
		string text;
		// Everything queued since the last frame is handled now, in arrival order.
		while (messages.TryDequeue(out text))
		{
			SingletonMonoBehaviour<VRController>.Instance.HandCmmsMessage(text);
		}
	}

	public void Close()
	{
		if (client != null)
		{
			client.Close();
			client = null;
		}
	}

	void OnDestroy()
	{
		Close();
	}
}

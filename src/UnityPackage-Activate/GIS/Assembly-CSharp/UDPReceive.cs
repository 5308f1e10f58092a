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
	Thread receiveThread;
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
		receiveThread = new Thread(ReceiveData);
		receiveThread.IsBackground = true;
		receiveThread.Start(client);
	}

	void ReceiveData(object state)
	{
		UdpClient udp = (UdpClient)state;
		IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
		while (true)
		{
			try
			{
				byte[] data = udp.Receive(ref from);
				messages.Enqueue(Encoding.UTF8.GetString(data));
			}
			catch (SocketException)
			{
				return;
			}
			catch (Exception e) when (e is ObjectDisposedException || e is NullReferenceException) // closed while receiving
			{
				return;
			}
		}
	}

	void Update()
	{
		string text;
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
		receiveThread = null;
	}

	void OnApplicationQuit()
	{
		Close();
	}

	void OnDestroy()
	{
		Close();
	}
}

/*
 * Sends strings as single UTF-8 datagrams to ip:port, creating the client on the first send if
 * init was not called. devInfo works as a queue that sendDevInfo empties one entry per 0.1 seconds
 * by rescheduling itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

public class UDPSend : MonoBehaviour
{
	public string ip = "127.0.0.1";
	public int port = 8888;

	public List<string> devInfo = new List<string>();
	public List<string> lineInfo = new List<string>();

	UdpClient client;
	IPEndPoint remoteEndPoint;

	public void init()
	{
		Close();
		// IPAddress.Parse accepts only an address, not a host name, and throws otherwise.
		remoteEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);
		client = new UdpClient();
	}

	public void sendString(string message)
	{
		if (client == null)
		{
			init();
		}
		try
		{
			byte[] data = Encoding.UTF8.GetBytes(message);
			client.Send(data, data.Length, remoteEndPoint);
		}
		catch (SocketException e)
		{
			Debug.LogWarning("UDPSend " + ip + ":" + port + " " + e.Message);
		}
	}

	public void invok(string method, float delay)
	{
		// Invoke looks the method up by name on this component.
		Invoke(method, delay);
	}

	public void sendDevInfo()
	{
		if (devInfo.Count <= 0)
		{
			return;
		}
		sendString(devInfo[0]);
		devInfo.RemoveAt(0);
		// Cancelling first leaves at most one pending call; three entries go out at 0, 0.1 and 0.2
		// seconds.
		CancelInvoke("sendDevInfo");
		if (devInfo.Count > 0)
		{
			Invoke("sendDevInfo", 0.1f);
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

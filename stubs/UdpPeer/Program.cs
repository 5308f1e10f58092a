// Stand-in for the outside simulator that talks to the program over UDP (UDPSend / UDPReceive).
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class Program
{
    static volatile bool done;
    static void Main(string[] args)
    {
        int listenPort = args.Length > 0 ? int.Parse(args[0]) : 8888;
        int programPort = args.Length > 1 ? int.Parse(args[1]) : 8890;
        var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, listenPort));
        var sender = new UdpClient();
        var target = new IPEndPoint(IPAddress.Loopback, programPort);
        Console.WriteLine("UdpPeer listening on 127.0.0.1:" + listenPort + ", sending to 127.0.0.1:" + programPort);
        new Thread(() =>
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] data;
                try { data = receiver.Receive(ref from); } catch (SocketException) { return; }
                if (done) return; // closed at the end of input
                string text = Encoding.UTF8.GetString(data).Replace("\0", "\\0").Replace("\n", "\\n");
                Console.WriteLine("recv: " + text);
            }
        }) { IsBackground = true }.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\0\n");
            sender.Send(bytes, bytes.Length, target);
        }
        Thread.Sleep(200);
        done = true;
        receiver.Close();
        sender.Close();
    }
}

// Stand-in for the hardware this terminal talks to: a Hybrid module with an IO controller and
// a CS-III crash remote behind it. It is not the device's firmware; it answers the framed byte
// protocol over TCP from its own state, so that the terminal and the libraries can be run here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ObdarioDevice
{
    public static class Program
    {
        /// <summary>
        /// Options: --port N (10001), --address HEX (1234), --type N (70), --version HEX (20), --no-echo.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = 10001;
            var device = new Device();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--address": device.Address = ushort.Parse(args[++i], NumberStyles.HexNumber); break;
                    case "--type": device.HybridType = byte.Parse(args[++i]); break;
                    case "--version": device.HybridVersion = byte.Parse(args[++i], NumberStyles.HexNumber); break;
                    case "--no-echo": device.Echo = false; break;
                    default: Console.WriteLine("Unknown option " + args[i]); return;
                }
            }
            var server = new Server(device, port);
            server.Start();
            Console.WriteLine("Stand-in device {0:X4} (type {1}, version {2:X2}, echo {3}) listening on 127.0.0.1:{4}",
                device.Address, device.HybridType, device.HybridVersion, device.Echo, port);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// Accepts clients on 127.0.0.1, one thread each, all sharing one device.
    /// </summary>
    public class Server
    {
        readonly Device device;
        readonly TcpListener listener;
        readonly List<TcpClient> clients = new List<TcpClient>();

        public Server(Device device, int port)
        {
            this.device = device;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        }

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and drops the connected clients, as a module that is switched off.
        /// </summary>
        public void Stop()
        {
            listener.Stop();
            lock (clients)
                clients.ForEach(c => c.Close());
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    client.NoDelay = true;
                    lock (clients)
                        clients.Add(client);
                    new Thread(() => device.Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // listener stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}

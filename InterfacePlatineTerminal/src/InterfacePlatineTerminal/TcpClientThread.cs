using System;
using System.Net.Sockets;
using System.IO;
using System.Threading;

namespace InterfacePlatineTerminal
{
	class TcpClientThread : CommThread
	{
		public string HostName { get; set; }
		public int Port { get; set; }
		
		TcpClient tcpClient = null;
		BinaryWriter bw = null;
		BinaryReader br = null;
		Thread readThread = null;

		public TcpClientThread()
		{
			Port = 10001;
		}

		protected override void InitPort()
		{
			ReportDebug("Connecting to {0}:{1}", HostName, Port);
			tcpClient = new TcpClient();
			tcpClient.Connect(HostName, Port);
			tcpClient.NoDelay = true;
			ReportDebug("Connected.");

			bw = new BinaryWriter(tcpClient.GetStream());
			br = new BinaryReader(tcpClient.GetStream());

			readThread = new Thread(this.ReadLoop);
			readThread.Start();
		}

		protected override void ExitPort()
		{
			ReportDebug("Closing connection.");

			if (readThread != null)
			{
				// Interrupt wakes the read loop from its 50 ms sleep; Join waits for it before the
				// client closes.
				readThread.Interrupt();
				readThread.Join();
				readThread = null;
			}

			if (tcpClient != null)
			{
				tcpClient.Close();
				tcpClient = null;
			}
		}

		protected void ReadLoop()
		{
			try
			{
				while (true)
				{
					// Polls the socket, which is readable when data has arrived or the remote side
					// has closed, so the thread never blocks in Read and stays interruptible.
					if (tcpClient.Client.Poll(0, SelectMode.SelectRead))
					{
						lock (inBufferLock)
						{
							// Data abort timeout
							timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
							// Reads up to 256 bytes at inBufferPos, so the buffer needs 256 free bytes
							// past that position.
							int bytesRead = br.Read(inBuffer, inBufferPos, 256);
							inBufferPos += bytesRead;
							// A zero-byte read on a readable socket means the remote side closed the
							// connection.
							if (bytesRead > 0)
							{
								bool found;
								do
								{
									found = ParsePacket();
								} while (found);
								if (inBufferPos > 0)
								{
									// Data ongoing - start timeout timer
									timeoutTimer.Change(1000, 0);
								}
							}
							else
							{
								// Connection closed
								break;
							}
						}
					}
					// The sleep is where Interrupt takes effect and ends the loop through the
					// catch.
					Thread.Sleep(50);
				}
				ReportDebug("End reading");
			}
			catch (ThreadInterruptedException)
			{
			}
			catch (Exception ex)
			{
				ReportDebug("Fatal Exception: {0}. Receiving stopped.", ex.Message);
			}
		}

		protected override void Write(byte[] buffer)
		{
			bw.Write(buffer, 0, buffer.Length);
		}
	}
}

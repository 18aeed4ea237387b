/*
 * Provides the serial-port transport for CommThread: it opens the port from its configured
 * settings, writes raw bytes, and feeds received bytes into the shared input buffer. Incoming data
 * is appended under inBufferLock, and ParsePacket is called repeatedly until it finds no further
 * packet. The timeout timer is stopped when data arrives and restarted for one second while
 * unparsed bytes remain. DTR and RTS changes apply at once if the port is open, or else when it
 * opens.
 */
using System;
using System.IO.Ports;
using System.Threading;

namespace InterfacePlatineTerminal
{
	class SerialThread : CommThread
	{
		public int BaudRate{get; set;}
		public string PortName{get; set;}
		public StopBits StopBits{get; set;}
		private bool dtrEnable; 
		private bool rtsEnable;
		public bool DtrEnable
		{
			get { return dtrEnable; }
			set { dtrEnable = value; ApplyDtrRts(); } 
		}
		public bool RtsEnable
		{
			get { return rtsEnable; }
			set { rtsEnable = value; ApplyDtrRts(); } 
		}
		SerialPort port = null;

		public SerialThread()
		{
			PortName = "COM1";
			BaudRate = 9600;
			StopBits = StopBits.One;
		}

		protected override void InitPort()
		{
			ReportDebug("Opening port {0}", PortName);
			port = new SerialPort();
			port.PortName = PortName;
			port.BaudRate = BaudRate;
			port.DataBits = 8;
			port.Parity = Parity.None;
			port.StopBits = StopBits;
			port.Handshake = Handshake.None;
			// The port field is assigned by this point, so the stored DTR and RTS values reach the
			// port before Open.
			ApplyDtrRts();
			port.ReadTimeout = 5000;
			port.WriteTimeout = 1000;
			port.NewLine = "\r\n";
			port.Open();
			port.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);
		}

		protected override void ExitPort()
		{
			if (port != null)
			{
				ReportDebug("Port {0} closed.", PortName);
				port.Close();
				port.Dispose();
				port = null;
			}
		}

		protected override void Write(byte[] buffer)
		{
			port.Write(buffer, 0, buffer.Length);
		}

		public void ApplyDtrRts()
		{
			if (port == null)
				return;
			port.RtsEnable = RtsEnable;
			port.DtrEnable = DtrEnable;
		}		

		void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			lock (inBufferLock)
			{
				// Data aborts timeout
				timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);

				int dataAvailable = port.BytesToRead;
				while (dataAvailable > 0)
				{
					int bytesRemaining = inBuffer.Length - inBufferPos;
					if (bytesRemaining > 0)
					{
						int bytesRead = port.Read(inBuffer, inBufferPos, Math.Min(bytesRemaining, dataAvailable));
						inBufferPos += bytesRead;
						dataAvailable -= bytesRead;

						bool found;
						do
						{
							found = ParsePacket();
						} while (found);
					}
					else
					{
						Console.WriteLine("Buffer overflow!");
						// When the buffer is full, the position is reset to zero, which discards
						// its unparsed bytes so reading can continue.
						inBufferPos = 0;
					}
				}

				if (inBufferPos > 0)
				{
					timeoutTimer.Change(1000, 0);
				}
			}
		}
	}
}
